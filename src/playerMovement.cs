using UnityEngine;

/// <summary>
/// First-person controller: mouse look, grounded movement with smoothing, aiming zoom, jumping,
/// head bob and footstep sounds.
/// </summary>
public class playerMovement : MonoBehaviour
{
	private CharacterController cc;
	private playerShoot ps;
	public float maxMoveSpeed;
	private float lastCount;

	public GameObject stepSound;
	public GameObject gethit;
	public GameObject stepAfterJumpSound;
	public float backwardSpeedMultiplier = 4;
	public float forwardSpeedMultiplier = 8;
	public float sideSpeedMultiplier = 5.5f;
	public float jumpSpeed = 22;
	public float movementAcceleration = 0.3f;
	public float movementSideAcceleration = 0.3f;
	public float mouseSensitivity = 2;
	public float mouseAimSensitivity = 1;
	private float clampVertical = 90;
	private bool canJump = true;
	public float throwforceUp = 20.0f;
	public float throwforceForward = 100.0f;
	public float pickupreach = 3.0f;
	public float fovTimeMultiplier = 4.0f;
	public float fovZoom = 20.0f;
	private float currentMovementSpeed;
	private float currentMovementSpeedV;
	private float currentSideSpeed;
	private float currentSideSpeedV;
	private float tempMouseSens;
	private float verticalRotation;
	private Vector3 speed;
	private float verticalVelocity;
	private float headBobSpeed = 1;
	public float headBobAmountX = 0.2f;
	public float headBobAmountY = 0.2f;
	public bool isWalking;
	public bool ismoving;
	private bool hasJustLanded;
	[HideInInspector]
	public bool isAiming;
	private float fov;
	private Vector3 lastPosition;
	private float headBobCounter;
	private float currentHeadBobX;
	private float currentHeadBobY;

	void Start ()
	{
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		cc = GetComponent<CharacterController>();
		ps = transform.GetComponent<playerShoot>();
		// Keeps the normal sensitivity so it can be restored after aiming.
		tempMouseSens = mouseSensitivity;
		lastPosition = transform.position;
		// Base field of view that zooming lerps away from and back to.
		fov = Camera.main.fieldOfView;
	}

	void Update ()
	{
		// Expects a healthManager on the same object; all control stops once the player is dead.
		if (!this.GetComponent<healthManager>().isPlayerDead)
		{
			MouseLook();
			Move();
			HeadBob();
		}
	}

	void HeadBob () // (Creates the head bob effect when walking around)
	{
		if (cc.isGrounded)
			Camera.main.transform.localPosition = new Vector3(Mathf.Sin(headBobCounter) * headBobAmountX, Mathf.Cos(headBobCounter * 2) * headBobAmountY * -1 + (1.75f * transform.localScale.y), 0);
	}

	void Move ()
	{
		// Stored before moving so the distance travelled this frame can drive the head bob.
		lastPosition = transform.position;

		if (cc.isGrounded) // Checks whether the player is grounded or if he is in the air
		{
			if (Input.GetAxisRaw("Vertical") < 0) // This ensures that the backward velocity is slower than theforward velocity and that the side to side velocity is correct
			{
				currentMovementSpeed = Mathf.SmoothDamp(currentMovementSpeed, Input.GetAxisRaw("Vertical") * backwardSpeedMultiplier, ref currentMovementSpeedV, movementAcceleration);
				currentSideSpeed = Mathf.SmoothDamp(currentSideSpeed, Input.GetAxisRaw("Horizontal") * sideSpeedMultiplier, ref currentSideSpeedV, movementSideAcceleration);
				speed = new Vector3(currentSideSpeed, 0, currentMovementSpeed); // This vector defines the player's movement for the next iteration of the Update() function.
				
				// Only full raw input on both axes counts as diagonal; 0.7 roughly undoes the
				// longer diagonal vector.
				if (Mathf.Abs(Input.GetAxisRaw("Vertical")) == 1 && Mathf.Abs(Input.GetAxisRaw("Horizontal")) == 1) // This is to make sure moving in diagonal directions is slower than moving normally
					speed *= 0.7f;
			}
			
			else
			{
				currentMovementSpeed = Mathf.SmoothDamp(currentMovementSpeed, Input.GetAxisRaw("Vertical") * forwardSpeedMultiplier, ref currentMovementSpeedV, movementAcceleration);
				currentSideSpeed = Mathf.SmoothDamp(currentSideSpeed, Input.GetAxisRaw("Horizontal") * sideSpeedMultiplier, ref currentSideSpeedV, movementSideAcceleration);
				speed = new Vector3(currentSideSpeed, 0, currentMovementSpeed); // This vector defines the player's movement for the next iteration of the Update() function.
				
				if (Mathf.Abs(Input.GetAxisRaw("Vertical")) == 1 && Mathf.Abs(Input.GetAxisRaw("Horizontal")) == 1) // This is to make sure moving in diagonal directions is slower than moving normally
					speed *= 0.7f;
			}
		}

		else // This is the portion of code that is used to control the player's movement while he is in the air
		{
			// In the air forward speed is kept from the ground and only sideways input steers,
			// capped at 1.2.
			currentSideSpeed = Mathf.SmoothDamp(currentSideSpeed, Input.GetAxisRaw("Horizontal") * 1.2f, ref currentSideSpeedV, movementSideAcceleration);
			speed = new Vector3(currentSideSpeed, 0, currentMovementSpeed); // This vector defines the player's movement for the next iteration of the Update() function.
		}


		/*
		This block of code is to control what the player can and can't do while aiming down the iron sights of the weapon.
		The player is not able to jump while aiming down the sights.
		The speed of movement decreases while aiming.
		*/
		if (ps.currentWeapon != null)
		{
			// Grenades and knives have no sights, so Fire2 does not zoom or slow the player with
			// them.
			if (Input.GetButton("Fire2") && ps.currentWeapon.tag != "Grenade" && ps.currentWeapon.tag != "Knife")
			{
				speed *= 0.3f;
				// Lerping each frame eases the field of view toward the target instead of
				// snapping.
				Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, fov - fovZoom ,Time.deltaTime * fovTimeMultiplier);
				mouseSensitivity = mouseAimSensitivity;
				canJump = false;
				isAiming = true;
			}
			
			else
			{
				mouseSensitivity = tempMouseSens;
				isAiming = false;
				canJump = true;
				Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, fov ,Time.deltaTime * fovTimeMultiplier);
			}
		}

		// Gravity accumulates only while airborne. On the ground verticalVelocity is held at one
		// frame's pull, which keeps the controller on the ground, so a fall off a ledge starts from
		// rest; a jump replaces it.
		if (!cc.isGrounded)
			verticalVelocity += Physics.gravity.y * Time.deltaTime;
		else
			verticalVelocity = Physics.gravity.y * Time.deltaTime;

		if (cc.isGrounded) 
		{
			// Plays the landing sound once per touchdown; the flag is cleared while in the air.
			if (!hasJustLanded) {
				hasJustLanded = true;

				if (stepAfterJumpSound != null)
					Destroy(Instantiate(stepAfterJumpSound, transform.position, Quaternion.identity), stepAfterJumpSound.GetComponent<AudioSource>().clip.length);
			}
		}

		else
			hasJustLanded = false;

		if (Input.GetButtonDown("Jump") && cc.isGrounded && canJump)
			verticalVelocity = jumpSpeed;

		// Walking cannot stack with the aiming slowdown.
		if (Input.GetButton("Walk") && !isAiming)
		{
			isWalking = true;
			speed *= 0.5f;
		}

		else
			isWalking = false;

		// Bare hands or the knife give a 15% speed bonus.
		if (GetComponent<playerShoot>().currentWeapon == null || GetComponent<playerShoot>().currentWeapon.name.Equals("Knife"))
			speed *= 1.15f;

		speed = new Vector3(speed.x, verticalVelocity, speed.z); // This vector defines the player's movement for the next iteration of the Update() function.
		// Turns the local input vector into world space using the player's yaw.
		speed = this.transform.rotation * speed; // This creates a new vector based on the direction in which the player's camera is pointed in
		cc.Move(speed * Time.deltaTime); // This executes the movement.

		if (cc.isGrounded && lastPosition != transform.position)
		{
			// The bob counter grows with distance actually moved, so blocked movement makes no bob
			// or steps.
			headBobCounter += Vector3.Distance(lastPosition, transform.position) * headBobSpeed;
			ismoving = true;
		}

		else if (cc.isGrounded)
			ismoving = false;

		// A step sound plays about every 1.7 units of counter, i.e. 1.7 units of travel at
		// headBobSpeed 1.
		if (headBobCounter != 0 && (headBobCounter - lastCount) > 1.7f)
		{
			lastCount = headBobCounter;

			if (stepSound != null)
			{
				if(!isWalking)
				{
					GameObject sound = (GameObject)Instantiate(stepSound, transform.position, Quaternion.identity);
					sound.GetComponent<AudioSource>().pitch = Random.Range(0.75f, 1.25f);
					Destroy(sound, sound.GetComponent<AudioSource>().clip.length);
				}

				else
				{
					GameObject sound = (GameObject)Instantiate(stepSound, transform.position, Quaternion.identity);
					sound.GetComponent<AudioSource>().pitch = Random.Range(0.75f, 1.25f);
					// Walking steps are quieter; pitch is varied so repeated steps do not sound
					// identical.
					sound.GetComponent<AudioSource>().volume = 0.3f;
					Destroy(sound, sound.GetComponent<AudioSource>().clip.length);
				}
			}
		}
	}


	void MouseLook ()
	{
		transform.Rotate(0.0f, Input.GetAxisRaw("Mouse X") * mouseSensitivity, 0.0f);
		verticalRotation -= Input.GetAxisRaw("Mouse Y") * mouseSensitivity;
		// Pitch is limited to 90 degrees up or down so the camera cannot flip over.
		verticalRotation = Mathf.Clamp(verticalRotation, -clampVertical, clampVertical);
		Camera.main.transform.localEulerAngles = new Vector3(verticalRotation, Camera.main.transform.localEulerAngles.y, Camera.main.transform.localEulerAngles.z);
	}

	public float getHeadbobCounter () {
		return headBobCounter;
	}
}

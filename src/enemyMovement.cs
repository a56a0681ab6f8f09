using UnityEngine;

/// <summary>
/// Enemy AI: detects the player by sight (sphere overlap plus raycast inside a field of view) and
/// by hearing (nav path length), chases the last known position, then walks back to its start pose
/// after a pause.
/// </summary>
public class enemyMovement : MonoBehaviour {

	//look at
	public float EnemySightRange = 200f;
	public float LookAtSpeed = 50f;
	/// <summary>
	/// Full cone width in degrees; checkLos compares against half of it, so 160 means 80 degrees
	/// either side of forward.
	/// </summary>
	private float EnemyFoV = 160f;
	private float walkSpeed = 2f;
	private float runSpeed = 4.5f;
	public bool canSeePlayer,canhearPlayer;

	//playerpositions
	private Vector3 playerPosition = Vector3.zero;
	private Vector3 startPos = new Vector3();
	private Quaternion startRot = new Quaternion();

	//headbob for sound
	private Vector3 lastPosition = new Vector3();
	private float headBobCounter = 0.0f, lastCount = 0.0f;
	public GameObject stepSound;

	//go back to start
	private float timerToGoBackStart = Mathf.Infinity;
	private float timeToWaitAtDestination = 2.0f;
	public bool isDead = false;

    GameObject Player;
    healthManager hm;
    playerMovement pm;
    NavMeshAgent agent;
    Vector3 target;
    Vector3 lastSeenPlayerPos;
    bool chasingPlayer = false;


    // Use this for initialization
    void Awake(){
		//Initialize
		hm = GetComponent<healthManager>();

        agent = GetComponent<NavMeshAgent>();
        Player = GameObject.FindGameObjectWithTag("Player");
        pm = Player.GetComponent<playerMovement>();

        //initialize
        lastPosition = transform.position;

        startPos = transform.position;
        startRot = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
        //find if player has moved
        if (lastPosition != transform.position)
        {
            // Accumulates distance travelled; makesound emits a footstep each time this grows by
            // more than 1.3 units.
            headBobCounter += Vector3.Distance(lastPosition, transform.position);
            lastPosition = transform.position;
        }
        determineState();
        if (!isDead)
        {
            // All sensing and movement freezes once the player's health reaches zero.
            if(Player.GetComponent<healthManager>().getCurrentHealth() > 0){
                checkLos();
                lookAtPlayer();
                move();
                hear();
                makesound();
                chasePlayer();
            }
        }
        else
        {
            // On death the script and agent shut off and gravity lets the body fall; nothing
            // re-enables them here.
            this.enabled = false;
            agent.enabled = false;
            GetComponent<Rigidbody>().useGravity = true;
        }
    }

	//NPC state is here
	void determineState(){
		if(hm.getCurrentHealth() <= 0f)
		{
			isDead = true;
		}else{
			isDead = false;
		}
	}

	void lookAtPlayer(){
		//thsi is smooth look at when the npc can see the player
		if(canSeePlayer){
			// Aims 0.5 above the position that checkLos stored from this frame's raycast hit.
			playerPosition = new Vector3(playerPosition.x, playerPosition.y + 0.5f, playerPosition.z);
			Quaternion targetRotation = Quaternion.LookRotation(playerPosition - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * LookAtSpeed);

		}

		//look at for the npc can hear the player
		if(canhearPlayer && pm.isWalking == false){
			// Hearing alone turns toward the player's actual position with no height offset.
			playerPosition = new Vector3(Player.transform.position.x, Player.transform.position.y, Player.transform.position.z);
			Quaternion targetRotation = Quaternion.LookRotation(playerPosition - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * LookAtSpeed);
		}

		//look at for teh npc whne he can both see and hear.
		if(canSeePlayer && canhearPlayer){
			playerPosition = new Vector3(Player.transform.position.x, Player.transform.position.y + 0.5f, Player.transform.position.z);
			Quaternion targetRotation = Quaternion.LookRotation(playerPosition - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * LookAtSpeed);
		}
	}
	void hear(){
		// Uses walking path length, not straight-line distance, so a player behind a wall with a
		// long route around is harder to hear.
		float distance = CalculatePathLength(Player.transform.position);
		// Only movement while not walking counts as noise; walking is silent to the enemy.
		if(pm.ismoving == true && pm.isWalking == false){
			if(distance <= 15.0f){

				//if the player is within 15 dist, then the npc can hear the plyaer
				canhearPlayer = true;

				//if the player moves while the npc is within 10meters of the player, then the npc will know that the player is there and will start to move towards him.
				if(distance <= 10.0f){
					// Within 10 units, hearing also starts a chase toward where the player is
					// right now.
					lastSeenPlayerPos = Player.transform.position;
					chasingPlayer = true;
				}
			}else{
				// Hearing is cleared only while the player is making noise beyond 15 units;
				// standing still or walking leaves the previous value.
				canhearPlayer = false;
			}
		}
	}
	//calculate the distance npc has to walk to get to the player
	float CalculatePathLength(Vector3 targetPosition){
		NavMeshPath path = new NavMeshPath();
		if (agent.enabled){
			// With the agent disabled the path has no corners and the result is the straight
			// distance from enemy to target.
			agent.CalculatePath(targetPosition, path);
		}
		// Slots for start, each corner, and target; e.g. 2 corners give 4 points and 3 summed
		// segments.
		Vector3[] allWayPoints = new Vector3[path.corners.Length + 2];

		allWayPoints [0] = transform.position;
		allWayPoints [allWayPoints.Length - 1] = targetPosition;

		for (int i = 0; i < path.corners.Length; i++){
			allWayPoints [i + 1] = path.corners [i];
		}

		float pathLength = 0.0f;

		for (int i = 0; i < allWayPoints.Length - 1; i++){
			pathLength += Vector3.Distance (allWayPoints [i], allWayPoints [i + 1]);
		}

		return pathLength;
	}
	
	void makesound(){
		//if the player has made some player headbobbing(walking or running), then this will create foot steps for the npc
		if(headBobCounter != 0 &&  headBobCounter - lastCount > 1.3f)
		{
			// Recording the counter here spaces steps roughly 1.3 units apart whatever the frame
			// rate.
			lastCount = headBobCounter;
			if (stepSound != null){
				GameObject go = (GameObject)Instantiate(stepSound, transform.position, Quaternion.identity);
				go.GetComponent<AudioSource>().pitch = Random.Range(0.75f,1.25f);
                go.GetComponent<AudioSource>().volume = 1.0f;
                // The clip length is read from the spawned copy, so the prefab must carry an
                // AudioSource with a clip.
                Destroy(go, go.GetComponent<AudioSource>().clip.length);
			}
		}
	}

	//chase player if the npc has seen the plyaer
	void chasePlayer(){
		if (chasingPlayer){
			agent.speed = runSpeed;
			agent.destination = lastSeenPlayerPos;
			// Checkpoint behaviour of the npc
			if (!agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
			{
				// Arrival counts only once the path is gone or the agent has stopped, so a path
				// still being followed does not end the chase early.
				if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
				{
					// Set the timerToGoBackStart to the 
					// current time + the time to wait.
					timerToGoBackStart = Time.time + timeToWaitAtDestination;

					// No longer chasing the player 
					chasingPlayer = false;

					// Clean up the last seen position by setting its values to zero.
					lastSeenPlayerPos = Vector3.zero;
				}
			}

			// In the event the player steps out of sight and leaves 
			// a trail of clues about his whereabouts start to go back 
			// to the start and face the forward direction.
		}else if (Time.time > timerToGoBackStart){
			// Runs only after a chase has ended and the wait has passed; the enemy walks back
			// rather than runs.
			agent.speed = walkSpeed;
			// The enemy should be moving back to its start.
			agent.destination = startPos;

			// It will stop once it reaches its start position
			// When it does so it will be fading back into the 
			// forward facing direction.
			if (!agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
			{
				if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
				{
					// Eases back toward the saved start rotation once stopped at the start
					// position.
					transform.rotation = Quaternion.Lerp(transform.rotation, startRot, Time.deltaTime * 3);
				}
			}
		}
	}
	//move the npc if he has not seen the player
	void move(){
		if (canSeePlayer){
			// While the player is visible the chase target keeps tracking them; once sight is lost
			// a non-zero target starts the chase.
			lastSeenPlayerPos = playerPosition;
		}else if (lastSeenPlayerPos != Vector3.zero){
			chasingPlayer = true;
		}
	}

	//raycast for if ther eis an object in between npc and player. This is for the lineOfSight
	void  checkLos(){
		//find the amount of objects in the npc's sight range
		Collider[] colliders = Physics.OverlapSphere (transform.position,EnemySightRange);
		// Sight holds only while this frame's ray reaches the player, so leaving the field of view
		// or the sight range loses it too.
		canSeePlayer = false;

		// Only a collider tagged Player gets a direction; for any other collider the direction
		// stays zero.
		foreach (Collider col in colliders)
		{
			RaycastHit hitInfo;
			float height = 1.5f;// this is the height of the sphere cast which is the npc's eye level, so no heagear or helmets should block the npc from cehcing the player. 2d raycast
			Vector3 heightForRaycast = new Vector3(transform.position.x, transform.position.y + height, transform.position.z);

			// Find angle relative to where the object is looking
			Vector3 direction = Vector3.zero;
			float angle = 0.0f;
			// By default the object will cast the ray from the forward vector property they have 
			// based on their transform. However, if it detects the object it wants to be chasing 
			// it will build the projected direction to where the object is located.
			// Then use that as the direction. 
			// We know based on all of our checks that this is truly where the object should be 
			// attempting to attack from.
			if (col.tag == "Player")
			{
				direction = col.transform.position - transform.position;
				// Angle between forward and the player, 0 to 180 degrees.
				angle = Vector3.Angle (direction, transform.forward);
			}

			// Check if the object is in sight and if the angle of the two 
			// objects if taken at center are within the field of view
			// The raycast from the character will detect that the player has been hit and signal 
			// that the character should begin to chase that game object 
			// Or if the npc has taken damage then the npc will chase the player no matter w/e.
			if (angle < EnemyFoV * 0.5f || hm.tookDamage){
				// The ray starts at eye height but aims at the player's pivot from the enemy's
				// pivot, so the direction is not exactly eye to target.
				if (Physics.Raycast(heightForRaycast,direction.normalized, out hitInfo,EnemySightRange)){
					if (hitInfo.transform.tag == "Player"){
						canSeePlayer = true;
						playerPosition = hitInfo.transform.position;
					}else
						canSeePlayer = false;
				}
			}
		}
	}
}

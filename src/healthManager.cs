/*
 * Holds health for the player or an enemy: takeDamage lowers it, and Update checks for death each
 * frame. An object with a Rigidbody counts as an enemy, so on death its physics is freed, the
 * GameMaster's enemy count drops and this component disables itself. Without one it counts as the
 * player, so the died panel replaces the game GUI and shows the survival time, and the level
 * reloads two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class healthManager : MonoBehaviour
{
	public float Health = 100f;
	public bool isPlayerDead;
	private GameObject gm;
	private GeneralScript gs;
	public GameObject gethit;
	public GameObject healthBar;
	private Image healthbarimg;
	private float timer;
	private float waitingTime = 2;
	public bool tookDamage;
	private float damageAmount;

	// Use this for initialization
	void Start ()
	{
		if (healthBar != null)
			healthbarimg = healthBar.GetComponent<Image>();

		gm = GameObject.FindGameObjectWithTag("GameMaster");
		gs = gm.GetComponent<GeneralScript>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		checkIfDead();
		playerGUI();
		// Cleared after playerGUI so the bar shifts once per hit.
		if (tookDamage)
			tookDamage = false;

		if (isPlayerDead)
		{
			if (!gs.diedGUI.activeInHierarchy)
			{
				gs.diedGUI.SetActive(true);
				gs.playerGUI.SetActive(false);
				gs.levelgui.SetActive(false);

				gs.endTimer = Time.time;
				gs.gameTime = gs.endTimer - gs.startTimer;

				gs.diedGUI.GetComponentInChildren<Text>().text = "<b>YOU DIED. \n" + "YOU LIVED: " + Mathf.Round(gs.gameTime) + " Seconds" + "</b>";

				// Dying at 30 seconds sets timer to 32, and the reload follows on the first later
				// frame.
				timer = Time.time + waitingTime;
			}

			if (Time.time > timer)
				Application.LoadLevel(Application.loadedLevel);
		}
	}

	void playerGUI ()
	{
		// Ten damage slides the bar 30 units left.
		if (tookDamage && healthBar != null && healthbarimg != null)
			healthbarimg.transform.position = new Vector3(healthbarimg.transform.position.x - (damageAmount * 3),healthbarimg.transform.position.y,healthbarimg.transform.position.z);
	}

	void checkIfDead ()
	{
		if (Health <= 0)
		{
			if (GetComponent<Rigidbody>() != null)
			{
				transform.GetComponent<Rigidbody>().isKinematic = false;
				transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
				Physics.IgnoreLayerCollision(9, 10);
				Physics.IgnoreLayerCollision(10, 10);
				gs.enemyCount--;
				// Disabling stops Update, so the enemy count drops only once.
				enabled = false;
			}
			
			else
			{
				isPlayerDead = true;
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
			}
		}
	}

	public void takeDamage (float damage)
	{
		if (Health > 0)
		{
			Health -= damage;
			tookDamage = true;
			damageAmount = damage;

			if (transform.tag == "Player" && gethit != null)
				Destroy(Instantiate(gethit, transform.position, Quaternion.identity), gethit.GetComponent<AudioSource>().clip.length);
		}
	}

	public void heal ()
	{
		Health += 10f;
	}

	public float getCurrentHealth ()
	{
		return Health;
	}
}

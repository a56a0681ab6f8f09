using UnityEngine;
using UnityEngine.UI;

public class GeneralScript : MonoBehaviour {

	//enemies level: so that the scene knows when to restart
	GameObject[] enemiesInLevel;
	public int enemyCount;

	//level gui
	public GameObject levelgui;
	public GameObject playerGUI;
	public GameObject diedGUI;
	public GameObject levelCompletedGUI;
	float timer;
	float waitingTime = 5f;
	float levelStartGUITime = 2f;

	//timers for each level
	[HideInInspector]
	public float startTimer;
	[HideInInspector]
	public float endTimer;
	[HideInInspector]
	public float gameTime;

	void Start(){
		//store enemies in level
		enemiesInLevel = GameObject.FindGameObjectsWithTag("Enemy");
		// Only the count is kept for the completion check; the array is not read again.
		enemyCount = enemiesInLevel.Length;

		// The intro banner hides once this time has passed.
		timer = Time.time + levelStartGUITime;
		startTimer = Time.time;
	}

	// Update is called once per frame
	void Update () {
		checkKeyPresses ();
		scenecompleted ();
		levelGUI ();
	}
	void levelGUI(){
		//hides the level gui
		if(levelgui != null && levelgui.activeInHierarchy){
			if (Time.time > timer){
				levelgui.SetActive (false);
			}
		}
	}
	void checkKeyPresses(){
		//escape
		if (Input.GetKey (KeyCode.Escape)) {
			// GetKey fires on every frame the key is held; the cursor is unlocked for the menu.
			Application.LoadLevel ("MainMenu");
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}
	void scenecompleted(){
		//if there are no enemies left, the level is complete
		if (enemyCount == 0) {
			// The completed panel being active acts as a guard, so the time is captured and the
			// deadline set once.
			if(!levelCompletedGUI.activeInHierarchy){
				//time to complete the scene
				endTimer = Time.time;
				// Completion time runs from this script's Start, so the intro banner counts
				// towards it.
				gameTime = endTimer - startTimer;

				levelCompletedGUI.SetActive (true);
				levelCompletedGUI.GetComponentInChildren<Text>().text = "<b>LEVEL COMPLETED " + "\nYour time was: " + Mathf.Round(gameTime) + " Seconds</b>";
				playerGUI.SetActive (false);
				// Return to the main menu 5 s after completion.
				timer = Time.time + waitingTime;
			}
			if (Time.time > timer){
				Application.LoadLevel ("MainMenu");
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
			}
		}
	}
}

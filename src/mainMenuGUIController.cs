/*
 * Switches between the main, options and info panels, and starts or quits the game.
 */
using UnityEngine;

public class mainMenuGUIController : MonoBehaviour
{
	public GameObject mainMenuParent;
	public GameObject optionsMenuParent;
	public GameObject infoParent;

	public void Play ()
	{
		Application.LoadLevel("Level_002");
	}

	public void Options ()
	{
		mainMenuParent.SetActive(false);
		optionsMenuParent.SetActive(true);
	}

	public void Back ()
	{
		if (optionsMenuParent.activeInHierarchy)
		{
			optionsMenuParent.SetActive(false);
			mainMenuParent.SetActive(true);
		}

		// Runs after the options check, so Back from info returns to options rather than to main.
		if (infoParent.activeInHierarchy)
		{
			infoParent.SetActive(false);
			optionsMenuParent.SetActive(true);
		}
	}

	public void Quit ()
	{
		Application.Quit();
	}

	public void Info ()
	{
		optionsMenuParent.SetActive(false);
		infoParent.SetActive(true);
	}
}

/*
 * Loads the main menu scene when a Player-tagged object collides with this object, and logs the
 * tag of every collision.
 */
using UnityEngine;

public class DeathAreaScript : MonoBehaviour {

	private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Player")
            Application.LoadLevel ("MainMenu");

        Debug.Log("TAALLA");
        Debug.Log(col.transform.tag);
    }
}

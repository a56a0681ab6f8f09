using UnityEngine;
using UnityEngine.UI;

/*
	not to comment, this is a helper function for updating the live gui stats for the player
 */
public class GUITextController : MonoBehaviour {

	public playerShoot ps;
	WeaponBehaviour wb;

	Text mytext;
	// Use this for initialization
	void Start () {
		mytext = GetComponent<Text> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Reads the weapon component each frame because the held weapon can change.
		if (ps.currentWeapon != null) {
			wb = ps.currentWeapon.GetComponent<WeaponBehaviour> ();

		} 
		//for when wielding a weapon
		if (ps.currentWeapon != null) {
			// Grenades show their fuse timer instead of ammo.
			if(ps.currentWeapon.tag.Equals("Grenade")){
				// Health is rounded to whole numbers for display.
				mytext.text = "Weapon: Grenade" + "\nFuseTimer: " +  Mathf.Round(wb.timetolive) + "\nHealth: " + Mathf.Round(ps.GetComponent<healthManager>().getCurrentHealth ());
			}else{
				mytext.text = "Weapon: " + wb.name + "\nAmmo: " +  wb.currentClipSize + "\nHealth: " + Mathf.Round(ps.GetComponent<healthManager>().getCurrentHealth ());
			}
		}
		//for when wielding nothing
		else {
			mytext.text = "Weapon: none" + "\nAmmo: 0" +  "\nHealth: " + Mathf.Round(ps.GetComponent<healthManager>().getCurrentHealth ());
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

public class worldSpaceGUIController : MonoBehaviour {

	WeaponBehaviour wb;
	public Text weapontext;

    /*
        This function is called by the raycast function in the playerShoot script.This will set the worldspace gui to active above the weapon if there is an instance of a weapon, and display content accordingly
     */
	public void worldspaceGUI(GameObject hitgo){
		wb = hitgo.GetComponent<WeaponBehaviour> ();
		if (wb != null) {
			if (!gameObject.activeInHierarchy) {
				gameObject.SetActive (true);
			}
            //live update your gui. Although outofammo sprites indicate when the current mag is emtpy, putting a gui stating how much ammo you have left in your hands is usefull
			weapontext.text = wb.name + "\nAmmo: " + wb.currentClipSize;
		}
	}
}

using UnityEngine;

/*
	sits on every weapon: its stats, sounds and effects for the shooters to read, holds it in front of the camera
	while the player has it equipped, runs the grenade fuse and kicks the weapon back on recoil
 */
public class WeaponBehaviour : MonoBehaviour {

	public bool isequipped;
	public bool isthrown;
	// Seconds left on a grenade's fuse once it is thrown.
	public float timetolive;

	//magazine and firing
	public int clipSize;
	public int currentClipSize;
	public float cooldown;
	public float reloadSpeed;
	public bool isAutomatic;
	[HideInInspector]
	public bool saveIsAutomatic;

	//damage; for a grenade gunRange is the blast radius
	public float damage;
	public float gunRange;
	public float knockbackForce;
	public int pelletsPerBullet;
	public float pelletSpreadAmount;
	public float pelletDamage;

	//spread
	public float recoilAmount;
	public float recoil_level_1;
	public float recoil_level_2;
	public float recoil_level_3;
	public float recoil_level_4;

	//muzzle, effects and sounds
	public GameObject WeaponPoint;
	public GameObject MuzzleFlash;
	public GameObject shot;
	public GameObject wallHit;
	public GameObject BulletHole;
	public GameObject SmokePuff;
	public GameObject GunShot;
	public GameObject Empty_magazine;
	public GameObject full_pump_sound;
	public GameObject reload_one_bullet_sound;
	public GameObject weapon_reload_sound;
	public GameObject open_pump_sound;
	public GameObject close_pump_sound;

	void Awake () {
		// The shooters switch isAutomatic off on an empty click and restore the weapon's own mode from here.
		saveIsAutomatic = isAutomatic;
	}

	void Update () {
		// In the hand the weapon has no collider and no gravity; dropped or lying around it gets both back.
		GetComponent<Collider> ().enabled = !isequipped;
		GetComponent<Rigidbody> ().useGravity = !isequipped;

		// Held in front of the camera and turned with it, which also undoes the last recoil kick.
		if (isequipped) {
			transform.position = Camera.main.transform.position + Camera.main.transform.rotation * new Vector3 (0.2f, -0.25f, 0.5f);
			transform.rotation = Camera.main.transform.rotation;
		}

		//grenade fuse
		if (isthrown) {
			timetolive -= Time.deltaTime;
			if (timetolive <= 0)
				explode ();
		}
	}

	void explode () {
		// Everything with health whose collider lies within the blast radius takes the grenade's damage.
		foreach (Collider col in Physics.OverlapSphere (transform.position, gunRange)) {
			healthManager hm = col.GetComponent<healthManager> ();
			if (hm != null)
				hm.takeDamage (damage);
		}
		Destroy (gameObject);
	}

	public void recoil (float amount) {
		// Kicks the weapon back along its forward.
		transform.position -= transform.forward * amount;
	}
}

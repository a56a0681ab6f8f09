using UnityEngine;

/// <summary>
/// Enemy firing: reaction delay after first sight, cooldown, magazine and reload, pellet or
/// single-ray hits with distance falloff, and drops the weapon on death.
/// </summary>
public class enemyShooting : MonoBehaviour {

	//scripts
	enemyMovement em;
	WeaponBehaviour wb;
	healthManager playerhm;

	//current weapon
	public GameObject currentWeapon;
	private float timeUntilStartShooting = 0.5f;

	//cooldowns
	[HideInInspector]
	public bool reloading = false;
	private float cdRemaining =0;
	private float timeshot = 0;
	private float aimTimer;
	private float timer;
	private bool alreadySeenplayer = false;
	public bool isShooting = false;

	//weapon hitpoints
	private Vector3 hitPoint;

	// Use this for initialization
	void Start () {
		em = GetComponent<enemyMovement>();
		playerhm = GameObject.FindGameObjectWithTag("Player").GetComponent<healthManager>();

		//asign 
		if(currentWeapon != null){
			// The held weapon acts as a prop: no collider, no own behaviour, no gravity while
			// carried.
			currentWeapon.GetComponent<BoxCollider>().enabled = false;
			currentWeapon.GetComponent<WeaponBehaviour>().enabled = false;
			currentWeapon.GetComponent<Rigidbody>().useGravity = false;
			wb = currentWeapon.GetComponent<WeaponBehaviour>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(currentWeapon != null){
			if (wb != null)
			{
				// Refreshes the cached component only if it was already set; a weapon missing it
				// at Start stays null.
				wb = currentWeapon.GetComponent<WeaponBehaviour>();
			}
			if (!em.isDead){
				// if on awake, then disable on update
				if (currentWeapon.GetComponent<BoxCollider>().enabled){
					currentWeapon.GetComponent<BoxCollider>().enabled = false;

				}
				// if on awake, then disable on update
				if (wb.enabled){
					wb.enabled = false;
				}
				// if on awake, then disable on update
				if (currentWeapon.GetComponent<Rigidbody>().useGravity){
					currentWeapon.GetComponent<Rigidbody>().useGravity = false;

				}
				PositiontheWeapon();
				reload();

				// if npc is shooting, then there shouldnt be any turning
				if(isShooting){
					// Stops the nav agent turning the body while firing so the aim from
					// lookAtPlayer holds.
					GetComponent<NavMeshAgent>().updateRotation = false;
				}else{
					GetComponent<NavMeshAgent>().updateRotation = true;
				}

				//shoot if el can see player and player is alive
				if (em.canSeePlayer && !playerhm.isPlayerDead)
				{
					// if enemy just seen the player, then use reaction time
					if (!alreadySeenplayer){
						// Reaction time: firing begins 0.5 s after the player is first seen in
						// this sighting.
						aimTimer = timeUntilStartShooting + Time.time;
						alreadySeenplayer = true;
					}
					//after reaction time, then actually shoot
					if (Time.time > aimTimer){
						isShooting = true;
						shoot();
					}
					// la will stop when the enemy cannot see the player
				}if (!em.canSeePlayer){
					// Losing sight resets the reaction delay for the next sighting.
					alreadySeenplayer = false;
					isShooting = false;
				}
			}else{
				//when a enemy dies, then set him dead
				this.enabled = false;
				// On death the weapon is unparented and given back its collider, behaviour and
				// gravity so it drops as a pickup.
				currentWeapon.transform.parent = null;
				wb.enabled = true;
				currentWeapon.GetComponent<BoxCollider>().enabled = true;
				currentWeapon.GetComponent<Rigidbody>().useGravity = true;
			}
		}
	}
	//same code as player's; position the weapon below npc, and rotate according to npc
	void PositiontheWeapon(){
		if (currentWeapon != null){
			// Keeps the weapon 0.5 units above the enemy's pivot every frame.
			currentWeapon.transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
			currentWeapon.transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y,transform.rotation.eulerAngles.z);
		}
	}
	//same code as player's; reload weapon
	void reload(){
		if (reloading && Time.time > timer){
			reloading = false;
			// The magazine refills all at once when the reload timer runs out.
			wb.currentClipSize = wb.clipSize;
		}
	}
	//same code as player's; shoot
	void shoot(){
		//cooldown
		if (cdRemaining >= 0){
			// The cooldown counts down only while shoot() runs, that is while the player is
			// visible.
			cdRemaining -= Time.deltaTime;
		}
		//mag is empty and you are not already relaoding and the cooldown machinery is off positive refire
        if (wb.currentClipSize == 0 && !reloading && cdRemaining <= 0) // Ran out of ammo
		{
			cdRemaining = wb.cooldown; //start the fake boot up cooldown clock
			// Firing automatic is switched off for the reload and restored from saveIsAutomatic on
			// the next shot.
			if (wb.isAutomatic == true) wb.isAutomatic = false;//for scar

			Destroy (Instantiate(wb.Empty_magazine, transform.position, Quaternion.identity), wb.Empty_magazine.GetComponent<AudioSource>().clip.length);

			if (!reloading){
				if (currentWeapon.tag == "Shotgun"){ //shotgun reloads only
					// Shotguns take reloadSpeed plus 2 s.
					timer = Time.time + wb.reloadSpeed + 2.0f; //2.0 is for 'extra' time takes to switch from firing to reloading
					reloading = true;
				}else{
					timer = Time.time + wb.reloadSpeed;
					reloading = true;
				}
			}
		}
		//if cooldown done and currentclipsize isnt empty and if not relaoding
		if (cdRemaining <= 0 && wb.currentClipSize != 0 && !reloading){
			cdRemaining = wb.cooldown;
			wb.currentClipSize --;
			// Each shot adds deltaTime times 10 to the recoil heat; at 60 fps that is about 0.17
			// per shot, so the second spread tier arrives after one shot.
			timeshot += Time.deltaTime * (10);
			if (wb.isAutomatic != wb.saveIsAutomatic) wb.isAutomatic = wb.saveIsAutomatic;

			RaycastHit hitInfo;

			//for weapons that shoot many pellets
			if(wb.tag == "Shotgun"){
				// Each pellet picks its own random offset on the weapon point's x and y from
				// forward, and each does pelletDamage separately.
				for (int i = 0; i < wb.pelletsPerBullet; i ++){
					//set ray
					Ray ray = new Ray (wb.WeaponPoint.transform.position, wb.WeaponPoint.transform.forward + wb.WeaponPoint.transform.rotation * new Vector3 (Random.Range (-wb.pelletSpreadAmount, wb.pelletSpreadAmount),
							Random.Range (-wb.pelletSpreadAmount, wb.pelletSpreadAmount), 0));

					//ray cast and find weathere there is a collision
					if (Physics.Raycast (ray, out hitInfo, wb.gunRange)) {
						
						hitPoint = hitInfo.point;
						GameObject hitgo = hitInfo.collider.gameObject;
						//if the weapon has hit a player, then afflict Damage
						if(hitgo.GetComponentInParent<Transform>().tag == "Player" || hitgo.GetComponentInParent<Transform>().tag == "Enemy"){
							hitgo.GetComponentInParent<healthManager> ().takeDamage (wb.pelletDamage);
						}
                        //if the object hit by the raycast has a rigidbody, then knockback the object backwards
                        if(hitgo.GetComponent<Rigidbody>() != null)
                        {
                            // Pushes the hit body along the enemy's facing.
                            hitgo.GetComponent<Rigidbody>().AddForce(transform.rotation * Vector3.forward * wb.knockbackForce, ForceMode.Impulse);
                        }

						weaponFX (hitPoint, hitInfo);


					}else {
						// On a miss, tracers and effects still end at full gun range; hitInfo
						// stays default, so no bullet hole is made.
						hitPoint = ray.origin + ray.direction * wb.gunRange; //set hit point to be at gunRange even though wasnt an actual hit
						weaponFX (hitPoint, hitInfo);
					}
				}

				//muzzle flash for Shotgun
				if (wb.MuzzleFlash != null){
					Destroy (Instantiate(wb.MuzzleFlash, wb.WeaponPoint.transform.position, wb.WeaponPoint.transform.rotation), 0.2f);
				}
				//shot sound for Shotgun
				if (wb.shot != null){
					wb.shot.GetComponent<AudioSource>().pitch = Random.Range(0.98f,1.02f);
					Destroy (Instantiate(wb.shot, transform.position, Quaternion.identity), wb.shot.GetComponent<AudioSource>().clip.length);
				}
				//pump sound for Shotgun
				if (wb.full_pump_sound != null){
					Destroy (Instantiate(wb.full_pump_sound, transform.position, Quaternion.identity),wb.full_pump_sound.GetComponent<AudioSource>().clip.length);
				}
				// spark sound for Shotgun
				if (wb.wallHit != null){
					Destroy (Instantiate(wb.wallHit, transform.position, Quaternion.identity), wb.wallHit.GetComponent<AudioSource>().clip.length);
				}
			}
			//*checked
			//for weapons that shoot only a signle pellet at a time
			if ((wb.tag != "Shotgun")){
				//set ray for single bullet
				Ray ray = new Ray (wb.WeaponPoint.transform.position, calculateSpread(timeshot));//for the the firing positions
				if (Physics.Raycast (ray, out hitInfo, wb.gunRange)) {
					hitPoint = hitInfo.point;
					float dmg = wb.damage;
					GameObject hitgo = hitInfo.collider.gameObject;
					if(hitgo.GetComponentInParent<Transform>().tag == "Player" || hitgo.GetComponentInParent<Transform>().tag == "Enemy"){
						//killing effort

						//damage falloff
						float distanceFromtarget = (hitgo.transform.position - transform.position).sqrMagnitude;
						//the assault rifle has its own damage falloff ranges
						if(wb.name == "Assault Rifle"){ 
							if( distanceFromtarget < 2000f){
								dmg = wb.damage;	
							}else if(distanceFromtarget >= 2000f && distanceFromtarget < 2500f){
								dmg = wb.damage * 0.75f;
							}else if(distanceFromtarget >= 2500f && distanceFromtarget < 3500f){
								dmg = wb.damage * 0.6f;
							}else{
								dmg = wb.damage * 0.4f;
							}
						}else{ 
							if( distanceFromtarget < 1800f){
								dmg = wb.damage;	
							}else if(distanceFromtarget >= 1800f && distanceFromtarget < 2200f){
								dmg = wb.damage * 0.75f;
							}else if(distanceFromtarget >= 2200f && distanceFromtarget < 2900f){
								dmg = wb.damage * 0.6f;
							}else{
								dmg = wb.damage * 0.4f;
							}
						}

						hitgo.GetComponentInParent<healthManager> ().takeDamage (dmg);
					}
                    if(hitgo.GetComponent<Rigidbody>() != null)
                    {
                        hitgo.GetComponent<Rigidbody>().AddForce(transform.rotation * Vector3.forward * wb.knockbackForce, ForceMode.Impulse);
                    }
					weaponFX (hitPoint, hitInfo);


				}else {
					hitPoint = ray.origin + ray.direction * wb.gunRange; //set hit point to be at gunRange even though wasnt an actual hit
					weaponFX (hitPoint, hitInfo);
				}
			}

		}else {//if rapid shot, then renew the variable timeshot to make it easier
			// When not firing, heat cools at 1.5 per second once the cooldown is over, and it is
			// clamped at zero.
			if (timeshot > 0f && cdRemaining <= 0)
				timeshot -= Time.deltaTime * 1.5f;
			if (timeshot < 0f)
				timeshot = 0f;
		}
	}
	void weaponFX(Vector3 hitPoint, RaycastHit hitInfo){
		//constant for every weapon
		wb.recoil (wb.recoilAmount); 
		//if the weapon is not a shotgun then these sound functions will be active because shotguns play per pellet
		if (wb.tag != "Shotgun"){
			//*checked
			//m4a1 Muzzle Flash
			if (wb.MuzzleFlash != null){
				Destroy (Instantiate(wb.MuzzleFlash, wb.WeaponPoint.transform.position, wb.WeaponPoint.transform.rotation), 0.2f);
			}

			//*checked
			//m4a1 gunshot sound
			if (wb.shot != null){
				wb.shot.GetComponent<AudioSource>().pitch = Random.Range(0.98f,1.02f);
				Destroy (Instantiate(wb.shot, transform.position, Quaternion.identity), wb.shot.GetComponent<AudioSource>().clip.length);
			}

			//*checked
			//wall hit sound
			if (wb.wallHit != null)
				Destroy(Instantiate(wb.wallHit, transform.position, Quaternion.identity), wb.wallHit.GetComponent<AudioSource>().clip.length);
		}

		//if hit something
		//bullet hole for walls
		//*checked
		if (hitInfo.point != Vector3.zero && hitInfo.normal != Vector3.zero)
		{
			if (hitInfo.collider != null && wb.BulletHole != null)
				if (hitInfo.transform.tag == "Level")
                {
                    // Offsets the decal by 0.0005 along the normal so it does not z-fight with the
                    // surface.
                    Destroy(Instantiate(wb.BulletHole, hitPoint + hitInfo.normal * 0.0005f, Quaternion.LookRotation(hitInfo.normal)), 10.0f);
                }//for enemy

				else if (hitInfo.transform.tag == "Enemy"){
					GameObject go = (GameObject)Instantiate(wb.BulletHole, hitPoint + hitInfo.normal * 0.0005f, Quaternion.LookRotation(hitInfo.normal));
					// On enemies the hole is parented so it moves with the body.
					go.transform.parent = hitInfo.transform;
					Destroy (go, 10.0f);
				}
	        //smoke
	        if (wb.SmokePuff != null)
	        {
	            Quaternion lookAt = Quaternion.FromToRotation(Vector3.forward, hitInfo.normal);
	            Destroy(Instantiate(wb.SmokePuff, hitPoint, lookAt), 1.0f);
	        }
		}

        //bullet draw
        if (wb.GunShot != null){
			// Positions are written to the shared prefab before cloning, so each tracer copy
			// starts from them.
			wb.GunShot.GetComponent<LineRenderer>().SetPosition(0, wb.WeaponPoint.transform.position);
			wb.GunShot.GetComponent<LineRenderer>().SetPosition(1, hitPoint);
			Destroy(Instantiate(wb.GunShot), 0.1f);
		}
	}

	//calculate firing spread
	Vector3 calculateSpread(float time){
		Vector3 accuracy;
		float recoil = wb.recoilAmount;
		//for setting custom recoils of guns
		float r1,r2,r3,r4;
		// All four levels at zero means "use defaults": 0.1, 0.15, 0.23, 0.27.
		if(wb.recoil_level_1 == 0 && wb.recoil_level_2 == 0 && wb.recoil_level_3 == 0 && wb.recoil_level_4 == 0){
			r1 = 0.1f;r2 = 0.15f;r3 = 0.23f;r4 = 0.27f;
		}else{
			r1 = wb.recoil_level_1; r2 = wb.recoil_level_2; r3 = wb.recoil_level_3; r4 = wb.recoil_level_4;
		}
		if (wb.isAutomatic){
			// Recoil heat picks the tier: up to 0.15 uses r1, 0.25 r2, 0.4 r3, otherwise r4.
			// Semi-automatic always uses r1.
			if (time <= 0.15f){
				accuracy = new Vector3 (Random.Range (recoil * -r1, recoil * r1),
					Random.Range (recoil * -r1, recoil * r1),
					Random.Range (recoil * -r1, recoil * r1));
			}else if (time <= 0.25f){
				accuracy = new Vector3 (Random.Range (recoil * -r2, recoil * r2),
					Random.Range (recoil * -r2, recoil * r2),
					Random.Range (recoil * -r2, recoil * r2));
			}else if (time <= 0.4f){
				accuracy = new Vector3 (Random.Range (recoil * -r3, recoil * r3),
					Random.Range (recoil * -r3, recoil * r3),
					Random.Range (recoil * -r3, recoil * r3));
			}else{
				accuracy = new Vector3 (Random.Range (recoil * -r4, recoil * r4),
					Random.Range (recoil * -r4, recoil * r4),
					Random.Range (recoil * -r4, recoil * r4));
			}
		}else{
			accuracy = new Vector3 (Random.Range (recoil * -r1, recoil * r1),
				Random.Range (recoil * -r1, recoil * r1),
				Random.Range (recoil * -r1, recoil * r1));
			
		}
		// Spread is added to the unit forward vector, so a spread of 0.1 tilts by roughly 0.1
		// radian.
		accuracy = wb.WeaponPoint.transform.forward + accuracy;
		return accuracy;
	}
}

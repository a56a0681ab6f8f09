/*
 * Drives the player's weapon use each frame. When the hand is empty it aims a camera ray to show
 * the world-space pickup prompt and equip layer-8 objects. When an equipped weapon is held it
 * ticks the shared cooldown, runs reload handling, then dispatches on the weapon's tag: guns and
 * shotguns fire hitscan rays with spread and distance falloff, knives stab along a short ray, and
 * anything else is charged and thrown. Every hit or miss is passed to weaponFX for recoil, sounds,
 * decals and the tracer line, and Update skips all of this once the player is dead.
 */
using UnityEngine;

public class playerShoot : MonoBehaviour {

    private Crosshair xh;

    /// <summary>
    /// Null means the hand is empty; Update then runs only the pickup logic, and ThrowGrenade sets
    /// it back to null on release.
    /// </summary>
    public GameObject currentWeapon;

    /// <summary>
    /// Cached WeaponBehaviour of currentWeapon, read by every action method; it is re-fetched in
    /// Update when null and replaced on pickup.
    /// </summary>
    private WeaponBehaviour wb;

    [HideInInspector]
    public bool weaponInHand;

    /// <summary>
    /// Object carrying the worldSpaceGUIController; pickUpWeapon hides it by deactivating its
    /// GameObject whenever the camera ray is not on layer 8.
    /// </summary>
    public GameObject wsGUIcGO;

    /// <summary>
    /// When false, miscActions does nothing at all, so no reload starts and the shotgun shell timer
    /// stops counting down.
    /// </summary>
    public bool canReload = true;

    [HideInInspector]
    public bool reloading;

    /// <summary>
    /// Absolute Time.time at which a timed (non-shell) reload ends and refills the clip.
    /// </summary>
    float timer;

    /// <summary>
    /// Seconds between single shells loaded into a shotgun.
    /// </summary>
    private float shotgunReloadCD = 1f;
    /// <summary>
    /// Counts down every frame while canReload is true, even when not reloading, so the first shell
    /// of a reload can load on the very frame the reload starts.
    /// </summary>
    private float currentShotgunReloadCD;

    /// <summary>
    /// Impulse built up while Fire1 is held on a throwable and reset to 0 after each throw.
    /// </summary>
    private float throwForce;

    /// <summary>
    /// Seconds left before the next shot or stab; shared by Shoot and Stab and set from
    /// wb.cooldown.
    /// </summary>
    private float cdRemaining;

    /// <summary>
    /// Spread heat: it rises with each gun shot and decays while not firing, and calculateSpread
    /// picks the spread level from it.
    /// </summary>
    private float timeshot;

    /// <summary>
    /// Last hit or miss endpoint of a shot; Stab declares a local of the same name in its hit
    /// branch, so only its miss branch writes this field.
    /// </summary>
    private Vector3 hitPoint;

	// Use this for initialization
	void Start () {
		
        if(currentWeapon != null)
        {
            // A weapon assigned before play is cached here and counts as in hand only if it is
            // already equipped.
            wb = currentWeapon.GetComponent<WeaponBehaviour>();

            if(wb.isequipped)
            weaponInHand = true;
        }

        // xh is enabled again for knives, throwables and the empty hand, and turned off when a
        // weapon is picked up.
        xh = GetComponent<Crosshair>();

    }
	
	// Update is called once per frame
	void Update () {

        // The component is looked up every frame; a dead player gets no shooting, reloading or
        // pickups.
        if (!GetComponent<healthManager>().isPlayerDead)
        {
            if (currentWeapon != null)
            {
                // Covers a weapon that was assigned some other way than through Start or
                // pickUpWeapon.
                if (wb == null)
                {
                    wb = currentWeapon.GetComponent<WeaponBehaviour>();
                }
                // A weapon that is assigned but not equipped does nothing here, and pickUpWeapon
                // is not run either.
                if (wb.isequipped)
                {

                    //CD
                    if (cdRemaining >= 0)
                    {
                        // Stops just below zero, since it only subtracts while the value is still
                        // >= 0.
                        cdRemaining -= Time.deltaTime;
                    }

                    //Reload Pickup Etc
                    miscActions();

                    // miscActions runs first, so a Fire1 press that cancels a shotgun reload
                    // clears reloading before Shoot checks it, and the shot can fire on that same
                    // frame.
                    if (wb.tag == "Gun" || wb.tag == "Shotgun")
                    {
                        Shoot();
                    }
                    else if (wb.tag == "Knife")
                    {
                        Stab();
                        if(!xh.enabled)
                        xh.enabled = true;
                    }
                    else
                    {
                        // Every tag other than Gun, Shotgun or Knife is handled as a throwable.
                        ThrowGrenade();
                        if(!xh.enabled)
                        xh.enabled = true;
                    }
                }
            }
            else
            {
                if (!xh.enabled)
                    xh.enabled = true;

                // The hand is empty, also when a grenade went off in it.
                weaponInHand = false;
                // Also runs in the frame right after a throw, because ThrowGrenade nulls
                // currentWeapon.
                pickUpWeapon();
            }
        }
	}

    void pickUpWeapon()
    {
        // The ray goes straight out of the main camera's forward direction, so the prompt follows
        // where the player looks.
        Ray pickupRay = new Ray(Camera.main.transform.position, Camera.main.transform.rotation * Vector3.forward);
        RaycastHit pickupHit;

        // Reach comes from playerMovement.pickupreach; a miss hides the prompt in the else branch
        // below.
        if (Physics.Raycast(pickupRay, out pickupHit, GetComponent<playerMovement>().pickupreach))
        {
            GameObject hitObject = pickupHit.collider.gameObject;

            // Only objects on layer 8 show the prompt and can be picked up; any other hit hides
            // it.
            if(hitObject.layer == 8)
            {
                wsGUIcGO.GetComponent<worldSpaceGUIController>().worldspaceGUI(hitObject);
            }
            else
            {
                wsGUIcGO.GetComponent<worldSpaceGUIController>().gameObject.SetActive(false);
            }

            // GetButton is true while Use is held, so looking at a layer-8 object with Use already
            // down equips it at once.
            if (hitObject.layer == 8 && Input.GetButton("Use") && !weaponInHand)
            {
                wsGUIcGO.GetComponent<worldSpaceGUIController>().gameObject.SetActive(false);

                currentWeapon = hitObject;
                wb = currentWeapon.GetComponent<WeaponBehaviour>();
                wb.isequipped = true;
                weaponInHand = true;
                // The crosshair stays off for guns, since only knives, throwables and the empty
                // hand turn it back on.
                xh.enabled = false;
            }           
        }
        else
        {
            wsGUIcGO.GetComponent<worldSpaceGUIController>().gameObject.SetActive(false);
        }
    }

    void miscActions()
    {
        if (canReload)
        {
            // It keeps going negative between reloads; the value is clamped only when a shell
            // loads or a reload is cancelled.
            currentShotgunReloadCD -= Time.deltaTime;

            if (Input.GetButtonDown("Reload") && !reloading)
            {
                // A reload can start even with a full clip: timed reloads then just refill it, and
                // a shotgun ends at once through the check further down.
                reloading = true;

                if (wb.tag != "Shotgun" || wb.reload_one_bullet_sound == null)
                {
                    // A shotgun with no single-shell sound still gets this timer, but it is never
                    // read for it, because the refill below excludes the Shotgun tag.
                    timer = Time.time + wb.reloadSpeed;
                }

                if (wb.tag != "Shotgun" || wb.reload_one_bullet_sound == null)
                {
                    if (wb.weapon_reload_sound != null)
                    {
                        GameObject reload = (GameObject)Instantiate(wb.weapon_reload_sound, transform.position, Quaternion.identity);
                        reload.transform.SetParent(transform);
                        // The reload sound is parented to the player so it follows them, and it
                        // lasts exactly reloadSpeed.
                        Destroy(reload, wb.reloadSpeed);
                    }
                }
                else
                {
                    // Shell-by-shell shotgun reloads start with the open-pump sound, which is
                    // destroyed after its clip length.
                    if(wb.open_pump_sound != null)
                    Destroy(Instantiate(wb.open_pump_sound, transform.position, Quaternion.identity), wb.open_pump_sound.GetComponent<AudioSource>().clip.length);
                }


            }

            // Adds one shell per shotgunReloadCD seconds, whether or not the weapon has a
            // single-shell sound.
            if (wb.tag == "Shotgun" && reloading && currentShotgunReloadCD < 0)
            {
                if (wb.currentClipSize < wb.clipSize)
                {
                    currentShotgunReloadCD = shotgunReloadCD;
                    wb.currentClipSize++;
                    if(wb.reload_one_bullet_sound != null)
                    Destroy(Instantiate(wb.reload_one_bullet_sound, transform.position, Quaternion.identity), wb.reload_one_bullet_sound.GetComponent<AudioSource>().clip.length);
                }
            }

            // Ends the shotgun reload once the tube is full; for example, clipSize 6 from 4 takes
            // two shells, about one second apart.
            if (wb.tag == "Shotgun" && reloading && wb.currentClipSize == wb.clipSize)
            {
                reloading = false;
            }

            // Fire2 cancels a shell reload, keeping the shells already loaded and playing the
            // close-pump sound.
            if (wb.tag == "Shotgun" && reloading && Input.GetButtonDown("Fire2"))
            {
                reloading = false;
                currentShotgunReloadCD = shotgunReloadCD;

                if(wb.close_pump_sound != null)
                Destroy(Instantiate(wb.close_pump_sound, transform.position, Quaternion.identity), wb.close_pump_sound.GetComponent<AudioSource>().clip.length);
            }

            // Fire1 also cancels without any sound; resetting the shell timer stops a shell from
            // loading the moment the next reload starts.
            if (wb.tag == "Shotgun" && reloading && Input.GetButtonDown("Fire1"))
            {
                reloading = false;
                currentShotgunReloadCD = shotgunReloadCD;
            }

            //Not shotguns
            if (wb.tag != "Shotgun" && reloading && Time.time > timer)
            {
                // Timed reloads only fill the clip at the end, so cancelling isn't possible and a
                // partial refill never happens.
                reloading = false;
                wb.currentClipSize = wb.clipSize;
            }
        }

    }

    void ThrowGrenade()
    {
        if (Input.GetButton("Fire1"))
        {
            // isthrown is set while the button is held, before the actual release.
            wb.isthrown = true;

            if (throwForce < 25)
            {
                // Grows 15 per second while held and stops once it reaches 25; because the check
                // comes before adding, it can pass 25 by up to one frame's increment, and holding
                // 1 s gives about 15.
                throwForce += Time.deltaTime * 15;
            }
        }

        // This runs every frame while a throwable is equipped, so its rigidbody is under physics
        // from the first frame, not only after release.
        if (wb.GetComponent<Rigidbody>().isKinematic)
        {
            wb.GetComponent<Rigidbody>().isKinematic = false;
        }

        if (Input.GetButtonUp("Fire1"))
        {
            // The impulse goes along the throwable's own forward axis, not the camera's.
            wb.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * throwForce, ForceMode.Impulse);

            wb.isequipped = false;
            weaponInHand = false;
            // Dropping every reference sends the next Update to the empty-hand branch.
            currentWeapon = null;
            throwForce = 0;
        }
    }

    void Stab()
    {

        if (Input.GetButton("Fire1"))
        {
             // Holding Fire1 stabs again each time the cooldown runs out.
             if (cdRemaining <= 0)
            {

                cdRemaining = wb.cooldown;

                //raycast from knife muzzle
                Ray stabcast = new Ray(wb.WeaponPoint.transform.position, wb.WeaponPoint.transform.forward);
                RaycastHit stabHit;

                // A knife's reach is wb.gunRange, cast from WeaponPoint's forward rather than the
                // camera.
                if (Physics.Raycast(stabcast, out stabHit, wb.gunRange))
                {
                    Vector3 hitPoint = stabHit.point;
                    GameObject hitObject = stabHit.collider.gameObject;

                    //if enemy
                    if (hitObject.GetComponentInParent<Transform>().tag == "Enemy")
                    {
                        // The tag check just above reads the hit object's own tag, because
                        // GetComponentInParent returns the object's own Transform first; the
                        // healthManager, however, may sit on a parent.
                        hitObject.GetComponentInParent<healthManager>().takeDamage(wb.damage);

                    }

                    //if theres a rigidbody
                    if (hitObject.GetComponent<Rigidbody>() != null)
                    {
                        // The push direction is the player's forward, not the ray's direction.
                        hitObject.GetComponent<Rigidbody>().AddForce(transform.rotation * Vector3.forward * wb.knockbackForce, ForceMode.Impulse);
                    }

                    weaponFX(hitPoint, stabHit);

                }

                else
                {
                    //knife wasnt hit something
                    hitPoint = stabcast.origin + stabcast.direction * wb.gunRange;

                    // stabHit is an empty RaycastHit here, so weaponFX skips the decal and smoke
                    // and draws only the tracer to the miss endpoint.
                    weaponFX(hitPoint, stabHit);

                }
            }
        }
    } 

    void Shoot()
    {
        bool firing = false;

        // Automatic weapons fire while the button is held; others need a fresh press each shot.
        if (wb.isAutomatic)
        {
            firing = Input.GetButton("Fire1");
        }
        else
        {
            firing = Input.GetButtonDown("Fire1");
        }

        // An empty clip only clicks, and the cooldown paces the clicks.
        if (firing && wb.currentClipSize == 0 && !reloading && cdRemaining <= 0)
        {

            cdRemaining = wb.cooldown;


            // Turning auto off makes the next click need a new press instead of repeating while
            // held; the next real shot restores it from saveIsAutomatic.
            if (wb.isAutomatic)
                wb.isAutomatic = false;

            Destroy(Instantiate(wb.Empty_magazine, transform.position, Quaternion.identity), wb.Empty_magazine.GetComponent<AudioSource>().clip.length);
        }

        // Ammo, cooldown and reload state are checked here, so a shotgun uses one round per blast
        // however many pellets it fires.
        if (firing && cdRemaining <= 0 && wb.currentClipSize != 0 && !reloading)
        {

            cdRemaining = wb.cooldown;

            wb.currentClipSize -= 1;

            // At 60 fps each shot adds about 0.167, so even a first automatic shot lands above the
            // 0.15 threshold in calculateSpread.
            timeshot = timeshot + (Time.deltaTime * 10);


            if (wb.isAutomatic != wb.saveIsAutomatic)
            {
                wb.isAutomatic = wb.saveIsAutomatic;
            }

            RaycastHit hitInfo;

            #region shotgun fire
            //shotgun
            if (wb.tag == "Shotgun")
            {
                // Each pellet gets its own random offset on the camera's own x and y, added to the
                // camera forward, and deals pelletDamage with no distance falloff.
                for (int i = 0; i < wb.pelletsPerBullet; i++)
                {
                    // The offset is built in the camera's local x/y and rotated into world space;
                    // Ray normalizes the sum, so a larger pelletSpreadAmount gives a wider cone.
                    Ray pelletcast = new Ray(wb.WeaponPoint.transform.position, Camera.main.transform.forward + Camera.main.transform.rotation * new Vector3(Random.Range(-wb.pelletSpreadAmount, wb.pelletSpreadAmount), Random.Range(-wb.pelletSpreadAmount, wb.pelletSpreadAmount), 0));
                    RaycastHit hittedPellet;

                    // Pellets apply no knockback, only pelletDamage, and every pellet hit or miss
                    // is sent to weaponFX.
                    if (Physics.Raycast(pelletcast, out hittedPellet, wb.gunRange))
                    {
                        hitPoint = hittedPellet.point;

                        GameObject hitObject = hittedPellet.collider.gameObject;

                        //if enemy
                        if (hitObject.GetComponentInParent<Transform>().tag == "Enemy")
                        {
                            hitObject.GetComponentInParent<healthManager>().takeDamage(wb.pelletDamage);

                        }

                        // weaponFX calls wb.recoil once per pellet, so recoil scales with
                        // pelletsPerBullet, while its sounds and flash are skipped for shotguns.
                        weaponFX(hitPoint, hittedPellet);
                    }

                    else
                    {
                        //weapon didnt hit anything
                        hitPoint = pelletcast.origin + pelletcast.direction * wb.gunRange;

                        weaponFX(hitPoint, hittedPellet);
                    }

                }


                // Flash, shot, pump and wall-hit sounds play once per blast here instead of once
                // per pellet.
                if (wb.MuzzleFlash != null)
                {
                    //destroy can be used to instantiate effects and delete them after an amount of time
                    Destroy(Instantiate(wb.MuzzleFlash, wb.WeaponPoint.transform.position, Camera.main.transform.rotation), 0.2f);
                }

                if (wb.shot != null)
                {
                    // The pitch is set on the prefab itself before instantiating, so the copy
                    // inherits a pitch between 0.98 and 1.02.
                    wb.shot.GetComponent<AudioSource>().pitch = Random.Range(0.98f, 1.02f);
                    Destroy(Instantiate(wb.shot, transform.position, Quaternion.identity), wb.shot.GetComponent<AudioSource>().clip.length);
                }

                if (wb.full_pump_sound != null)
                {
                    Destroy(Instantiate(wb.full_pump_sound, transform.position, Quaternion.identity), wb.full_pump_sound.GetComponent<AudioSource>().clip.length);
                }

                // For shotguns the wall-hit sound plays at the player on every blast, hit or miss.
                if (wb.wallHit != null)
                {
                    Destroy(Instantiate(wb.wallHit, transform.position, Quaternion.identity), wb.wallHit.GetComponent<AudioSource>().clip.length);
                }

            }
            #endregion
            
                if (wb.tag != "Shotgun")
                {
                //raycast shooting etc

                Ray gunCast = new Ray(wb.WeaponPoint.transform.position, calculateSpread(timeshot));
                // The direction comes from calculateSpread, so the spread grows with timeshot on
                // automatic weapons.
                if (Physics.Raycast(gunCast, out hitInfo, wb.gunRange))
                {

                    hitPoint = hitInfo.point;

                    GameObject hitObject = hitInfo.collider.gameObject;

                    //if enemy
                    if (hitObject.GetComponentInParent<Transform>().tag == "Enemy")
                    {
                        float damageModifier;

                        // Distance is measured to the hit object's pivot, not to the hit point.
                        Vector3 distance = hitObject.transform.position - transform.position;

                        float sqrDistance = distance.sqrMagnitude;

                        // wb.name is the weapon GameObject's name, so only an object named exactly
                        // "Assault Rifle" gets the wider falloff bands.
                        switch (wb.name)
                        {
                            case "Assault Rifle":

                                #region AR

                                // Squared distances are compared; for example, an enemy 48 units
                                // away gives 2304, which deals 75% with the assault rifle and 60%
                                // with other guns.
                                if (sqrDistance < 2000)
                                {
                                    damageModifier = wb.damage;
                                }
                                else if (sqrDistance >= 2000 && sqrDistance < 2500)
                                {
                                    damageModifier = wb.damage * .75f;
                                }
                                else if (sqrDistance >= 2500 && sqrDistance < 3500)
                                {
                                    damageModifier = wb.damage * .60f;
                                }
                                else
                                {
                                    damageModifier = wb.damage * .40f;
                                }
                                break;
                            #endregion
                            default:

                                #region others

                                // For other guns full damage reaches about 42.4 units (sqrt 1800),
                                // and beyond about 53.9 units (sqrt 2900) they deal 40%.
                                if (sqrDistance < 1800)
                                {
                                    damageModifier = wb.damage;
                                }
                                else if (sqrDistance >= 1800 && sqrDistance < 2200)
                                {
                                    damageModifier = wb.damage * .75f;
                                }
                                else if (sqrDistance >= 2200 && sqrDistance < 2900)
                                {
                                    damageModifier = wb.damage * .6f;
                                }
                                else
                                {
                                    damageModifier = wb.damage * .4f;
                                }
                                break;
                                #endregion
                        }



                        hitObject.GetComponentInParent<healthManager>().takeDamage(damageModifier);

                    }

                    //if theres a rigidbody
                    if (hitObject.GetComponent<Rigidbody>() != null)
                    {
                        // Knockback applies to any hit rigidbody, enemy or not.
                        hitObject.GetComponent<Rigidbody>().AddForce(transform.rotation * Vector3.forward * wb.knockbackForce, ForceMode.Impulse);
                    }

                    weaponFX(hitPoint, hitInfo);

                }

                else
                {
                    //weapon didnt hit anything
                    hitPoint = gunCast.origin + gunCast.direction * wb.gunRange;


                    // hitInfo is empty on a miss, so only the tracer and the non-shotgun sounds
                    // play.
                    weaponFX(hitPoint, hitInfo);
                }
            }


        }
        else
        {
            // Heat only decays once the cooldown is over and no shot fired this frame, at 1.5 per
            // second; for example, 0.4 drops to 0 in about 0.27 s.
            if (timeshot > 0 && cdRemaining <= 0)
            {
                timeshot = timeshot - (Time.deltaTime * 1.5f);
            }

            if (timeshot < 0)
            {
                timeshot = 0;
            }
        }

     
    }

    void weaponFX(Vector3 hitPoint, RaycastHit hitInfo)
    {

        // Runs on every call, hit or miss, so each pellet of a shotgun blast also triggers recoil.
        wb.recoil(wb.recoilAmount);

        // Shotguns play these effects once in Shoot instead of once per pellet.
        if (wb.tag != "Shotgun")
        {
            if (wb.MuzzleFlash != null)
            {
                //destroy can be used to instantiate effects and delete them after an amount of time
                Destroy(Instantiate(wb.MuzzleFlash, wb.WeaponPoint.transform.position, Camera.main.transform.rotation), 0.2f);
            }

            if (wb.shot != null)
            {
                wb.shot.GetComponent<AudioSource>().pitch = Random.Range(0.98f, 1.02f);
                Destroy(Instantiate(wb.shot, transform.position, Quaternion.identity), wb.shot.GetComponent<AudioSource>().clip.length);
            }

            if (wb.wallHit != null)
            {
                Destroy(Instantiate(wb.wallHit, transform.position, Quaternion.identity), wb.wallHit.GetComponent<AudioSource>().clip.length);
            }
        }

        
        // An empty RaycastHit from a miss has a zero point and normal, so decals and smoke are
        // skipped; a real hit exactly at the world origin is skipped the same way.
        if (hitInfo.point != Vector3.zero && hitInfo.normal != Vector3.zero)
        {
            if (hitInfo.collider != null && wb.BulletHole != null)
            {
                // Level surfaces get an unparented hole that lasts 10 seconds; the 0.0005 offset
                // along the normal keeps the decal just above the surface.
                if (hitInfo.transform.tag == "Level")
                {
                    Destroy(Instantiate(wb.BulletHole, hitPoint + hitInfo.normal * .0005f, Quaternion.LookRotation(hitInfo.normal)), 10);
                }
                else
                {
                    // Objects on layer 8 never get holes; other objects get one parented to them
                    // so it moves with them.
                    if (hitInfo.transform.gameObject.layer != 8)
                    {
                        GameObject go = (GameObject)Instantiate(wb.BulletHole, hitPoint + hitInfo.normal * .0005f, Quaternion.LookRotation(hitInfo.normal));
                        go.transform.parent = hitInfo.transform;
                        Destroy(go, 10);
                    }
                }
            }

            if (wb.SmokePuff != null)
            {
                // The smoke is turned so its forward axis points out of the surface.
                Quaternion surfaceRotation = Quaternion.FromToRotation(Vector3.forward, hitInfo.normal);
                Destroy(Instantiate(wb.SmokePuff, hitPoint, surfaceRotation), 1.0f);
            }
        }

        //lineRendering the shot
        if (wb.GunShot != null)
        {
            // The positions are written onto the prefab's LineRenderer, and the instance created
            // below copies them, so the tracer runs from WeaponPoint to hitPoint.
            wb.GunShot.GetComponent<LineRenderer>().SetPosition(0, wb.WeaponPoint.transform.position);
            wb.GunShot.GetComponent<LineRenderer>().SetPosition(1, hitPoint);

            // The tracer is visible for 0.1 seconds.
            Destroy(Instantiate(wb.GunShot), 0.10f);
        }
    }

    Vector3 calculateSpread(float time)
    {
        Vector3 spread;

        // Every band below is scaled by recoilAmount; a recoilAmount of 0 gives no spread at all.
        float recoil = wb.recoilAmount;

        float level_1;
        float level_2;
        float level_3;
        float level_4;

        // The weapon's own levels are used if any one of them is nonzero; only when all four are
        // zero do the defaults apply.
        if (wb.recoil_level_1 != 0 || wb.recoil_level_2 != 0 || wb.recoil_level_3 != 0 || wb.recoil_level_4 != 0)
        {
            level_1 = wb.recoil_level_1;
            level_2 = wb.recoil_level_2;
            level_3 = wb.recoil_level_3;
            level_4 = wb.recoil_level_4;
        }
        else
        {
            level_1 = 0.1f;
            level_2 = 0.15f;
            level_3 = 0.23f;
            level_4 = 0.27f;
        }
        

        if (wb.isAutomatic)
        {

            // For example, recoilAmount 0.5 at time 0.3 selects level_3, 0.23, so each axis gets a
            // random offset within ±0.115.
            if (time <= 0.15f)
            {
                spread = new Vector3(Random.Range(recoil * -level_1, recoil * level_1), Random.Range(recoil * -level_1, recoil * level_1), Random.Range(recoil * -level_1, recoil * level_1));
            }
            else if (time <= 0.25f)
            {
                spread = new Vector3(Random.Range(recoil * -level_2, recoil * level_2), Random.Range(recoil * -level_2, recoil * level_2), Random.Range(recoil * -level_2, recoil * level_2));
            }
            else if (time <= 0.4f)
            {
                spread = new Vector3(Random.Range(recoil * -level_3, recoil * level_3), Random.Range(recoil * -level_3, recoil * level_3), Random.Range(recoil * -level_3, recoil * level_3));
            }
            else
            {
                spread = new Vector3(Random.Range(recoil * -level_4, recoil * level_4), Random.Range(recoil * -level_4, recoil * level_4), Random.Range(recoil * -level_4, recoil * level_4));
            }
        }
        else
        {
            // Semi-automatic weapons always use the smallest band, whatever the heat.
            spread = new Vector3(Random.Range(recoil * -level_1, recoil * level_1), Random.Range(recoil * - level_1, recoil * level_1), Random.Range(recoil * -level_1, recoil * level_1));
        }


        // The offset is added to the camera's unit forward vector, and the Ray built from it
        // normalizes the result.
        spread = Camera.main.transform.forward + spread;

        return spread;
    }

}

/*
 * Plays Level_002 as the player and checks movement, jumping, aiming, weapon pickup and firing,
 * damage over distance, reloads, the knife, the grenade, the HUD, health and death. The
 * constructor starts the level afresh for each test. Turn adds yaw at 120 degrees a second, so
 * PickUp(a) followed by Turn(b) faces yaw a + b. That is how tests aim at the Shotgunner at yaw
 * 270. Damage is read from the Shotgunner's health and ammo from the weapon's clip.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The player's jobs in Level_002. He starts at the origin facing +z; the weapons lie two
/// units away at yaw 60 (Pistol), 90 (Assault Rifle), 120 (Shotgun), 240 (Knife) and 300 (Grenade);
/// the Shotgunner stands at yaw 270, 16 units away, with his back to him.</summary>
public class PlayerTests : Play
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each one begins freshly in Level_002 at the
	/// origin.
	/// </summary>
	public PlayerTests() => Level();

	static WeaponBehaviour Weapon(string name) => Get<WeaponBehaviour>(name);
	static healthManager Shotgunner => Get<healthManager>("Shotgunner");

	[Fact]
	public void Moving_and_looking_around_with_head_bob_and_footsteps()
	{
		// One second forward carries him more than 5 units along +z with no drift in x, plays
		// footsteps, and moves the camera off its rest position by head bob.
		Do("axis Vertical 1", "wait 1");
		Assert.True(Player.position.z > 5 && Mathf.Abs(Player.position.x) < 0.01f);
		Assert.Contains(Engine.objects, o => o.name == "Sound(Clone)");
		Assert.True(Camera.main.transform.localPosition != new Vector3(0, 1.55f, 0));

		// At 2 degrees a frame for 60 frames, Mouse X turns him 120 degrees, while the camera's
		// pitch ends at 90, looking straight down.
		Do("axis Vertical 0", "axis Mouse X 1", "axis Mouse Y -1", "wait 1");
		Assert.Equal(120, Player.rotation.eulerAngles.y, 1);
		Assert.Equal(90, Camera.main.transform.localEulerAngles.x, 1);
	}

	[Fact]
	public void Backward_is_half_speed_and_diagonals_and_walking_are_slower()
	{
		// Turning 180 degrees faces -z, clear of the wall ahead.
		Turn(180);
		float forward = Moved("axis Vertical 1");
		// Moved measures along his facing, so backing up gives minus half the forward distance.
		Assert.Equal(-forward / 2, Moved("axis Vertical -1"), 2);
		// A diagonal covers 0.7 of the forward distance, and walking covers half.
		Assert.Equal(forward * 0.7f, Moved("axis Vertical 1", "axis Horizontal 1"), 2);
		Assert.Equal(forward / 2, Moved("hold Walk", "axis Vertical 1"), 2);
	}

	[Fact]
	public void A_jump_rises_steers_only_sideways_and_lands_with_one_sound()
	{
		// Half a second of Jump sends him up. In the air, Vertical input leaves z at 0 while
		// Horizontal input still moves him along x.
		Do("hold Jump", "wait 0.5", "release Jump", "axis Vertical 1", "axis Horizontal 1", "wait 1");
		Assert.True(Player.position.y > 5);
		Assert.Equal(0, Player.position.z, 3);
		Assert.True(Player.position.x > 0.5f);

		Do("axis Vertical 0", "axis Horizontal 0");
		Until(() => Get<CharacterController>("Player").isGrounded);
		Do("wait 0.1");
		// After landing, exactly one Sound(Clone) exists.
		Assert.Single(Engine.objects, o => o.name == "Sound(Clone)");
	}

	[Fact]
	public void Aiming_a_gun_eases_the_view_in_and_back_out()
	{
		// PickUp(60) takes the Pistol. Holding Fire2 eases the field of view from 60 to about 40
		// within a second, and releasing it eases the view back.
		PickUp(60);
		Do("hold Fire2", "wait 1");
		Assert.InRange(Camera.main.fieldOfView, 40, 41);
		Do("release Fire2", "wait 1");
		Assert.InRange(Camera.main.fieldOfView, 59, 60);
	}

	[Fact]
	public void Aiming_slows_and_stops_jumps_with_a_gun_but_not_with_a_knife()
	{
		PickUp(60);
		// Yaw 60 + 120 = 180 faces -z for the run.
		Turn(120);
		float normal = Moved("axis Vertical 1");
		// Aiming a gun cuts speed to 0.3, and Jump then leaves him on the ground.
		Assert.Equal(normal * 0.3f, Moved("hold Fire2", "axis Vertical 1"), 2);
		Do("hold Fire2", "hold Jump", "wait 0.2");
		Assert.Equal(0, Player.position.y, 3);

		Level();
		// After a fresh start, PickUp(-120) reaches yaw 240 and the Knife, which does not aim.
		PickUp(-120);
		Do("hold Fire2", "wait 1");
		Assert.Equal(60, Camera.main.fieldOfView);
		Assert.False(Get<playerMovement>("Player").isAiming);
	}

	[Fact]
	public void Looking_at_a_weapon_shows_it_and_Use_picks_it_up()
	{
		// At yaw 90 he looks at the Assault Rifle, whose name and 30 rounds show on the HUD until
		// he turns away.
		Turn(90);
		Assert.Contains("Assault Rifle | Ammo: 30", Do("wait 0.1"));
		Turn(-90);
		Assert.DoesNotContain("Assault Rifle", Do("wait 0.1"));

		PickUp(90);
		var rifle = Find("Assault Rifle");
		Assert.Same(rifle, Get<playerShoot>("Player").currentWeapon);
		// Once held, the weapon turns off the player's Crosshair and its own collider, and it sits
		// in front of the camera.
		Assert.False(Get<Crosshair>("Player").enabled);
		Turn(-90);
		var camera = Camera.main.transform;
		Assert.True(Vector3.Dot(rifle.transform.position - camera.position, camera.forward) > 0.3f);
		Assert.False(rifle.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void The_automatic_rifle_fires_while_held_a_round_a_shot()
	{
		PickUp(90);
		// Yaw 90 + 180 = 270 faces the Shotgunner 16 units away.
		Turn(180);
		Do("hold Fire1", "wait 0.5", "release Fire1");
		// Held for half a second, the rifle fires 5 rounds, each costing 10 at this range.
		Assert.Equal(25, Weapon("Assault Rifle").currentClipSize);
		Assert.Equal(50, Shotgunner.Health);
	}

	[Fact]
	public void A_pistol_fires_once_a_press_and_past_1800_square_units_loses_a_quarter_where_the_rifle_keeps_it_to_2000_and_six_tenths_from_2500()
	{
		PickUp(60);
		Turn(210);
		// From x 27.5, the Shotgunner at x -16 is 43.5 away, 1892.25 squared. That is past 1800,
		// so the Pistol's one shot for the press costs 15, three quarters of 20.
		Player.position = new Vector3(27.5f, 0, 0);
		Do("hold Fire1", "wait 0.3", "release Fire1");
		Assert.Equal(11, Weapon("Pistol").currentClipSize);
		Assert.Equal(85, Shotgunner.Health);

		Level();
		PickUp(90);
		Turn(180);
		Player.position = new Vector3(27.5f, 0, 0);
		Do("hold Fire1", "wait 0.05", "release Fire1");
		// Below 2000 squared, the rifle round keeps its full 10.
		Assert.Equal(90, Shotgunner.Health);
		// At x 36 the distance is 52, 2704 squared, which is past 2500, so the round costs six
		// tenths of 10, that is 6.
		Player.position = new Vector3(36, 0, 0);
		Do("wait 0.1", "hold Fire1", "wait 0.05", "release Fire1");
		Assert.Equal(84, Shotgunner.Health);
	}

	[Fact]
	public void A_shot_at_the_wall_leaves_a_bullet_hole_on_it()
	{
		PickUp(90);
		// Yaw 0 faces the wall at z 6 straight ahead.
		Turn(-90);
		Do("hold Fire1", "wait 0.05", "release Fire1", "wait 1.5");
		var hole = Assert.Single(Engine.objects, o => o.name == "Effect(Clone)");
		// The hole sits on the wall's near face at z 5.5 and has no parent.
		Assert.Equal(5.5f, hole.transform.position.z, 2);
		Assert.Null(hole.transform.parent);
	}

	[Fact]
	public void An_empty_rifle_stays_semi_automatic_until_it_fires_again()
	{
		PickUp(90);
		Turn(-90);
		var rifle = Weapon("Assault Rifle");
		// At 10 rounds a second the 30 rounds run out in 3 s, and once empty the rifle is left
		// semi-automatic.
		Do("hold Fire1", "wait 3.5");
		Assert.Equal(0, rifle.currentClipSize);
		Assert.False(rifle.isAutomatic);

		// A 2 s reload refills it, and the first shot after that restores automatic fire.
		Do("release Fire1", "hold Reload", "wait 2.1", "release Reload", "hold Fire1", "wait 0.05");
		Assert.Equal(29, rifle.currentClipSize);
		Assert.True(rifle.isAutomatic);
	}

	[Fact]
	public void A_shotgun_shot_fires_its_pellets_each_for_pellet_damage_spread_sideways()
	{
		PickUp(120);
		Turn(150);
		Do("hold Fire1", "wait 0.1", "release Fire1");
		Assert.Equal(5, Weapon("Shotgun").currentClipSize);
		Assert.Equal(100 - 8 * 8, Shotgunner.Health);
		// Facing along x, the holes on the Shotgunner lie apart in z.
		var holes = Engine.objects.Where(o => o.name == "Effect(Clone)" && o.transform.parent == Find("Shotgunner").transform).Select(o => o.transform.position.z).ToList();
		Assert.True(holes.Max() - holes.Min() > 0.05f);
	}

	[Fact]
	public void Reload_refills_a_gun_after_its_reload_speed()
	{
		PickUp(90);
		Turn(-90);
		// With 5 rounds spent, the refill lands between 1.9 and 2.1 s into the reload.
		Do("hold Fire1", "wait 0.5", "release Fire1", "hold Reload", "wait 1.9");
		Assert.Equal(25, Weapon("Assault Rifle").currentClipSize);
		Do("wait 0.2");
		Assert.Equal(30, Weapon("Assault Rifle").currentClipSize);
	}

	[Fact]
	public void The_shotgun_reloads_a_shell_a_second_until_full_and_Fire2_stops_it()
	{
		PickUp(120);
		var shotgun = Weapon("Shotgun");
		// Three shots leave 3 of the 6 shells.
		for (int shot = 0; shot < 3; shot++)
			Do("hold Fire1", "wait 0.1", "release Fire1", "wait 0.7");
		Do("hold Reload", "wait 0.1", "release Reload");
		// The first shell goes in at once, and another after each further second.
		Assert.Equal(4, shotgun.currentClipSize);
		Do("wait 1");
		Assert.Equal(5, shotgun.currentClipSize);

		// Fire2 interrupts the reload, so no shell is added in the next 2 s.
		Do("hold Fire2", "wait 0.1", "release Fire2", "wait 2");
		Assert.Equal(5, shotgun.currentClipSize);

		Do("hold Reload", "wait 0.1", "release Reload", "wait 1.5");
		// A new reload adds the last shell, reaching 6, and then ends.
		Assert.Equal(6, shotgun.currentClipSize);
		Assert.False(Get<playerShoot>("Player").reloading);
	}

	[Fact]
	public void The_knife_stabs_an_enemy_in_reach_once_a_cooldown()
	{
		// Yaw -120 + 30 = 270 faces the Shotgunner. The walk stops a little over 3 units short of
		// his x of -16.
		PickUp(-120);
		Turn(30);
		Do("hold Walk", "axis Vertical 1");
		Until(() => Player.position.x < -12.9f);
		Do("axis Vertical 0", "wait 1", "hold Fire1", "wait 0.3");
		// Each stab costs 50, and the second lands only after the cooldown, between 0.3 and 0.6 s
		// of holding.
		Assert.Equal(50, Shotgunner.Health);
		Do("wait 0.3");
		Assert.Equal(0, Shotgunner.Health);
	}

	[Fact]
	public void A_grenade_is_thrown_on_release_and_explodes_when_its_fuse_ends_in_the_air_or_in_the_hand()
	{
		// Yaw -60 - 30 = 270 aims the Grenade at the Shotgunner.
		PickUp(-60);
		Turn(-30);
		var grenade = Find("Grenade");
		Do("hold Fire1", "wait 1.8", "release Fire1", "wait 0.05");
		Assert.Null(Get<playerShoot>("Player").currentWeapon);
		// After 1.8 s of holding, release throws it at about 25 units a second along -x and
		// empties the hand.
		Assert.InRange(grenade.GetComponent<Rigidbody>().velocity.x, -25.3f, -24.9f);

		Do("wait 1.5");
		// Its 3 s fuse ends 3.35 s after Fire1 was pressed. The grenade object is destroyed, the
		// Shotgunner loses 80 and the distant player nothing.
		Assert.True(grenade == null);
		Assert.Equal(20, Shotgunner.Health);
		Assert.Equal(100, Get<healthManager>("Player").Health);

		// Held past its fuse it goes off in the hand, which is then free for the next weapon.
		Level();
		PickUp(-60);
		// Held 3.1 s, past the fuse, it explodes in the hand. A second PickUp(-60), from yaw 300,
		// then reaches the Knife at 240.
		Do("hold Fire1", "wait 3.1", "release Fire1");
		PickUp(-60);
		Assert.Same(Find("Knife"), Get<playerShoot>("Player").currentWeapon);
	}

	[Fact]
	public void The_HUD_shows_weapon_ammo_health_or_the_fuse_and_the_crosshair_at_the_centre()
	{
		var screen = Do("wait 0.1");
		// With nothing held, the HUD reports none and 0 ammo.
		Assert.Contains("Weapon: none | Ammo: 0 | Health: 100", screen);
		Assert.Contains("crosshair at (638, 358)", screen);

		PickUp(-60);
		// A held grenade shows its fuse instead of ammo, counting down from 3 while Fire1 is held.
		Assert.Contains("Weapon: Grenade | FuseTimer: 3 | Health: 100", Do("wait 0.1"));
		Assert.Contains("FuseTimer: 2 |", Do("hold Fire1", "wait 1"));
	}

	[Fact]
	public void Hits_move_the_health_bar_and_at_zero_the_player_dies_and_the_level_reloads()
	{
		var bar = Find("HealthBar").transform;
		float barX = bar.position.x;
		var health = Get<healthManager>("Player");
		// Strafing into the Rifleman's view draws its fire.
		Do("axis Horizontal 1", "wait 1", "axis Horizontal 0");
		Until(() => health.Health < 100);
		// One more frame lets the bar follow the hit; it shifts 3 units left per health point
		// lost.
		Engine.Frame();
		Assert.Equal(barX - 3 * (100 - health.Health), bar.position.x, 3);

		// This allows 15 s for the fire to kill him.
		Until(() => health.isPlayerDead, 15);
		var at = Player.position;
		// Once he is dead, input no longer moves him, the cursor is freed, and the death screen
		// shows how long he lived.
		var screen = Do("axis Vertical 1", "wait 0.5", "axis Vertical 0");
		Assert.True(Player.position == at);
		Assert.True(Cursor.visible);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Assert.Matches(@"YOU DIED\.\s+\| YOU LIVED: \d+ Seconds", screen);
		float dead = health.Health;
		// Damage taken after death is ignored.
		health.takeDamage(10);
		Assert.Equal(dead, health.Health);

		// 1.6 s later the level has reloaded with a player at full health.
		Do("wait 1.6");
		Assert.Equal(100, Get<healthManager>("Player").Health);
	}

	[Fact]
	public void Heal_adds_ten_with_no_upper_limit()
	{
		var health = Get<healthManager>("Player");
		// Heal is not capped at 100.
		health.heal();
		Assert.Equal(110, health.Health);
	}

	[Fact]
	public void Walking_into_the_death_area_goes_back_to_the_main_menu()
	{
		// Strafing along +x without stopping reaches the death area, which loads the menu within 5
		// s.
		Do("axis Horizontal 1");
		Until(() => Engine.loadedLevelName == "MainMenu", 5);
		Assert.Contains("MAIN MENU", Do("wait 0.1"));
	}
}

/*
 * Drives the menu and Level_002 through typed commands, and checks the enemies' sight, hearing,
 * chasing, shooting, reloading and death, and the level's completion. Except the two menu tests,
 * each test calls Level to start afresh inside the level. Time then advances either through Do
 * waits or through Until, which runs single frames until a condition holds. The static properties
 * look their object up by name on every use, so after a scene reload they find the current
 * objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu, the level flow and the enemies. In Level_002 the Rifleman stands at (0, 0, 18)
/// facing the player behind a wall that spans x -3 to 3 at z 6; the Shotgunner at (-16, 0, 0) faces
/// away from him.</summary>
public class LevelTests : Play
{
	/// <summary>
	/// Each read searches Engine.objects by name, so after a reload it returns the new object and
	/// not a stale one.
	/// </summary>
	static enemyMovement Rifleman => Get<enemyMovement>("Rifleman");
	static enemyMovement Shotgunner => Get<enemyMovement>("Shotgunner");
	static healthManager PlayerHealth => Get<healthManager>("Player");

	[Fact]
	public void The_menu_switches_panels_plays_the_level_and_quits()
	{
		// Do returns the screen text, whose second line names the panel shown and its buttons, so
		// each click is checked against the panel it opens.
		Assert.Equal("OPTIONS: Info, Back", Do("click Options", "wait 0.1").Split('\n')[1]);
		Assert.Equal("INFO: Back", Do("click Info", "wait 0.1").Split('\n')[1]);
		Assert.Equal("OPTIONS: Info, Back", Do("click Back", "wait 0.1").Split('\n')[1]);
		Assert.Equal("MAIN MENU: Play, Options, Quit", Do("click Back", "wait 0.1").Split('\n')[1]);
		// The first line names the loaded scene, so Play must have loaded Level_002.
		Assert.StartsWith("-- Level_002", Do("click Play", "wait 0.1"));
		// Escape during play returns to the menu, where Quit sets the engine's quit flag.
		Do("hold Escape", "wait 0.1", "release Escape", "click Quit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void The_banner_hides_after_two_seconds_and_Escape_returns_to_the_menu_with_the_cursor_freed()
	{
		Do("click Play");
		// The banner is still up at 1.9 s and gone by 2.1 s, which brackets the two-second hide.
		Assert.Contains("LEVEL 002", Do("wait 1.9"));
		Assert.DoesNotContain("LEVEL 002", Do("wait 0.2"));
		Assert.False(Cursor.visible);

		Assert.StartsWith("-- MainMenu", Do("hold Escape", "wait 0.1", "release Escape"));
		Assert.True(Cursor.visible);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
	}

	[Fact]
	public void An_enemy_sees_the_player_step_out_from_the_wall_turns_and_fires_half_a_second_later()
	{
		// The player starts at the origin, hidden by the wall from the Rifleman at z 18, so a
		// second of standing still must not reveal him.
		Level();
		Do("wait 1");
		Assert.False(Rifleman.canSeePlayer);

		// Strafing along +x carries him past the wall's end at x 3 into the Rifleman's line of
		// sight.
		Do("axis Horizontal 1");
		Until(() => Rifleman.canSeePlayer);
		float seen = Time.time;
		Do("axis Horizontal 0");
		Until(() => PlayerHealth.Health < 100);
		// The first hit lands 0.5 to 0.6 s after he was first seen, and it costs 5 health.
		Assert.InRange(Time.time - seen, 0.5f, 0.6f);
		Assert.Equal(95, PlayerHealth.Health);
		Assert.True(Facing(Rifleman.transform, Player) > 0.99f);
	}

	[Fact]
	public void An_enemy_loses_sight_of_a_player_outside_its_field_of_view_and_runs_to_where_it_saw_him()
	{
		Level();
		Do("axis Horizontal 1");
		Until(() => Rifleman.canSeePlayer);
		var seen = Player.position;
		Do("axis Horizontal 0");
		// At z 40 he is behind the Rifleman, who faces -z toward the origin, so he falls outside
		// its field of view.
		Player.position = new Vector3(0, 0, 40);
		Do("wait 0.1");
		Assert.False(Rifleman.canSeePlayer);
		float away = Vector3.Distance(Rifleman.transform.position, seen);
		Do("wait 1");
		// Within a second it has closed more than 4 units on the last seen position, so it runs
		// there.
		Assert.True(Vector3.Distance(Rifleman.transform.position, seen) < away - 4);
	}

	[Fact]
	public void An_enemy_assault_rifle_keeps_six_tenths_of_its_damage_from_2500_to_3500_square_units()
	{
		Level();
		Find("Rifle").name = "Assault Rifle";
		// His squared distance to the Rifleman at (0, 0, 18) is 17² + 49² = 2690, inside the 2500
		// to 3500 band. The hit costs 3, six tenths of the 5 it costs nearer in.
		Player.position = new Vector3(-17, 0, -31);
		Until(() => PlayerHealth.Health < 100);
		Assert.Equal(97, PlayerHealth.Health);
	}

	[Fact]
	public void An_enemy_hit_from_behind_sees_the_player_at_once()
	{
		Level();
		// PickUp(60) takes the Pistol, and Turn(210) brings him to yaw 270, facing the
		// Shotgunner's back.
		PickUp(60);
		Turn(210);
		Do("hold Fire1", "wait 0.02", "release Fire1");
		// One shot into his back makes him see the player at once, before any turn.
		Assert.True(Shotgunner.canSeePlayer);
		Do("wait 0.3");
		Assert.True(Facing(Shotgunner.transform, Player) > 0.99f);
	}

	[Fact]
	public void Running_within_15_is_heard_and_turned_to_and_within_10_chased()
	{
		Level();
		var start = Shotgunner.transform.position;
		// Running along -x toward the Shotgunner at x -16, he must first be heard between 14.5 and
		// 15 units away.
		Do("axis Horizontal -1");
		Until(() => Shotgunner.canhearPlayer);
		Assert.InRange(Vector3.Distance(Player.position, start), 14.5f, 15);
		Do("wait 0.2");
		Assert.True(Facing(Shotgunner.transform, Player) > 0.9f);

		// Inside 10 units the Shotgunner chases: half a second later he has moved more than a unit
		// toward +x.
		Until(() => Vector3.Distance(Player.position, start) < 10);
		Do("axis Horizontal 0", "wait 0.5");
		Assert.True(Shotgunner.transform.position.x > start.x + 1);
	}

	[Fact]
	public void Walking_or_standing_still_makes_no_noise()
	{
		Level();
		// Walking along -x to x < -7 brings him within 9 units, closer than both the hearing and
		// the chasing range, yet he makes no noise.
		Do("hold Walk", "axis Horizontal -1");
		Until(() => Player.position.x < -7);
		Do("axis Horizontal 0", "wait 2.5", "release Walk", "wait 1");
		Assert.False(Shotgunner.canhearPlayer);
		// The exact x of -16 shows the Shotgunner never moved.
		Assert.Equal(-16, Shotgunner.transform.position.x);
	}

	[Fact]
	public void An_enemy_runs_to_where_it_last_saw_the_player_then_walks_back_and_turns_to_its_start()
	{
		Level();
		var rifleman = Rifleman.transform;
		var start = rifleman.position;
		var agent = rifleman.GetComponent<NavMeshAgent>();
		// The controller does not stop at colliders, so walking along +z carries him into the wall
		// until the Rifleman sees him. Backing off along -z hides him again, and that z is kept as
		// where sight was lost.
		Do("hold Walk", "axis Vertical 1");
		Until(() => Rifleman.canSeePlayer);
		Do("axis Vertical -1");
		Until(() => !Rifleman.canSeePlayer);
		float lastSeen = Player.position.z;
		Do("axis Vertical 0");

		Until(() => rifleman.position.z < 15);
		// While running, a Sound(Clone) object appears within 2 units of the Rifleman.
		Assert.Contains(Engine.objects, o => o.name == "Sound(Clone)" && Vector3.Distance(o.transform.position, rifleman.position) < 2);
		Until(() => !agent.hasPath);
		// He stops no more than 1.5 units beyond where sight was lost.
		Assert.InRange(rifleman.position.z, lastSeen, lastSeen + 1.5f);
		float arrived = Time.time;
		Until(() => agent.destination == start);
		// He waits 2 to 2.1 s there before setting his destination back to the start.
		Assert.InRange(Time.time - arrived, 2, 2.1f);

		Until(() => !agent.hasPath);
		Assert.True(Vector3.Distance(rifleman.position, start) <= 1.01f);
		Do("wait 2");
		// Two seconds after arriving he faces -z again, his starting direction.
		Assert.True(Vector3.Dot(rifleman.forward, -Vector3.forward) > 0.99f);
	}

	[Fact]
	public void An_enemy_empties_its_magazine_and_reloads_after_its_reload_speed()
	{
		Level();
		var rifle = Get<WeaponBehaviour>("Rifle");
		var shooting = Get<enemyShooting>("Rifleman");
		// A second of strafing brings him into view, and the Rifleman then fires until its
		// magazine is out.
		Do("axis Horizontal 1", "wait 1", "axis Horizontal 0");
		Until(() => shooting.reloading);
		Assert.Equal(0, rifle.currentClipSize);
		// Losing 50 at 5 a shot means ten rounds reached him before the reload.
		Assert.Equal(50, PlayerHealth.Health);
		float start = Time.time;
		Until(() => !shooting.reloading);
		Assert.InRange(Time.time - start, 1.5f, 1.55f);
		// Refilled, and the next shot goes out in the same frame.
		Assert.Equal(9, rifle.currentClipSize);
	}

	[Fact]
	public void A_shotgunner_fires_pellets_each_for_pellet_damage_spread_sideways_and_reloads_two_seconds_longer()
	{
		Level();
		PickUp(60);
		Turn(210);
		Do("hold Fire1", "wait 0.02", "release Fire1");
		Until(() => PlayerHealth.Health < 100);
		Assert.Equal(100 - 6 * 3, PlayerHealth.Health);
		// He faces along x: the puffs where the pellets hit the player's side lie apart in z.
		var hits = Engine.objects.Where(o => o.name == "Effect(Clone)" && Mathf.Abs(o.transform.position.x + 0.5f) < 0.01f).Select(o => o.transform.position.z).ToList();
		// The controller is one unit wide, so its -x face at x -0.5 is where the Shotgunner's
		// pellets land; all six must be found there.
		Assert.Equal(6, hits.Count);
		Assert.True(hits.Max() - hits.Min() > 0.05f);

		var shooting = Get<enemyShooting>("Shotgunner");
		Until(() => shooting.reloading);
		float start = Time.time;
		Until(() => !shooting.reloading);
		// The Shotgunner's reload lasts 3 to 3.05 s.
		Assert.InRange(Time.time - start, 3, 3.05f);
	}

	[Fact]
	public void A_dead_enemy_falls_free_drops_its_weapon_for_the_player_and_leaves_the_count()
	{
		Level();
		var enemy = Find("Shotgunner");
		// A single 100-point hit kills him at once.
		enemy.GetComponent<healthManager>().takeDamage(100);
		Do("wait 0.5");
		Assert.False(enemy.GetComponent<Rigidbody>().isKinematic);
		Assert.False(enemy.GetComponent<NavMeshAgent>().enabled);
		Assert.False(enemy.GetComponent<enemyMovement>().enabled);
		// One of the level's two enemies is left.
		Assert.Equal(1, Get<GeneralScript>("GameMaster").enemyCount);

		var weapon = Find("Pump Shotgun");
		Assert.Null(weapon.transform.parent);
		Player.position = enemy.transform.position;
		// Standing where the body fell, he looks down for 0.75 s so that the dropped weapon is in
		// view when Use picks it up.
		Do("axis Mouse Y -1", "wait 0.75", "axis Mouse Y 0", "hold Use", "wait 0.1");
		Assert.Same(weapon, Get<playerShoot>("Player").currentWeapon);
	}

	[Fact]
	public void With_no_enemy_left_the_level_is_completed_and_the_menu_loads_five_seconds_later()
	{
		Level();
		Get<healthManager>("Rifleman").takeDamage(100);
		Get<healthManager>("Shotgunner").takeDamage(100);
		var screen = Do("wait 0.1");
		// Both deaths within a tenth of a second end the level with a recorded time of 0 and hide
		// the HUD.
		Assert.Contains("LEVEL COMPLETED  | Your time was: 0 Seconds", screen);
		Assert.DoesNotContain("Weapon:", screen);
		// At 4.9 s the level is still shown, and by 5.2 s the menu has loaded.
		Assert.StartsWith("-- Level_002", Do("wait 4.8"));
		Assert.StartsWith("-- MainMenu", Do("wait 0.3"));
	}

	[Fact]
	public void The_blob_shadow_follows_its_enemy_facing_down()
	{
		Level();
		var enemy = Shotgunner.transform;
		// The shadow is found as a child of the Shotgunner, so it belongs to this enemy.
		var shadow = Engine.objects.First(o => o.name == "BlobShadow" && o.transform.parent == enemy).transform;
		enemy.position = new Vector3(-10, 0, 3);
		Do("wait 0.05");
		// After one 0.05 s wait the shadow has moved with him and points straight down.
		Assert.True(shadow.position == enemy.position);
		Assert.True(shadow.forward == -Vector3.up);
	}
}

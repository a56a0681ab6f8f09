// The engine player's part for the game's scripts, on the engine stand-in: builds in code the two
// scenes that the scripts load by name, MainMenu and Level_002, and plays them from typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Do and Show are the whole interface: Do changes input, clicks menu buttons or runs frames, and
/// Show reports the screen and empties the log each time.
/// </summary>
public class Host
{
	// Blank placeholders for every sound, effect and tracer slot; the sound's clip has a length
	// because the scripts destroy each copy after it.
	static GameObject sound, effect, tracer;

	/// <summary>
	/// Registration order is the build order, so MainMenu is index 0 and Level_002 is index 1 for
	/// Engine.Load and index-based level loads; a static constructor registers each scene once per
	/// program.
	/// </summary>
	static Host()
	{
		Engine.AddScene("MainMenu", MainMenu);
		Engine.AddScene("Level_002", Level);
	}

	/// <summary>Starts afresh in MainMenu with nothing held.</summary>
	public Host()
	{
		// Engine and Input state is static and outlives any Host, so it is reset here; without
		// clearing quit, a host made after a quit would stop its loop at once.
		Engine.quit = false;
		Engine.log.Clear();
		Input.held.Clear();
		Input.axes.Clear();
		Engine.Load(0);
	}

	/// <summary>Carries out one typed command and returns what it shows.</summary>
	public string Do(string line)
	{
		// Runs of spaces collapse, and name is every word after the first joined by one space, so
		// "hold   Fire1" gives Fire1 and a blank line has no first word.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string name = string.Join(" ", words.Skip(1));
		float value = 0;
		switch (words.FirstOrDefault())
		{
			case null:
				return "";
			case "click":
				// What the menu's button of that name does.
				var menu = Engine.objects.Select(o => o.GetComponent<mainMenuGUIController>()).FirstOrDefault(m => m != null);
				// Only public instance methods declared on mainMenuGUIController itself count as
				// buttons, matched case-sensitively; they are called with no arguments.
				var button = typeof(mainMenuGUIController).GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (menu == null || button == null)
					return $"no button {name} here\n";
				button.Invoke(menu, null);
				return "";
			case "hold":
				// Held names reach the scripts only when the next frame starts, so a press shows
				// up after a wait.
				Input.held.Add(name);
				return "";
			case "release":
				Input.held.Remove(name);
				return "";
			// The last word is the value and the words between form the name, so "axis Mouse X
			// -1.5" sets "Mouse X" to -1.5; without both, the help text is returned.
			case "axis" when words.Length > 2 && Number(words[^1], out value):
				Input.axes[string.Join(" ", words[1..^1])] = value;
				return "";
			case "wait" when Number(name, out value):
				// At 60 frames a second, "wait 0.5" runs 30 frames and "wait 0.005" rounds to none
				// but still shows the screen; a quit stops the loop early.
				for (int frames = (int)Math.Round(value / Time.deltaTime); frames > 0 && !Engine.quit; frames--)
					Engine.Frame();
				return Show();
			case "scene":
				var s = new StringBuilder();
				foreach (var o in Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<Collider>() != null))
				{
					var health = o.GetComponent<healthManager>();
					s.Append($"{o.name} [{o.tag}] at {o.transform.position}{(health != null ? $", health {health.getCurrentHealth():0.#}" : "")}\n");
				}
				return s.ToString();
			case "quit":
				Engine.quit = true;
				return "";
		}
		// Reached by an unknown command and by axis or wait with a missing or unreadable number.
		return "commands: click NAME, hold NAME, release NAME, axis NAME VALUE, wait SECONDS, scene, quit\n";
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same on any machine; Float style accepts a sign,
	/// a decimal point and an exponent.
	/// </summary>
	static bool Number(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

	/// <summary>The screen: the level, every active Text, the labels drawn and what the log got.</summary>
	public string Show()
	{
		var s = new StringBuilder($"-- {Engine.loadedLevelName}, {Time.time:0.0} s\n");
		// Each active Text becomes one line, its own line breaks turned into " | "; a Text with no
		// string gives an empty line.
		foreach (var text in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null))
			s.Append(text.text?.Replace("\n", " | ")).Append('\n');
		foreach (var (position, image) in Engine.labels)
			s.Append($"{image.name} at ({position.x}, {position.y})\n");
		foreach (var message in Engine.log)
			s.Append($"log: {message}\n");
		Engine.log.Clear();
		return s.ToString();
	}

	static void MainMenu()
	{
		var menu = new GameObject("Menu").AddComponent<mainMenuGUIController>();
		// Only the main panel starts active; the options and info panels start hidden.
		menu.mainMenuParent = Panel("MainMenuPanel", "MAIN MENU: Play, Options, Quit", true);
		menu.optionsMenuParent = Panel("OptionsPanel", "OPTIONS: Info, Back", false);
		menu.infoParent = Panel("InfoPanel", "INFO: Back", false);
	}

	static void Level()
	{
		// These shared objects belong to this scene, since loading a scene destroys every object
		// of the previous one, so each level load builds them anew.
		sound = new GameObject("Sound");
		sound.AddComponent<AudioSource>().clip = new AudioClip { name = "blank", length = 0.5f };
		effect = new GameObject("Effect");
		tracer = new GameObject("Tracer");
		tracer.AddComponent<LineRenderer>();

		// The floor's top lies at y 0; the wall spans x -3 to 3, y 0 to 3 and z 5.5 to 6.5,
		// between the player and the rifleman at z 18.
		Solid("Floor", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100)).tag = "Level";
		Solid("Wall", new Vector3(0, 1.5f, 6), new Vector3(6, 3, 1)).tag = "Level";

		var gs = new GameObject("GameMaster") { tag = "GameMaster" }.AddComponent<GeneralScript>();
		gs.levelgui = Panel("LevelBanner", "LEVEL 002", true);
		gs.playerGUI = new GameObject("PlayerGUI");
		var hud = Child("HUD", gs.playerGUI, Vector3.zero);
		hud.AddComponent<Text>();
		var healthBar = Child("HealthBar", gs.playerGUI, new Vector3(150, 20, 0));
		healthBar.AddComponent<Image>();
		gs.diedGUI = Panel("DiedGUI", null, false);
		gs.levelCompletedGUI = Panel("LevelCompletedGUI", null, false);

		// The player stands at the origin facing +z; his weapons lie around him within reach.
		var player = new GameObject("Player") { tag = "Player", layer = 9 };
		player.AddComponent<CharacterController>();
		var movement = player.AddComponent<playerMovement>();
		movement.stepSound = movement.stepAfterJumpSound = sound;
		var shoot = player.AddComponent<playerShoot>();
		var health = player.AddComponent<healthManager>();
		health.gethit = sound;
		health.healthBar = healthBar;
		player.AddComponent<Crosshair>().crosshair = new Texture2D { name = "crosshair" };
		var camera = Child("Camera", player, new Vector3(0, 1.75f, 0));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		hud.AddComponent<GUITextController>().ps = shoot;
		var weaponInfo = new GameObject("WeaponInfo");
		weaponInfo.AddComponent<worldSpaceGUIController>().weapontext = weaponInfo.AddComponent<Text>();
		weaponInfo.SetActive(false);
		shoot.wsGUIcGO = weaponInfo;

		// After the tag come yaw, clip size, cooldown, reload speed, damage and range; at yaw 90
		// the rifle lies at (2, 1.7, 0), to the player's right.
		var rifle = Weapon("Assault Rifle", "Gun", 90, 30, 0.09f, 2, 10, 100);
		rifle.isAutomatic = true;
		Weapon("Pistol", "Gun", 60, 12, 0.21f, 1.5f, 20, 100);
		var shotgun = Weapon("Shotgun", "Shotgun", 120, 6, 0.69f, 2, 0, 50);
		shotgun.pelletsPerBullet = 8;
		shotgun.pelletSpreadAmount = 0.01f;
		shotgun.pelletDamage = 8;
		shotgun.reload_one_bullet_sound = sound;
		Weapon("Knife", "Knife", 240, 0, 0.42f, 0, 50, 2);
		// For the grenade, range 6 is the blast radius and timetolive gives a 3-second fuse once
		// thrown.
		Weapon("Grenade", "Grenade", 300, 1, 0, 0, 80, 6).timetolive = 3;

		// The rifleman stands behind the wall facing the player, the shotgunner to his left facing away.
		var enemyRifle = Weapon("Rifle", "Gun", 0, 10, 0.29f, 1.5f, 5, 100);
		enemyRifle.isAutomatic = true;
		// Yaw 180 turns the rifleman toward -z; his rifle, first made at yaw 0, is moved onto him
		// by Enemy.
		Enemy("Rifleman", new Vector3(0, 0, 18), 180, enemyRifle);
		var enemyShotgun = Weapon("Pump Shotgun", "Shotgun", 0, 4, 0.99f, 1, 0, 50);
		enemyShotgun.pelletsPerBullet = 6;
		enemyShotgun.pelletSpreadAmount = 0.02f;
		enemyShotgun.pelletDamage = 3;
		Enemy("Shotgunner", new Vector3(-16, 0, 0), 270, enemyShotgun);

		// The box covers x 8.5 to 11.5 and z -1.5 to 1.5 on the ground, on the +x side of the
		// origin.
		Solid("DeathArea", new Vector3(10, 0.5f, 0), new Vector3(3, 1, 3)).AddComponent<DeathAreaScript>();
	}

	static GameObject Panel(string name, string text, bool active)
	{
		var panel = new GameObject(name);
		if (text != null)
			panel.AddComponent<Text>().text = text;
		else
			Child(name + "Text", panel, Vector3.zero).AddComponent<Text>();
		// Only the panel's own flag is set; a child Text is hidden along with it through
		// activeInHierarchy.
		panel.SetActive(active);
		return panel;
	}

	static GameObject Child(string name, GameObject parent, Vector3 localPosition)
	{
		var child = new GameObject(name);
		// The parent setter keeps the world pose, so the local pose is written afterward to make
		// localPosition an unrotated offset from the parent.
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		child.transform.localRotation = Quaternion.identity;
		return child;
	}

	static GameObject Solid(string name, Vector3 position, Vector3 size)
	{
		var solid = new GameObject(name);
		solid.transform.position = position;
		solid.AddComponent<BoxCollider>().size = size;
		return solid;
	}

	/// <summary>A pickup on layer 8, two units from the origin at that yaw and at eye height.</summary>
	static WeaponBehaviour Weapon(string name, string tag, float yaw, int clip, float cooldown, float reloadSpeed, float damage, float range)
	{
		// The spot is (0, 0, 2) turned by the yaw about +y and lifted 1.7; yaw 60 gives about
		// (1.7, 1.7, 1.0).
		var weapon = Solid(name, Quaternion.Euler(0, yaw, 0) * new Vector3(0, 0, 2) + new Vector3(0, 1.7f, 0), new Vector3(0.4f, 0.5f, 0.4f));
		weapon.tag = tag;
		weapon.layer = 8;
		weapon.AddComponent<Rigidbody>().isKinematic = true;
		var wb = weapon.AddComponent<WeaponBehaviour>();
		wb.clipSize = wb.currentClipSize = clip;
		wb.cooldown = cooldown;
		wb.reloadSpeed = reloadSpeed;
		wb.damage = damage;
		wb.gunRange = range;
		wb.recoilAmount = 0.02f;
		wb.WeaponPoint = Child("WeaponPoint", weapon, new Vector3(0, 0, 0.3f));
		wb.MuzzleFlash = wb.BulletHole = wb.SmokePuff = effect;
		wb.GunShot = tracer;
		wb.shot = wb.wallHit = wb.Empty_magazine = wb.full_pump_sound = wb.weapon_reload_sound = wb.open_pump_sound = wb.close_pump_sound = sound;
		return wb;
	}

	static void Enemy(string name, Vector3 position, float yaw, WeaponBehaviour weapon)
	{
		var enemy = Solid(name, position, new Vector3(1, 2, 1));
		// Centring the 1 by 2 by 1 box at y 1 puts its bottom at the enemy's feet and its top at
		// 2.
		enemy.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		enemy.tag = "Enemy";
		enemy.layer = 10;
		enemy.transform.rotation = Quaternion.Euler(0, yaw, 0);
		enemy.AddComponent<Rigidbody>().isKinematic = true;
		enemy.AddComponent<NavMeshAgent>().stoppingDistance = 1;
		enemy.AddComponent<enemyMovement>().stepSound = sound;
		enemy.AddComponent<enemyShooting>().currentWeapon = weapon.gameObject;
		enemy.AddComponent<healthManager>();
		// Carried, the weapon is a free body that the enemy holds up; dropped, it falls.
		weapon.GetComponent<Rigidbody>().isKinematic = false;
		// The position is set before parenting, and the parent setter keeps the world pose, so the
		// weapon ends 0.5 above the enemy's feet: (0, 0.5, 18) for the rifleman.
		weapon.transform.position = position + new Vector3(0, 0.5f, 0);
		weapon.transform.parent = enemy.transform;
		Child("BlobShadow", enemy, new Vector3(0, 0.05f, 0)).AddComponent<blopShadowController>();
	}
}

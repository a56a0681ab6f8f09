// Stand-in for the Unity engine, not the engine itself: the player loop, the scenes in build order,
// time, input, the cursor and screen, immediate-mode labels and the log, driven by a host program.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// The engine player's part, for the host: scenes are registered by name in build order and
	/// built in code, one is loaded, and frames are run one at a time.
	/// </summary>
	public static class Engine
	{
		/// <summary>The loaded scene's objects, in the order they were made.</summary>
		public static readonly List<GameObject> objects = new List<GameObject>();
		/// <summary>What GUI.Label drew in the last frame.</summary>
		public static readonly List<(Rect position, Texture2D image)> labels = new List<(Rect, Texture2D)>();
		/// <summary>What Debug.Log wrote; the host empties it as it shows it.</summary>
		public static readonly List<string> log = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool quit;

		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly List<(float time, Object obj)> doomed = new List<(float, Object)>();
		static int? pendingLevel;

		public static int loadedLevel { get; private set; }
		public static string loadedLevelName => scenes[loadedLevel].name;

		public static void AddScene(string name, Action build) => scenes.Add((name, build));

		/// <summary>Replaces the scene with a new build of the one at that index, and wakes its objects.</summary>
		public static void Load(int index)
		{
			foreach (var o in objects.ToList())
				o.Kill();
			objects.Clear();
			doomed.Clear();
			pendingLevel = null;
			loadedLevel = index;
			scenes[index].build();
			WakeAll();
		}

		internal static void LoadAfterFrame(int index) => pendingLevel = index;
		internal static void LoadAfterFrame(string name) => pendingLevel = scenes.FindIndex(s => s.name == name);
		internal static void Later(float time, Object obj) => doomed.Add((time, obj));

		/// <summary>The active objects, as they stand when the enumeration starts.</summary>
		internal static IEnumerable<GameObject> Active() => objects.ToList().Where(o => !o.destroyed && o.activeInHierarchy);

		static IEnumerable<MonoBehaviour> Scripts() => Active().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList());

		static bool Runs(MonoBehaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

		static void WakeAll()
		{
			foreach (var b in Scripts().Where(b => !b.awoken))
			{
				b.awoken = true;
				b.Send("Awake");
			}
		}

		/// <summary>
		/// One frame: Awake for objects first active, Start before a script's first Update, Update,
		/// the engine's own work (bodies and agents), OnGUI; then delayed Destroy and a level load.
		/// </summary>
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			Input.NextFrame();
			labels.Clear();
			WakeAll();
			foreach (var b in Scripts().Where(b => !b.started && Runs(b)))
			{
				b.started = true;
				b.Send("Start");
			}
			foreach (var b in Scripts().Where(b => b.started && Runs(b)))
				b.Send("Update");
			foreach (var c in Active().SelectMany(o => o.components.ToList()))
				c.Step();
			foreach (var b in Scripts().Where(b => b.started && Runs(b)))
				b.Send("OnGUI");
			foreach (var d in doomed.Where(d => d.time <= Time.time).ToList())
			{
				doomed.Remove(d);
				Object.Destroy(d.obj);
			}
			objects.RemoveAll(o => o.destroyed);
			if (pendingLevel != null)
				Load(pendingLevel.Value);
		}
	}

	public static class Time
	{
		/// <summary>Seconds since the program started, across level loads.</summary>
		public static float time { get; internal set; }
		/// <summary>A fixed step of 60 frames a second.</summary>
		public static float deltaTime => 1f / 60;
	}

	public static class Input
	{
		/// <summary>The buttons, and keys by their KeyCode name, that the host holds down.</summary>
		public static readonly HashSet<string> held = new HashSet<string>();
		/// <summary>The axis values the host sets, by name.</summary>
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		static HashSet<string> now = new HashSet<string>(), before = new HashSet<string>();

		internal static void NextFrame()
		{
			before = now;
			now = new HashSet<string>(held);
		}

		public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
		public static bool GetButton(string buttonName) => now.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => now.Contains(buttonName) && !before.Contains(buttonName);
		public static bool GetButtonUp(string buttonName) => !now.Contains(buttonName) && before.Contains(buttonName);
		public static bool GetKey(KeyCode key) => now.Contains(key.ToString());
	}

	public enum KeyCode { Escape }

	public static class Application
	{
		public static int loadedLevel => Engine.loadedLevel;
		public static void LoadLevel(string name) => Engine.LoadAfterFrame(name);
		public static void LoadLevel(int index) => Engine.LoadAfterFrame(index);
		public static void Quit() => Engine.quit = true;
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class GUI
	{
		public static void Label(Rect position, Texture2D image) => Engine.labels.Add((position, image));
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.log.Add(message?.ToString());
	}
}

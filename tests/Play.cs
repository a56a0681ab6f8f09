using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts and the engine stand-in keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes from typed commands, as its user does.</summary>
public abstract class Play
{
	Host host;

	/// <summary>Starts the program afresh and plays from the menu into Level_002.</summary>
	protected void Level()
	{
		host = new Host();
		Do("click Play", "wait 0.1");
	}

	protected string Do(params string[] lines) => string.Concat(lines.Select((host ??= new Host()).Do));

	protected static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
	protected static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();
	protected static Transform Player => Find("Player").transform;

	/// <summary>Runs frames until done, failing after that many seconds.</summary>
	protected static void Until(Func<bool> done, float seconds = 10)
	{
		for (int frame = 0; !done(); frame++)
		{
			Assert.True(frame < seconds * 60, "timed out");
			Engine.Frame();
		}
	}

	/// <summary>Turns the player with Mouse X, 2 degrees a frame.</summary>
	protected void Turn(int degrees) =>
		Do(FormattableString.Invariant($"axis Mouse X {Math.Sign(degrees)}"), FormattableString.Invariant($"wait {Math.Abs(degrees) / 120f}"), "axis Mouse X 0");

	/// <summary>Turns to a weapon lying around the player and picks it up with Use.</summary>
	protected void PickUp(int degrees)
	{
		Turn(degrees);
		Do("hold Use", "wait 0.05", "release Use");
	}

	/// <summary>How far forward one second of this input moves the player from rest; then he comes to rest again.</summary>
	protected float Moved(params string[] input)
	{
		var start = Player.position;
		Do(input);
		Do("wait 1");
		float moved = Vector3.Dot(Player.position - start, Player.forward);
		Do("axis Vertical 0", "axis Horizontal 0", "release Walk", "release Fire2", "wait 3");
		return moved;
	}

	protected static float Facing(Transform from, Transform to) => Vector3.Dot(from.forward, (to.position - from.position).normalized);
}

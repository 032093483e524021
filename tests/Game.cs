// Test helpers: each test builds the example's scene afresh and runs the game through its frame loop.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	// The scene after its first frame (CamScript's start has run), with the given mode and players chosen.
	public static KarScene Choose(int gameMode, params PlayerKey[] players)
	{
		// Each test starts with prefs cleared, Random seeded to 1 and statics reset. Otherwise
		// CamScript and KarInput state would carry over between tests, which also run one at a
		// time.
		Host.ThrowOnError = true;
		PlayerPrefs.DeleteAll();
		Random.seed = 1;
		ResetStatics();
		var scene = KarScene.Build();
		// The first frame runs CamScript's start before players and mode are chosen.
		scene.Frame();
		scene.Choose(gameMode, players);
		return scene;
	}

	static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();

	// CamScript's and KarInput's static fields as a new run of the program starts with them, before any test runs.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void KeepStatics()
	{
		// Constants are skipped because they cannot be set.
		foreach (var type in new[] {typeof(CamScript), typeof(KarInput)})
			foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral) initial[field] = Copy(field.GetValue(null));
	}

	static void ResetStatics()
	{
		foreach (var pair in initial) pair.Key.SetValue(null, Copy(pair.Value));
	}

	/// <summary>
	/// Arrays are cloned so tests that write into them, such as mutators, do not change the kept
	/// values. The clone is shallow.
	/// </summary>
	static object Copy(object value) => value is System.Array array ? array.Clone() : value;

	// The same, then "play >" clicked and the startup countdown run out.
	public static KarScene Start(int gameMode, params PlayerKey[] players) => Start(gameMode, null, players);

	// The same with the rules the rules and mutator screens would set before "play >".
	public static KarScene Start(int gameMode, System.Action rules, params PlayerKey[] players)
	{
		var scene = Choose(gameMode, players);
		rules?.Invoke();
		return Play(scene);
	}

	// "play >" clicked on a chosen scene and the startup countdown run out.
	public static KarScene Play(KarScene scene)
	{
		scene.Play();
		// 200 frames let the startup countdown run out.
		scene.Frames(200);
		return scene;
	}

	// Holds a key until the kar is gone (exploded) or the frames run out.
	public static void HoldUntilGone(KarScene scene, KarScript kar, KeyCode key, int frames)
	{
		Input.SetKey(key, true);
		for (int i = 0; i < frames && kar.gameObject.activeSelf; i++) scene.Frame();
		Input.SetKey(key, false);
	}

	// Frames until the condition holds (at most limit), doing the player's part before each.
	public static void Until(KarScene scene, int limit, System.Func<bool> done, System.Action player = null)
	{
		for (int i = 0; i < limit && !done(); i++)
		{
			player?.Invoke();
			scene.Frame();
		}
		// Asserted after the loop, so running out of frames fails the test.
		Assert.True(done());
	}
}

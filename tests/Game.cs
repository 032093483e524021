// Test helpers: each test builds the example's scene afresh and runs the game through its frame loop.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	// The scene after its first frame (CamScript's start has run), with the given mode and players chosen.
	public static KarScene Choose(int gameMode, params PlayerKey[] players)
	{
		Host.ThrowOnError = true;
		PlayerPrefs.DeleteAll();
		Random.seed = 1;
		typeof(CamScript).TypeInitializer.Invoke(null, null);
		typeof(KarInput).TypeInitializer.Invoke(null, null);
		var scene = KarScene.Build();
		scene.Frame();
		scene.Choose(gameMode, players);
		return scene;
	}

	// The same, then "play >" clicked and the startup countdown run out.
	public static KarScene Start(int gameMode, params PlayerKey[] players)
	{
		var scene = Choose(gameMode, players);
		scene.Play();
		scene.Frames(200);
		return scene;
	}
}

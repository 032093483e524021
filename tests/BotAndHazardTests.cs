// Jobs 13 and 16: the bots (BotAI and its manoeuvres, started by CamScript's start) and the level hazards
// (overgrowth on level 7, the sand storm on level 0, the spinning level 6), run through the example's scene.
using System;
using UnityEngine;
using Xunit;
using static PlayerKey;

public class BotAndHazardTests
{
	// "play >" clicked on the chosen level with the chosen mutators; Start also runs the countdown out.
	static KarScene Play(int level, int mode, PlayerKey[] players, params int[] mutators)
	{
		var scene = Game.Choose(mode, players);
		CamScript.currentLevelIndex = level;
		foreach (var m in mutators) CamScript.mutators[m] = true;
		scene.Play();
		return scene;
	}

	static KarScene Start(int level, int mode, PlayerKey[] players, params int[] mutators)
	{
		var scene = Play(level, mode, players, mutators);
		scene.Frames(200);
		return scene;
	}

	static KarScript Kar(PlayerKey p) => CamScript.kars[(int)p];
	static int Target(KarScene scene, PlayerKey bot) => scene.cam.BotStates[(int)bot - 12].targetId;
	static float Radius(KarScript kar) => new Vector2(kar.transform.position.x, kar.transform.position.z).magnitude;

	static bool RunUntil(KarScene scene, Func<bool> done, int frames)
	{
		for (int f = 0; f < frames; f++) { if (done()) return true; scene.Frame(); }
		return done();
	}

	[Fact]
	public void ShowdownBotBumpsIdleKarsOffOneAfterTheOther()
	{
		var scene = Start(0, 0, new[] {K1, K2, B1});
		bool bumpedK1 = false, bumpedK2 = false;
		Assert.True(RunUntil(scene, () =>
		{
			bumpedK1 |= Kar(K1).lastAggressor == Kar(B1);
			bumpedK2 |= Kar(K2).lastAggressor == Kar(B1);
			return CamScript.roundOver;
		}, 4000));
		Assert.True(bumpedK1 && bumpedK2);
		Assert.Equal((int)B1, CamScript.winnerId);
	}

	[Fact]
	public void BotsGoForTheBallTheFlagOrTheBidderByMode()
	{
		var scene = Start(0, 4, new[] {K1, K2, B1, B2});
		Assert.Equal(-3, Target(scene, B1));
		Assert.Equal(-3, Target(scene, B2));
		Assert.True(RunUntil(scene, () => !CamScript.ballInstance.untouched, 1500));

		scene = Start(0, 1, new[] {K1, B1, B2}, 3);
		Assert.Equal(-2, Target(scene, B1));
		var flag = scene.cam.captureFlagInstance;
		Assert.True(RunUntil(scene, () => flag.followTarget >= 12, 1500));
		var carrier = (PlayerKey)flag.followTarget;
		Assert.True(RunUntil(scene, () => Target(scene, carrier) == -1, 200));
		Assert.Equal(-2, Target(scene, carrier == B1 ? B2 : B1));

		scene = Start(0, 4, new[] {K1, K2, B1, B2}, 3);
		flag = scene.cam.captureFlagInstance;
		Assert.True(RunUntil(scene, () => flag.followTarget >= 12, 1500));
		carrier = (PlayerKey)flag.followTarget;
		Assert.True(RunUntil(scene, () => Target(scene, carrier) == -4, 200));
		Assert.True(RunUntil(scene, () => CamScript.chillScore + CamScript.heatScore > 0, 1500));
		Assert.Equal(Kar(carrier).teamChill ? 1 : 0, CamScript.chillScore);

		scene = Start(0, 3, new[] {K1, G1, B1});
		var pass = new Vector3(1105, Screen.height - 560, 0); // "pass": group (880, 200) + rect (25, 320, 400, 80)
		Assert.True(RunUntil(scene, () => !scene.cam.givingAnte && scene.cam.gambleMenuOffsetFactor == 0, 300));
		scene.Click(pass);
		scene.Click(pass);
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		scene.Frames(200);
		Assert.Equal(CamScript.targetIndices[scene.cam.gambleTarget], Target(scene, B1));
		Assert.True(RunUntil(scene, () => Kar((PlayerKey)Target(scene, B1)).lastAggressor == Kar(B1), 1500));
	}

	[Fact]
	public void BotTurnsBackFromTheRimByTheSafetyMap()
	{
		var scene = Start(0, 0, new[] {K1, B1});
		var bot = Kar(B1);
		Kar(K1).transform.position = new Vector3(0, KarScene.KarHeight, -240);
		bot.transform.position = new Vector3(0, KarScene.KarHeight, 210);
		bot.transform.rotation = Quaternion.identity;
		bot.rigidbody.velocity = new Vector3(0, 0, 60);
		bot.wheelSpeed = 60;
		float reach = 0;
		RunUntil(scene, () => { reach = Mathf.Max(reach, Radius(bot)); return false; }, 1000);
		Assert.True(bot.gameObject.activeSelf);
		Assert.InRange(reach, 0.75f * KarScene.LevelRadius, 0.9f * KarScene.LevelRadius);
		Assert.Equal(-1, Target(scene, B1));
	}

	[Fact]
	public void HotBotDrivesOffTheRedRimThenChasesAgain()
	{
		var scene = Start(0, 0, new[] {K1, B1});
		var bot = Kar(B1);
		bot.transform.position = new Vector3(265, KarScene.KarHeight, 0);
		bot.transform.rotation = Quaternion.identity;
		bot.heatFactor = 0.5f;
		scene.Frame();
		Assert.True(RunUntil(scene, () => bot.heatFactor <= 0, 500));
		Assert.True(bot.gameObject.activeSelf);
		Assert.True(RunUntil(scene, () => Kar(K1).lastAggressor == bot, 1500));
	}

	[Fact]
	public void PickTargetSkipsMarkedKarsKarsAtTheRimAndTeammates()
	{
		var scene = Play(0, 1, new[] {K1, K2, K3, K4, B1});
		Kar(K1).selected = Kar(K2).selected = Kar(K3).selected = true;
		scene.Frames(200);
		Assert.Equal((int)K4, Target(scene, B1));
		Kar(K4).transform.position = new Vector3(0, KarScene.KarHeight, -240);
		Assert.True(RunUntil(scene, () => Target(scene, B1) == (int)K3, 300));

		scene = Play(0, 1, new[] {K1, K2, B1});
		CamScript.teamEnabled = true;
		Kar(K2).selected = true;
		scene.Frames(200);
		Assert.Equal((int)K2, Target(scene, B1));
	}

	[Fact]
	public void LevelSixSpinsUpAfterTheCountdownAndCarriesTheKarsOnIt()
	{
		var scene = Play(6, 0, new[] {K1, K2});
		var kar = Kar(K1);
		var spawn = kar.transform.position;
		scene.Frames(150);
		Assert.Equal(0, CamScript.levelSpinVel.y);
		Assert.Equal(spawn, kar.transform.position);
		scene.Frames(250);
		Assert.InRange(CamScript.levelSpinVel.y, 0.1f, 0.3f);
		var v = kar.rigidbody.velocity;
		Assert.True(v.magnitude > 10);
		Assert.InRange(Vector3.Dot(v.normalized, kar.transform.position.normalized), -0.3f, 0.3f);
		Assert.Equal(-CamScript.levelSpinVel.y, kar.rigidbody.angularVelocity.y, 2);

		scene = Start(5, 0, new[] {K1, K2});
		scene.Frames(200);
		Assert.False(CamScript.levelSpins);
		Assert.Equal(Vector3.zero, Kar(K1).rigidbody.velocity);
	}

	[Fact]
	public void OvergrowthOnLevelSevenHeatsTheMiddleAfterTheCountdownAndRestartsEachRound()
	{
		var scene = Play(7, 0, new[] {K1, K2});
		scene.cam.roundsChoice = 1;
		scene.Frames(150);
		Assert.Equal(0, CamScript.overGrowthRadius);
		scene.Frames(300);
		Assert.True(CamScript.overGrowthRadius > 0.05f);
		Kar(K1).transform.position = new Vector3(0, KarScene.KarHeight, 0);
		Assert.Equal(1, scene.cam.getBoundaryColour(Kar(K1).transform.position).r);
		int round = CamScript.roundNum;
		Assert.True(RunUntil(scene, () => CamScript.roundOver, 500));
		Assert.Equal((int)K2, CamScript.winnerId);
		Assert.True(Kar(K2).heatFactor < 0);
		Assert.True(RunUntil(scene, () => CamScript.roundNum > round, 300));
		scene.Frames(100);
		Assert.Equal(0, CamScript.overGrowthRadius);
	}

	[Fact]
	public void SandStormHasAColliderPerPlayingKarAndTheBallAndShrinksWhilePlaying()
	{
		var scene = Play(0, 0, new[] {K1, G1});
		scene.cam.roundsChoice = 1;
		var sand = scene.cam.thisLevel.GetComponent<SandStormScript>();
		Assert.Equal(new[] {0, 4, 0}, sand.targetIndices[..3]);
		Assert.NotNull(sand.colliderInsts[1]);
		Assert.Null(sand.colliderInsts[2]);
		Assert.NotNull(sand.ballCollider);
		scene.Frames(500);
		Assert.InRange(sand.scaleFactor, 0.5f, 0.7f);
		Kar(K1).transform.position = new Vector3(0, -10, 0);
		int round = CamScript.roundNum;
		Assert.True(RunUntil(scene, () => CamScript.roundNum > round, 600));
		scene.Frames(2);
		Assert.InRange(sand.scaleFactor, 1, 1.05f);
	}
}

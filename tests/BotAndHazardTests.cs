// The bots (BotAI and its manoeuvres, started by CamScript's start) and the level hazards
// (overgrowth on level 7, the sand storm on level 0, the spinning level 6), run through the example's scene.
using UnityEngine;
using Xunit;
using static PlayerKey;

public class BotAndHazardTests
{
	static KarScript Kar(PlayerKey p) => CamScript.kars[(int)p];
	static int Target(KarScene scene, PlayerKey bot) => scene.cam.BotStates[(int)bot - 12].targetId;
	/// <summary>
	/// Distance from the level's vertical axis in the XZ plane, ignoring height, so a kar that
	/// jumps or sinks still reports how near it is to the rim.
	/// </summary>
	static float Radius(KarScript kar) => new Vector2(kar.transform.position.x, kar.transform.position.z).magnitude;

	[Fact]
	public void ShowdownBotBumpsIdleKarsOffOneAfterTheOther()
	{
		var scene = Game.Start(0, K1, K2, B1);
		bool bumpedK1 = false, bumpedK2 = false;
		// Both flags latch with |= inside the per-frame poll because lastAggressor clears again
		// later (DrivingTests sees it null 150 frames after a bump), so checking only at the end
		// would miss the first bump.
		Game.Until(scene, 4000, () =>
		{
			bumpedK1 |= Kar(K1).lastAggressor == Kar(B1);
			bumpedK2 |= Kar(K2).lastAggressor == Kar(B1);
			return CamScript.roundOver;
		});
		Assert.True(bumpedK1 && bumpedK2);
		Assert.Equal((int)B1, CamScript.winnerId);
	}

	[Fact]
	public void BotsGoForTheBallTheFlagOrTheBidderByMode()
	{
		var scene = Game.Start(4, K1, K2, B1, B2);
		// Right after the start of mode 4 both bots report the same target value, -3. The ball
		// must then be touched within 1500 frames.
		Assert.Equal(-3, Target(scene, B1));
		Assert.Equal(-3, Target(scene, B2));
		Game.Until(scene, 1500, () => !CamScript.ballInstance.untouched);

		scene = Game.Start(1, () => CamScript.mutators[3] = true, K1, B1, B2);
		Assert.Equal(-2, Target(scene, B1));
		var flag = scene.cam.captureFlagInstance;
		Game.Until(scene, 1500, () => flag.followTarget >= 12);
		// followTarget holds the carrier's key as an int, so casting it back gives the PlayerKey
		// of the bot holding the flag.
		var carrier = (PlayerKey)flag.followTarget;
		// Once a bot carries the flag its own target changes to -1, while the other bot keeps -2.
		Game.Until(scene, 200, () => Target(scene, carrier) == -1);
		Assert.Equal(-2, Target(scene, carrier == B1 ? B2 : B1));

		scene = Game.Start(4, () => CamScript.mutators[3] = true, K1, K2, B1, B2);
		flag = scene.cam.captureFlagInstance;
		Game.Until(scene, 1500, () => flag.followTarget >= 12);
		carrier = (PlayerKey)flag.followTarget;
		// In team mode the carrier's target becomes -4. The first point scored must go to the
		// carrier's side: chillScore is 1 if the carrier is teamChill, otherwise 0 because heat
		// scored.
		Game.Until(scene, 200, () => Target(scene, carrier) == -4);
		Game.Until(scene, 1500, () => CamScript.chillScore + CamScript.heatScore > 0);
		Assert.Equal(Kar(carrier).teamChill ? 1 : 0, CamScript.chillScore);

		scene = Game.Start(3, K1, G1, B1);
		// Worked out as x = 880 + 25 + 400/2 = 1105 and y = 200 + 320 + 80/2 = 560. y is
		// subtracted from Screen.height because mouse coordinates count up from the bottom while
		// GUI rects count down from the top.
		var pass = new Vector3(1105, Screen.height - 560, 0); // "pass": group (880, 200) + rect (25, 320, 400, 80)
		Game.Until(scene, 300, () => !scene.cam.givingAnte && scene.cam.gambleMenuOffsetFactor == 0);
		// The click is sent twice because a confirm needs a second press (see
		// GambleAndInputTests). After the second one, play has begun.
		scene.Click(pass);
		scene.Click(pass);
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		scene.Frames(200);
		// targetIndices maps the gamble slot in gambleTarget to a kar index, and that index is
		// what B1's bot state must hold.
		Assert.Equal(CamScript.targetIndices[scene.cam.gambleTarget], Target(scene, B1));
		Game.Until(scene, 1500, () => Kar((PlayerKey)Target(scene, B1)).lastAggressor == Kar(B1));
	}

	[Fact]
	public void BotTurnsBackFromTheRimByTheSafetyMap()
	{
		var scene = Game.Start(0, K1, B1);
		var bot = Kar(B1);
		// K1 waits on the far side at z = -240, so chasing it would carry the bot, which starts at
		// z = 210 and drives at 60 toward +z, straight off the rim.
		Kar(K1).transform.position = new Vector3(0, KarScene.KarHeight, -240);
		bot.transform.position = new Vector3(0, KarScene.KarHeight, 210);
		bot.transform.rotation = Quaternion.identity;
		bot.rigidbody.velocity = new Vector3(0, 0, 60);
		bot.wheelSpeed = 60;
		float reach = 0;
		// Records the furthest radius reached over 1000 frames. The bot must stay alive and peak
		// between 75% and 90% of LevelRadius, meaning it turned back before the edge.
		for (int f = 0; f < 1000; f++) { reach = Mathf.Max(reach, Radius(bot)); scene.Frame(); }
		Assert.True(bot.gameObject.activeSelf);
		Assert.InRange(reach, 0.75f * KarScene.LevelRadius, 0.9f * KarScene.LevelRadius);
		Assert.Equal(-1, Target(scene, B1));
	}

	[Fact]
	public void HotBotDrivesOffTheRedRimThenChasesAgain()
	{
		var scene = Game.Start(0, K1, B1);
		var bot = Kar(B1);
		// A radius of 265 lies past the 262 that DrivingTests uses to reach the hot rim. Starting
		// at heatFactor 0.5, the bot must cool to 0 without exploding and then bump K1.
		bot.transform.position = new Vector3(265, KarScene.KarHeight, 0);
		bot.transform.rotation = Quaternion.identity;
		bot.heatFactor = 0.5f;
		scene.Frame();
		Game.Until(scene, 500, () => bot.heatFactor <= 0);
		Assert.True(bot.gameObject.activeSelf);
		Game.Until(scene, 1500, () => Kar(K1).lastAggressor == bot);
	}

	[Fact]
	public void ABotSlidingBackwardsTapsBoostWhileItRecoversThoughAnotherBotSteersMeanwhile()
	{
		var scene = Game.Start(0, K1, B1, B2);
		var bot = Kar(B1);
		bot.transform.position = new Vector3(0, KarScene.KarHeight, 0);
		bot.transform.rotation = Quaternion.identity;
		// B1 starts at the centre sliding backwards at 200 with its wheels stopped. Within 60
		// frames row 0 of botInputs must show Boost pressed and its friction must have fallen
		// below 0.4, while B2 is also driving.
		bot.rigidbody.velocity = new Vector3(0, 0, -200);
		bot.wheelSpeed = 0;
		Game.Until(scene, 60, () => KarInput.botInputs[0, (int)KarKey.Boost] > 0);
		Assert.True(bot.friction < 0.4f);
	}

	[Fact]
	public void PickTargetSkipsMarkedKarsKarsAtTheRimAndTeammates()
	{
		var scene = Game.Choose(1, K1, K2, K3, K4, B1);
		scene.Play();
		// With K1 to K3 marked as selected, B1 settles on K4. When K4 is moved to z = -240, the
		// bot switches to K3 within 300 frames.
		Kar(K1).selected = Kar(K2).selected = Kar(K3).selected = true;
		scene.Frames(200);
		Assert.Equal((int)K4, Target(scene, B1));
		Kar(K4).transform.position = new Vector3(0, KarScene.KarHeight, -240);
		Game.Until(scene, 300, () => Target(scene, B1) == (int)K3);

		scene = Game.Choose(1, K1, K2, B1);
		scene.Play();
		// With teams on and only K2 marked, the bot's target is K2.
		CamScript.teamEnabled = true;
		Kar(K2).selected = true;
		scene.Frames(200);
		Assert.Equal((int)K2, Target(scene, B1));
	}

	[Fact]
	public void LevelSixSpinsUpAfterTheCountdownAndCarriesTheKarsOnIt()
	{
		var scene = Game.Choose(0, K1, K2);
		CamScript.currentLevelIndex = 6;
		scene.Play();
		var kar = Kar(K1);
		var spawn = kar.transform.position;
		// For the first 150 frames the countdown holds the level still, so there is no spin and
		// the kar stays exactly at its spawn.
		scene.Frames(150);
		Assert.Equal(0, CamScript.levelSpinVel.y);
		Assert.Equal(spawn, kar.transform.position);
		scene.Frames(250);
		Assert.InRange(CamScript.levelSpinVel.y, 0.1f, 0.3f);
		var v = kar.rigidbody.velocity;
		Assert.True(v.magnitude > 10);
		// A dot product near 0 between the velocity direction and the position direction means the
		// kar moves around the centre rather than toward or away from it. Its angular velocity
		// must match the level spin with the sign flipped, to 2 decimals.
		Assert.InRange(Vector3.Dot(v.normalized, kar.transform.position.normalized), -0.3f, 0.3f);
		Assert.Equal(-CamScript.levelSpinVel.y, kar.rigidbody.angularVelocity.y, 2);

		// Level 5 is the control case: there is no spin and the kars stay at rest.
		scene = Game.Start(0, () => CamScript.currentLevelIndex = 5, K1, K2);
		scene.Frames(200);
		Assert.False(CamScript.levelSpins);
		Assert.Equal(Vector3.zero, Kar(K1).rigidbody.velocity);
	}

	[Fact]
	public void OvergrowthOnLevelSevenHeatsTheMiddleAfterTheCountdownAndRestartsEachRound()
	{
		var scene = Game.Choose(0, K1, K2);
		CamScript.currentLevelIndex = 7;
		scene.Play();
		scene.cam.roundsChoice = 1;
		scene.Frames(150);
		Assert.Equal(0, CamScript.overGrowthRadius);
		scene.Frames(300);
		Assert.True(CamScript.overGrowthRadius > 0.05f);
		// A kar moved to the centre once the overgrowth has grown must get a boundary colour with
		// red at 1.
		Kar(K1).transform.position = new Vector3(0, KarScene.KarHeight, 0);
		Assert.Equal(1, scene.cam.getBoundaryColour(Kar(K1).transform.position).r);
		int round = CamScript.roundNum;
		Game.Until(scene, 500, () => CamScript.roundOver);
		Assert.Equal((int)K2, CamScript.winnerId);
		// K2 wins the single round with negative heat. Then, 100 frames into the next round, the
		// overgrowth radius is back at 0.
		Assert.True(Kar(K2).heatFactor < 0);
		Game.Until(scene, 300, () => CamScript.roundNum > round);
		scene.Frames(100);
		Assert.Equal(0, CamScript.overGrowthRadius);
	}

	[Fact]
	public void SandStormHasAColliderPerPlayingKarAndTheBallAndShrinksWhilePlaying()
	{
		var scene = Game.Choose(0, K1, G1);
		scene.Play();
		scene.cam.roundsChoice = 1;
		var sand = scene.cam.thisLevel.GetComponent<SandStormScript>();
		// The range [..3] takes the first three entries. Only slot 1, the pad kar, has a collider,
		// and slot 2 has none.
		Assert.Equal(new[] {0, 4, 0}, sand.targetIndices[..3]);
		Assert.NotNull(sand.colliderInsts[1]);
		Assert.Null(sand.colliderInsts[2]);
		Assert.NotNull(sand.ballCollider);
		scene.Frames(500);
		Assert.InRange(sand.scaleFactor, 0.5f, 0.7f);
		// Dropping K1 to y = -10 ends the round. Two frames into the next round, the storm's scale
		// is back at 1 to 1.05 after having shrunk to 0.5 to 0.7.
		Kar(K1).transform.position = new Vector3(0, -10, 0);
		int round = CamScript.roundNum;
		Game.Until(scene, 600, () => CamScript.roundNum > round);
		scene.Frames(2);
		Assert.InRange(sand.scaleFactor, 1, 1.05f);
	}
}

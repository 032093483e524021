// KarBall (ball goals, flag goals, the heavy ball) and Hold the flag, played through the example's scene.
using System;
using UnityEngine;
using Xunit;

public class BallAndFlagTests
{
	/// <summary>
	/// Index 0 holds the throttle, and indexes 1 and 2 turn left and right; Arrows drive kars[0]
	/// and Wasd drive kars[1] throughout.
	/// </summary>
	static readonly KeyCode[] Arrows = {KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.RightArrow}, Wasd = {KeyCode.W, KeyCode.A, KeyCode.D};

	// What a player does: throttle held, steering left or right toward a point.
	static void Steer(KarScript kar, KeyCode[] keys, Vector3 target)
	{
		// The y of forward × target direction is positive when the target is to the right: facing
		// +z with the target at +x gives (0,0,1)×(1,0,0) = (0,1,0). The ±0.02 band leaves both
		// turn keys up when the kar is nearly aligned.
		float side = Vector3.Cross(kar.transform.forward, (target - kar.transform.position).normalized).y;
		Input.SetKey(keys[0], true);
		Input.SetKey(keys[1], side < -0.02f);
		Input.SetKey(keys[2], side > 0.02f);
	}

	static void Release(KeyCode[] keys)
	{
		foreach (var key in keys) Input.SetKey(key, false);
	}

	// Lines the kar up behind the ball and drives it into the ball toward the goal.
	static Action Shoot(KarScript kar, KeyCode[] keys, Vector3 goal) => () =>
	{
		var ball = CamScript.ballInstance.transform.position;
		// Once any kar has touched the ball, the keys are let go, so the kar stops pushing.
		if (!CamScript.ballInstance.untouched) { Release(keys); return; }
		// Aims at a point behind the ball, on the side away from the goal. The gap is a third of
		// the kar's distance to the ball, capped at 40: from 60 away it aims 20 behind, and from
		// 150 away it aims 40 behind. This way the kar curves round and strikes the ball goalward.
		Steer(kar, keys, ball + (ball - goal).normalized * Mathf.Min(40, Vector3.Distance(kar.transform.position, ball) / 3));
	};

	// The goal's celebration, after which every kar respawns.
	static void Celebrate(KarScene scene)
	{
		scene.Frame();
		// The goal must start the celebration within one frame; the celebration then has up to 300
		// frames to end.
		Assert.True(CamScript.celebratingGoal);
		Game.Until(scene, 300, () => !CamScript.celebratingGoal);
	}

	[Fact]
	public void KarBallGoalScoresForTheTeamThatTouchedLastThenAllKarsRespawnAndCountDown()
	{
		var scene = Game.Start(4, PlayerKey.K1, PlayerKey.K2);
		KarScript heat = CamScript.kars[0], chill = CamScript.kars[1];
		Vector3 heatSpawn = heat.transform.position, chillSpawn = chill.transform.position;
		var ball = CamScript.ballInstance;
		int round = CamScript.roundNum;
		Game.Until(scene, 400, () => CamScript.chillScore > 0, Shoot(chill, Wasd, CamScript.chillGoalPos));
		Assert.Equal(1, CamScript.chillScore);
		Assert.Equal(0, CamScript.heatScore);
		Assert.False(ball.gameObject.activeSelf);
		Celebrate(scene);
		Assert.Equal(round + 1, CamScript.roundNum);
		Assert.True(Vector3.Distance(heatSpawn, heat.transform.position) < 1 && Vector3.Distance(chillSpawn, chill.transform.position) < 1);
		Assert.True(ball.gameObject.activeSelf && ball.untouched);
		Assert.True(KarInput.blocked);
		// 200 frames of 0.02 s give 4 s of game time, and the test expects the countdown's input
		// block to be over by then.
		scene.Frames(200);
		Assert.False(KarInput.blocked);
		Assert.Equal(1, CamScript.chillScore);
	}

	[Fact]
	public void OnlyATouchedBallInTheGoalOfItsLastTeamScores()
	{
		var scene = Game.Start(4, PlayerKey.K1, PlayerKey.K2);
		var heat = CamScript.kars[0];
		var ball = CamScript.ballInstance;
		// An untouched ball in a goal must not score.
		ball.transform.position = CamScript.chillGoalPos;
		scene.Frames(5);
		Assert.True(ball.gameObject.activeSelf && ball.untouched);
		// Putting heat 4 units from the ball makes it touch the ball and marks heat as the last
		// team.
		heat.transform.position = ball.transform.position + new Vector3(4, 0, 0);
		scene.Frames(5);
		Assert.False(ball.untouched || ball.lastTeamTouchChill);
		Assert.True(ball.gameObject.activeSelf);
		Assert.Equal(0, CamScript.chillScore + CamScript.heatScore);
		// In heat's goal the touched ball now scores for heat only.
		ball.transform.position = CamScript.heatGoalPos;
		scene.Frames(5);
		Assert.Equal(1, CamScript.heatScore);
		Assert.Equal(0, CamScript.chillScore);
		Assert.False(ball.gameObject.activeSelf);
	}

	[Fact]
	public void AFallenBallExplodesAndComesBackUntouched()
	{
		var scene = Game.Start(4, PlayerKey.K1, PlayerKey.K2);
		var ball = CamScript.ballInstance;
		ball.untouched = false;
		// The test relies on this spot making the ball fall. The ball must then vanish and
		// reappear untouched above a height of 50, scoring for nobody.
		ball.transform.position = new Vector3(0, 3, 320);
		Game.Until(scene, 200, () => !ball.gameObject.activeSelf);
		Game.Until(scene, 300, () => ball.gameObject.activeSelf);
		Assert.True(ball.untouched);
		Assert.True(ball.transform.position.y > 50);
		Assert.Equal(0, CamScript.chillScore + CamScript.heatScore);
	}

	[Fact]
	public void CarryingTheFlagIntoTheOwnGoalScoresInKarBallWithoutABall()
	{
		// Mutator 3 is switched on in the setup callback before play, and the ball then stays
		// hidden.
		var scene = Game.Start(4, () => CamScript.mutators[3] = true, PlayerKey.K1, PlayerKey.K2);
		var chill = CamScript.kars[1];
		var flag = scene.cam.captureFlagInstance;
		Assert.False(CamScript.ballInstance.gameObject.activeSelf);
		chill.transform.position = CamScript.chillGoalPos;
		scene.Frames(5);
		Assert.Equal(0, CamScript.chillScore);
		// Chill heads for the flag until it carries it (followTarget 1 is its kars index), then
		// heads for chillGoalPos.
		Game.Until(scene, 500, () => CamScript.chillScore > 0, () => Steer(chill, Wasd, flag.followTarget == 1 ? CamScript.chillGoalPos : flag.transform.position));
		Assert.Equal(0, CamScript.heatScore);
		Assert.False(chill.gameObject.activeSelf);
		Celebrate(scene);
		// The extra frame lets CaptureFlagScript.Update see the new round and put the flag back at
		// zeroFlagVec.
		scene.Frame();
		Assert.Equal(-1, flag.followTarget);
		Assert.Equal(scene.cam.zeroFlagVec, flag.transform.position);
		Assert.False(CamScript.ballInstance.gameObject.activeSelf);
	}

	[Fact]
	public void TheHeavyBallMarksTheKarThatTouchedItAndOverheatsOnHotGround()
	{
		var scene = Game.Start(1, () => CamScript.mutators[2] = true, PlayerKey.K1, PlayerKey.K2);
		KarScript one = CamScript.kars[0], two = CamScript.kars[1];
		var ball = CamScript.ballInstance;
		Assert.True(ball.gameObject.activeSelf);
		Game.Until(scene, 300, () => one.selected, () => Steer(one, Arrows, ball.transform.position));
		Release(Arrows);
		Assert.False(two.selected);
		ball.transform.position = new Vector3(0, 3, 280);
		ball.rigidbody.velocity = Vector3.zero;
		Game.Until(scene, 300, () => !ball.gameObject.activeSelf);
		Assert.True(ball.heatFactor >= 1);
		Game.Until(scene, 700, () => ball.gameObject.activeSelf);
		Assert.False(one.selected || two.selected);
	}

	[Fact]
	public void TheFlagCarrierEarnsPointsUntilAnOpponentBumpsItAway()
	{
		var scene = Game.Start(1, () => CamScript.mutators[3] = true, PlayerKey.K1, PlayerKey.K2);
		KarScript one = CamScript.kars[0], two = CamScript.kars[1];
		var flag = scene.cam.captureFlagInstance;
		Assert.Equal(Vector3.zero, scene.cam.zeroFlagVec);
		Assert.Equal(scene.cam.zeroFlagVec, flag.transform.position);
		Assert.True(flag.myChild.renderer.enabled);
		Game.Until(scene, 300, () => flag.followTarget == 0, () => Steer(one, Arrows, flag.transform.position));
		Release(Arrows);
		// 60 frames are 1.2 s, and the carried flag must stay within 3 units of kars[0].
		scene.Frames(60);
		Assert.True(Vector3.Distance(one.transform.position, flag.transform.position) < 3);
		Assert.True(one.score >= 1);
		Game.Until(scene, 400, () => flag.followTarget == 1, () => Steer(two, Wasd, one.transform.position));
		Release(Wasd);
		// Once the flag moves to kars[1], the score of kars[0] must stop growing while kars[1]
		// earns points.
		int kept = one.score;
		scene.Frames(60);
		Assert.Equal(kept, one.score);
		Assert.True(two.score >= 1);
		Assert.True(Vector3.Distance(two.transform.position, flag.transform.position) < 3);
	}

	[Fact]
	public void FlagPointsNeedTheMutatorAndNoLivesRuleGoToTheTeamAndTheFlagDropsWhenItsCarrierFalls()
	{
		// Without mutator 3 the flag stays hidden, so driving onto it neither takes it nor scores.
		var scene = Game.Start(1, null, PlayerKey.K1, PlayerKey.K2);
		var flag = scene.cam.captureFlagInstance;
		var one = CamScript.kars[0];
		one.transform.position = flag.transform.position;
		scene.Frames(60);
		Assert.False(flag.myChild.renderer.enabled);
		Assert.Equal(-1, flag.followTarget);

		// With CamScript.victory at 1 the flag is still taken, but CaptureFlagScript.Update gives
		// no points, since its scoring condition excludes that value.
		scene = Game.Start(1, () => { CamScript.mutators[3] = true; CamScript.victory = 1; }, PlayerKey.K1, PlayerKey.K2);
		flag = scene.cam.captureFlagInstance;
		one = CamScript.kars[0];
		int lives = one.score;
		one.transform.position = flag.transform.position;
		scene.Frames(60);
		Assert.Equal(0, flag.followTarget);
		Assert.Equal(lives, one.score);

		// With teams on, the points of kars[0] also go to heatScore, because the carrier is not on
		// the chill team.
		scene = Game.Start(1, () => CamScript.mutators[3] = CamScript.teamEnabled = true, PlayerKey.K1, PlayerKey.K2);
		flag = scene.cam.captureFlagInstance;
		one = CamScript.kars[0];
		one.transform.position = flag.transform.position;
		scene.Frames(60);
		Assert.True(one.score >= 1);
		Assert.Equal(one.score, CamScript.heatScore);
		Assert.Equal(0, CamScript.chillScore);
		// The kar is dropped far below; once it is deactivated, the flag's Update clears
		// followTarget.
		one.transform.position = new Vector3(0, -60, 0);
		Game.Until(scene, 100, () => flag.followTarget < 0);
		Assert.False(one.gameObject.activeSelf);
	}
}

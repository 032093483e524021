// Driving a kar on its keys, bumping and exploding, through the example's scene and frame loop.
using UnityEngine;
using Xunit;

public class DrivingTests
{
	// K2 drives (W) across the level into K1, who stands at its spawn facing it (or drives too), until they touch.
	static void Bump(KarScene scene, params KeyCode[] keys)
	{
		foreach (var k in keys) Input.SetKey(k, true);
		// Runs at most 600 frames and stops as soon as the two kars are within TouchDistance. The
		// keys are then released so that later frames do not keep driving, and the assert tells a
		// real touch apart from a timeout.
		for (int f = 0; f < 600 && Vector3.Distance(CamScript.kars[0].transform.position, CamScript.kars[1].transform.position) > KarScene.TouchDistance; f++) scene.Frame();
		foreach (var k in keys) Input.SetKey(k, false);
		Assert.True(Vector3.Distance(CamScript.kars[0].transform.position, CamScript.kars[1].transform.position) <= KarScene.TouchDistance);
	}

	// K1 reverses off the level and explodes; the delayed ding is then given its time.
	static void FallOff(KarScene scene)
	{
		Game.HoldUntilGone(scene, CamScript.kars[0], KeyCode.DownArrow, 400);
		Assert.False(CamScript.kars[0].gameObject.activeSelf);
		scene.Frames(30);
	}

	// K2 is put right behind K1, both facing out of the level, and drives (W) into K1's rear.
	static Vector3 RamFromBehind(KarScene scene)
	{
		KarScript k1 = CamScript.kars[0], k2 = CamScript.kars[1];
		// Horizontal unit vector from the level centre through K1, so facing along it means facing
		// the nearest rim.
		Vector3 outward = new Vector3(k1.transform.position.x, 0, k1.transform.position.z).normalized;
		k1.transform.rotation = k2.transform.rotation = Quaternion.LookRotation(outward);
		// Putting K2 15 units behind K1 on the same heading makes the W drive in Bump hit K1's
		// rear instead of head on.
		k2.transform.position = k1.transform.position - outward * 15;
		Bump(scene, KeyCode.W);
		return outward;
	}

	/// <summary>
	/// Signed speed along dir: positive when moving along it, negative when moving against it.
	/// </summary>
	static float Along(KarScript kar, Vector3 dir) => Vector3.Dot(kar.rigidbody.velocity, dir);
	/// <summary>
	/// The y of the cross product is positive for a right turn. For example, from = (0,0,1) with
	/// forward = (1,0,0) gives y = 1·1 − 0·0 = 1, and turning left gives the opposite sign.
	/// </summary>
	static float Turned(Vector3 from, KarScript kar) => Vector3.Cross(from, kar.transform.forward).y;

	[Fact]
	public void KeyboardKarDrivesBrakesReversesTurnsAndBoosts()
	{
		var scene = Game.Start(1, PlayerKey.K1, PlayerKey.K2);
		var kar = CamScript.kars[0];
		Vector3 start = kar.transform.position, ahead = kar.transform.forward;
		scene.Hold(50, KeyCode.UpArrow);
		Assert.True(Vector3.Dot(kar.transform.position - start, ahead) > 20);
		float top = Along(kar, ahead);
		Assert.True(top > 40);
		// Ten frames of reverse only brake: the speed along the original heading stays positive
		// but drops at least 10 below the top speed. Forty more frames make it go backwards faster
		// than 20.
		scene.Hold(10, KeyCode.DownArrow);
		Assert.InRange(Along(kar, ahead), 1, top - 10);
		scene.Hold(40, KeyCode.DownArrow);
		Assert.True(Along(kar, ahead) < -20);
		scene.Hold(30, KeyCode.Space);
		Assert.Equal(0, kar.wheelSpeed);
		Assert.True(kar.rigidbody.velocity.magnitude < 5);

		ahead = kar.transform.forward;
		scene.Hold(40, KeyCode.UpArrow, KeyCode.LeftArrow);
		Assert.True(Turned(ahead, kar) < -0.2f);
		ahead = kar.transform.forward;
		scene.Hold(40, KeyCode.UpArrow, KeyCode.RightArrow);
		Assert.True(Turned(ahead, kar) > 0.2f);

		// Holding boost builds wheelHeat over both 10-frame windows, and releasing it must add
		// more than 100 to forward speed in one frame, with boostPower at 40.25 and time not
		// slowed.
		Input.SetKey(KeyCode.RightShift, true);
		scene.Frames(10);
		float heat = kar.wheelHeat;
		scene.Frames(10);
		Assert.True(kar.wheelHeat > heat && heat > 0);
		float speed = Along(kar, kar.transform.forward);
		Input.SetKey(KeyCode.RightShift, false);
		scene.Frame();
		Assert.True(Along(kar, kar.transform.forward) > speed + 100);
		Assert.Equal(40.25f, kar.boostPower, 2);
		Assert.Equal(1, Time.timeScale);

		// Flipping the kar over (180° about z) gives pMatDown after one frame and pMatUp after the
		// next.
		kar.transform.rotation = Quaternion.Euler(0, 0, 180);
		scene.Frame();
		Assert.Same(kar.pMatDown, kar.collider.material);
		scene.Frame();
		Assert.Same(kar.pMatUp, kar.collider.material);
	}

	[Fact]
	public void HotRimHeatsTheKarUntilItExplodesAndAKarOffTheLevelFallsAndExplodes()
	{
		var scene = Game.Start(1, PlayerKey.K1, PlayerKey.K2);
		var kar = CamScript.kars[0];
		Input.SetKey(KeyCode.DownArrow, true);
		// Reverses until K1 is at a radius of 262, then brakes with Space so it sits on the rim.
		// The peak heat is tracked until the kar disappears.
		for (int i = 0; i < 300 && kar.transform.position.magnitude < 262; i++) scene.Frame();
		Input.SetKey(KeyCode.DownArrow, false);
		Input.SetKey(KeyCode.Space, true);
		float heat = 0;
		for (int i = 0; i < 150 && kar.gameObject.activeSelf; i++) { scene.Frame(); heat = Mathf.Max(heat, kar.heatFactor); }
		Input.SetKey(KeyCode.Space, false);
		Assert.False(kar.gameObject.activeSelf);
		Assert.True(heat > 0.95f);
		// The kar must have exploded while still on the level, within radius 300 and above y = 0.
		// After it respawns, the reverse off the edge ends below y = -25.
		Assert.True(kar.transform.position.magnitude < 300 && kar.transform.position.y > 0);

		for (int i = 0; i < 300 && !kar.gameObject.activeSelf; i++) scene.Frame();
		scene.Frames(5);
		FallOff(scene);
		Assert.True(kar.transform.position.y < -25);
	}

	[Fact]
	public void BoostFiresOnlyWhenChargedSlowMoSlowsTimeAndOverchargingOverheats()
	{
		var scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2);
		// mutators[1] enables slow motion: a single frame of boost already lowers timeScale to
		// 0.1–0.2, and 100 frames later it is back to 1.
		CamScript.mutators[1] = true;
		Game.Play(scene);
		var kar = CamScript.kars[0];
		scene.Hold(1, KeyCode.RightShift);
		scene.Frame();
		Assert.InRange(Time.timeScale, 0.1f, 0.2f);
		float speed = kar.rigidbody.velocity.magnitude;
		scene.Hold(20, KeyCode.RightShift);
		scene.Frames(20);
		// After the 20-frame charge, boostPower must be between 41 and 59. Speed must not exceed
		// the value read before the charge, and wheelHeat must be back at 0.
		Assert.InRange(kar.boostPower, 41, 59);
		Assert.True(kar.rigidbody.velocity.magnitude <= speed);
		Assert.Equal(0, kar.wheelHeat);
		scene.Frames(100);
		Assert.Equal(1, Time.timeScale);

		// Holding boost for up to 600 frames must overheat the kar until it explodes.
		Game.HoldUntilGone(scene, kar, KeyCode.RightShift, 600);
		Assert.False(kar.gameObject.activeSelf);
	}

	[Fact]
	public void OpponentsBumpCreditsItWithTheVictimsExplosion()
	{
		var scene = Game.Start(1, PlayerKey.K1, PlayerKey.K2);
		KarScript k1 = CamScript.kars[0], k2 = CamScript.kars[1];
		Bump(scene, KeyCode.W);
		// K2 drove into K1, so K2 is recorded as the aggressor. K1's fall then gives K2 the point
		// and leaves K1 at 0.
		Assert.Same(k2, k1.lastAggressor);
		FallOff(scene);
		Assert.Equal(1, k2.score);
		Assert.Equal(0, k1.score);
	}

	[Fact]
	public void CreditLapsesAndATeammatesBumpGivesNone()
	{
		var scene = Game.Start(1, PlayerKey.K1, PlayerKey.K2);
		KarScript k1 = CamScript.kars[0], k2 = CamScript.kars[1];
		Bump(scene, KeyCode.W);
		// 150 frames after the bump the credit has lapsed, so K1's fall counts against itself (-1)
		// and K2 gains nothing.
		scene.Frames(150);
		Assert.Null(k1.lastAggressor);
		FallOff(scene);
		Assert.Equal(0, k2.score);
		Assert.Equal(-1, k1.score);

		scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2);
		CamScript.teamEnabled = true;
		// Puts K2 on the non-chill side. Both kars drive at each other, no aggressor is recorded,
		// and heatScore drops to -1.
		CamScript.kars[1].teamChill = false;
		CamScript.kars[1].teamColourChoice = 0;
		Game.Play(scene);
		k1 = CamScript.kars[0]; k2 = CamScript.kars[1];
		Bump(scene, KeyCode.W, KeyCode.UpArrow);
		Assert.Null(k1.lastAggressor);
		FallOff(scene);
		Assert.Equal(0, k2.score);
		Assert.Equal(-1, CamScript.heatScore);
	}

	[Fact]
	public void TeamScoresAndLivesMoveWithTheVictimsExplosion()
	{
		var scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2);
		CamScript.teamEnabled = true;
		Game.Play(scene);
		KarScript k1 = CamScript.kars[0], k2 = CamScript.kars[1];
		Bump(scene, KeyCode.W);
		FallOff(scene);
		Assert.Equal(1, k2.score);
		Assert.Equal(1, CamScript.chillScore);
		Assert.Equal(0, CamScript.heatScore);

		scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2);
		CamScript.teamEnabled = true;
		CamScript.victory = 1;
		// With victory = 1 and lifeChoice = 1, the same bump and fall are expected to leave K1
		// with 2 lives and 2 points, heat at 2, and K2 and chill at 3.
		scene.cam.lifeChoice = 1;
		Game.Play(scene);
		k1 = CamScript.kars[0]; k2 = CamScript.kars[1];
		Bump(scene, KeyCode.W);
		FallOff(scene);
		Assert.Equal(2, k1.lives);
		Assert.Equal(2, k1.score);
		Assert.Equal(2, CamScript.heatScore);
		Assert.Equal(3, k2.score);
		Assert.Equal(3, CamScript.chillScore);
	}

	[Fact]
	public void WeakSpotKillsOnARearHitByAnOpponentAndTheBlastPushesKarsAndBall()
	{
		var scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2);
		CamScript.mutators[0] = true;
		Game.Play(scene);
		KarScript k1 = CamScript.kars[0], k2 = CamScript.kars[1];
		// With only the weak-spot mutator on, the head-on bump from Bump kills neither kar.
		Bump(scene, KeyCode.W);
		Assert.True(k1.gameObject.activeSelf && k2.gameObject.activeSelf);

		scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2);
		CamScript.mutators[0] = CamScript.mutators[2] = true;
		Game.Play(scene);
		k1 = CamScript.kars[0]; k2 = CamScript.kars[1];
		var ball = CamScript.ballInstance;
		Vector3 ballAt = ball.transform.position, ballBefore = ball.rigidbody.velocity;
		var outward = RamFromBehind(scene);
		Assert.False(k1.gameObject.activeSelf);
		// The rear hit kills K1. The blast throws K2 back inward at over 50 and pushes the ball
		// away from where K1 was by more than 5.
		Assert.True(Vector3.Dot(k2.rigidbody.velocity, outward) < -50);
		Assert.True(Vector3.Dot(ball.rigidbody.velocity - ballBefore, (ballAt - k1.transform.position).normalized) > 5);
		scene.Frames(30);
		Assert.Equal(1, k2.score);

		scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2);
		CamScript.mutators[0] = CamScript.teamEnabled = true;
		CamScript.kars[1].teamChill = false;
		CamScript.kars[1].teamColourChoice = 0;
		Game.Play(scene);
		// With teams on and K2 on the non-chill side, the same rear ram leaves K1 alive.
		RamFromBehind(scene);
		Assert.True(CamScript.kars[0].gameObject.activeSelf);

		scene = Game.Choose(4, PlayerKey.K1, PlayerKey.K2);
		CamScript.mutators[0] = true;
		Game.Play(scene);
		k1 = CamScript.kars[0];
		ball = CamScript.ballInstance;
		outward = new Vector3(k1.transform.position.x, 0, k1.transform.position.z).normalized;
		k1.transform.rotation = Quaternion.LookRotation(outward);
		// In mode 4 the ball placed 10 behind K1 and sent outward at 40 also triggers the weak
		// spot within 30 frames.
		ball.transform.position = k1.transform.position - outward * 10 + Vector3.up * 2;
		ball.rigidbody.velocity = outward * 40;
		for (int i = 0; i < 30 && k1.gameObject.activeSelf; i++) scene.Frame();
		Assert.False(k1.gameObject.activeSelf);
	}
}

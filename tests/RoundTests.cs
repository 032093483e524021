// Round end and respawn (CamScript.FixedUpdate, spawnPos) and match results (postGameToResults).
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
	/// <summary>
	/// Index i here is also the id that the winner assertions compare against, so Kar(2) winning
	/// shows up as winnerId 2.
	/// </summary>
	static KarScript Kar(int i) => CamScript.kars[i];

	// Starts a round of the mode with the rule choices the rules screen would set.
	static KarScene Begin(int mode, int victory, bool teams, params PlayerKey[] players)
	{
		// The rules callback runs after Choose and before Play, so victory and teamEnabled are in
		// place when "play >" is clicked and the round is set up with them.
		return Game.Start(mode, () => { CamScript.victory = victory; CamScript.teamEnabled = teams; }, players);
	}

	// The given kars explode in one frame, then the round's results run their course.
	static void Explode(KarScene scene, int frames, params int[] kars)
	{
		// Every listed kar explodes before any frame runs, so their losses land in the same frame;
		// that is how these tests make a tie.
		foreach (var i in kars) Kar(i).explode();
		scene.Frames(frames);
	}

	[Fact]
	public void ShowdownLastKarStandingWins()
	{
		var scene = Game.Start(0, PlayerKey.K1, PlayerKey.K2, PlayerKey.K3);
		// Kar(0) is driven with Up until it is inactive, and the ten frames after that let the
		// round logic see the loss while two kars remain.
		Game.HoldUntilGone(scene, Kar(0), KeyCode.UpArrow, 600);
		scene.Frames(10);
		Assert.False(Kar(0).gameObject.activeSelf);
		Assert.Equal(0, Kar(0).lives);
		Assert.False(CamScript.roundOver);
		// Once Kar(1) is gone only Kar(2) is left, and two frames are enough for the round to end
		// in its favour.
		Explode(scene, 2, 1);
		Assert.True(CamScript.roundOver);
		Assert.Equal(2, CamScript.winnerId);
	}

	[Fact]
	public void ShowdownAllGoneIsATieAndTheNextRoundStarts()
	{
		var scene = Begin(0, 0, false, PlayerKey.K1, PlayerKey.K2);
		int round = CamScript.roundNum;
		Explode(scene, 2, 0, 1);
		Assert.True(CamScript.roundOver);
		Assert.Equal(-1, CamScript.winnerId);
		// The 200 frames after the tie cover the results and the start of the next round; a tie
		// credits no kar, so both roundsWon stay 0.
		scene.Frames(200);
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.Equal(round + 1, CamScript.roundNum);
		Assert.All(new[] {0, 1}, i => Assert.Equal(0, Kar(i).roundsWon));
		Assert.All(new[] {0, 1}, i => Assert.True(Kar(i).gameObject.activeSelf && Kar(i).lives == 1));
	}

	[Fact]
	public void LivesRespawnOnTheFreestPointEliminatedStayOutAndATieRevivesTheLastToDie()
	{
		// lifeChoice lives on the camera instance rather than in a static, so this setup uses
		// Choose and Play directly instead of Begin.
		var scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2, PlayerKey.K3);
		CamScript.victory = 1;
		scene.cam.lifeChoice = 1;
		scene.Play();
		scene.Frames(200);
		Explode(scene, 150, 0);
		Assert.True(Kar(0).gameObject.activeSelf);
		Assert.Equal(2, Kar(0).lives);
		var level = scene.cam.levelTransform[0];
		// Room(p) is the horizontal distance from p to the nearer of the two other kars; the
		// freest spawn point has the largest Room.
		float Room(Vector3 p) => Mathf.Min(Flat(p, Kar(1).transform.position), Flat(p, Kar(2).transform.position));
		// Spawn points are the vertices of the first level's spawn mesh, moved into world space by
		// the level's transform.
		var points = scene.cam.levelSpawnMesh[0].vertices.Select(v => level.TransformPoint(v)).ToArray();
		Assert.Contains(points, p => Flat(p, Kar(0).transform.position) < 0.01f);
		// The 5-unit slack lets the other kars drift during the 150 frames after the respawn point
		// was picked.
		Assert.InRange(Room(Kar(0).transform.position), points.Max(Room) - 5, float.MaxValue);

		// With lifeChoice 1 a kar starts with 3 lives (see Kar(0) going from 3 to 2), so three
		// explosions eliminate Kar(1).
		for (int n = 0; n < 3; n++) Explode(scene, 150, 1);
		Assert.Equal(0, Kar(1).lives);
		Assert.False(Kar(1).gameObject.activeSelf);
		// The last wait is only 30 frames, so the round end is checked while Kar(0) is still the
		// only kar standing.
		for (int n = 0; n < 3; n++) Explode(scene, n < 2 ? 150 : 30, 2);
		Assert.True(CamScript.roundOver);
		Assert.Equal(0, CamScript.winnerId);

		// In a fresh run Kar(0) dies first and Kar(1) and Kar(2) die together, so the two of them
		// are the last to die and are revived while Kar(0) stays out.
		scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2, PlayerKey.K3);
		CamScript.victory = 1;
		scene.Play();
		scene.Frames(200);
		Explode(scene, 50, 0);
		Explode(scene, 150, 1, 2);
		Assert.False(CamScript.roundOver);
		Assert.False(Kar(0).gameObject.activeSelf);
		Assert.All(new[] {1, 2}, i => Assert.True(Kar(i).gameObject.activeSelf && Kar(i).lives == 1));
	}

	/// <summary>
	/// Height is ignored, so a kar resting above a spawn vertex still counts as on it.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;

	[Fact]
	public void TimeLimitHighestScoreWinsATieGoesToOvertime()
	{
		foreach (var teams in new[] {false, true})
		{
			var scene = Begin(1, 0, teams, PlayerKey.K1, PlayerKey.K2);
			// Neither kar scores, so the scores are tied when time runs out; overtime begins
			// between 2900 and 3000 frames after the countdown.
			scene.Frames(2900);
			Assert.False(scene.cam.overtime);
			scene.Frames(100);
			Assert.True(scene.cam.overtime);
			Assert.False(CamScript.roundOver);
			Explode(scene, 30, 0);
			Assert.True(CamScript.roundOver);
			Assert.Equal(1, CamScript.winnerId);
		}
	}

	[Fact]
	public void ScoreLimitFirstToReachItWinsATieRaisesIt()
	{
		var scene = Begin(1, 2, false, PlayerKey.K1, PlayerKey.K2, PlayerKey.K3);
		// The tie at 5 raises the limit to 6 after one frame, so Kar(2) then needs 6 to win.
		Kar(0).score = Kar(2).score = 5;
		scene.Frame();
		Assert.False(CamScript.roundOver);
		Assert.Equal(6, CamScript.scoreLimit);
		Kar(2).score = 6;
		scene.Frame();
		Assert.True(CamScript.roundOver);
		Assert.Equal(2, CamScript.winnerId);
	}

	[Fact]
	public void TeamLivesRespawnWhileTheTeamHasLivesAndEndWhenItHasNone()
	{
		var scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2, PlayerKey.K3, PlayerKey.K4);
		CamScript.teamEnabled = true;
		CamScript.victory = 1;
		scene.cam.lifeChoice = 1;
		scene.Play();
		scene.Frames(200);
		Explode(scene, 150, 0);
		// Exploding Kar(0) once sets heatScore to 2, and Kar(0) respawns on the negative-x side of
		// the level.
		Assert.Equal(2, CamScript.heatScore);
		Assert.True(Kar(0).gameObject.activeSelf && Kar(0).transform.position.x < 0);
		Explode(scene, 150, 0);
		Assert.Equal(1, Kar(0).lives);
		Assert.False(Kar(0).gameObject.activeSelf);
		// Kar(0) is already out, so exploding Kar(2) ends the round with winnerId 1.
		Explode(scene, 50, 2);
		Assert.True(CamScript.roundOver);
		Assert.Equal(1, CamScript.winnerId);
	}

	[Fact]
	public void TheRoundWinnerCountsAndTheMatchEndsInVictoryUnderItsColours()
	{
		var scene = Game.Choose(0, PlayerKey.K1, PlayerKey.K2, PlayerKey.K3);
		// With roundsChoice 1 the match ends when Kar(2) reaches two round wins. Each 400-frame
		// wait covers the results and the restart.
		scene.cam.roundsChoice = 1;
		scene.Play();
		scene.Frames(200);
		Explode(scene, 400, 0, 1);
		Assert.Equal(1, Kar(2).roundsWon);
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.All(new[] {0, 1, 2}, i => Assert.True(Kar(i).gameObject.activeSelf));
		Explode(scene, 400, 0, 1);
		Assert.Equal(2, Kar(2).roundsWon);
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(2, CamScript.winnerId);
		// The winner's colours are compared to within 0.001 per channel.
		var flag = scene.cam.flagInstance.renderer.material.GetColor("_Colour1");
		Assert.Equal(0.0835f, flag.r, 0.001f);
		Assert.Equal(0.5f, flag.g, 0.001f);
		Assert.Equal(0.1671f, flag.b, 0.001f);
	}

	[Fact]
	public void WinByTwoNeedsTwoRoundsOverTheRunnerUp()
	{
		var scene = Game.Choose(0, PlayerKey.K1, PlayerKey.K2);
		scene.cam.winByTwo = true;
		scene.Play();
		scene.Frames(200);
		// The losers 1, 0, 1 leave Kar(0) ahead 2 to 1, which is still short of a two-round lead,
		// so the match goes on until the fourth round makes it 3 to 1.
		foreach (var loser in new[] {1, 0, 1})
		{
			Explode(scene, 400, loser);
			Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		}
		Explode(scene, 400, 1);
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(3, Kar(0).roundsWon);
		Assert.Equal(0, CamScript.winnerId);
	}

	[Fact]
	public void TheNextRoundStartsAfreshForLivesAndTeams()
	{
		var scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2);
		CamScript.victory = 1;
		scene.cam.roundsChoice = 1;
		scene.Play();
		scene.Frames(200);
		// One round win does not end the match here, and both kars come back with a single life
		// each for the next round.
		Explode(scene, 400, 1);
		Assert.Equal(1, Kar(0).roundsWon);
		Assert.False(CamScript.roundOver);
		Assert.All(new[] {0, 1}, i => Assert.True(Kar(i).gameObject.activeSelf && Kar(i).lives == 1));

		scene = Begin(1, 2, true, PlayerKey.K1, PlayerKey.K2);
		scene.cam.roundsChoice = 1;
		// chillScore is written directly instead of scoring goals; 400 frames later that team has
		// won the round.
		CamScript.chillScore = 5;
		scene.Frames(400);
		Assert.Equal(1, CamScript.chillRoundsWon);
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.False(CamScript.roundOver);
		CamScript.chillScore = 5;
		scene.Frames(400);
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(1, CamScript.winnerId);
		Assert.Equal(new Color(0, 0.35f, 0.694f), scene.cam.flagInstance.renderer.material.GetColor("_Colour1"));
	}
}

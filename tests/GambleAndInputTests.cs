// The Gamble screen driven with the mouse, and the key bindings and input of KarInput.
using System;
using UnityEngine;
using Xunit;

public class GambleAndInputTests
{
	/// <summary>
	/// Bid-panel rects relative to the panel group: two half-width buttons on one row, then
	/// full-width rows below them.
	/// </summary>
	static readonly Rect Minus = new Rect(25, 80, 200, 80), Plus = new Rect(225, 80, 200, 80), PlaceBid = new Rect(25, 240, 400, 80),
		Pass = new Rect(25, 320, 400, 80), Restart = new Rect(25, 480, 400, 80), EndRound = new Rect(25, 560, 400, 80);

	// Where GUIGamble draws a rect of its bid panel (group at 880 + offset, 200), through the GUI.matrix it drew with.
	static Vector3 Bid(KarScene scene, Rect r)
	{
		// With offset factor 0 and an identity matrix, PlaceBid maps to x = 880 + 25 + 400/2 =
		// 1105 and y = 200 + 240 + 80/2 = 480, before the flip to mouse coordinates.
		var p = GUI.matrix.MultiplyPoint3x4(new Vector3(880 + scene.cam.gambleMenuOffsetConst * scene.cam.gambleMenuOffsetFactor + r.x + r.width / 2, 200 + r.y + r.height / 2, 0));
		return new Vector3(p.x, Screen.height - p.y, 0);
	}

	static void Hold(KarScene scene, Rect r, Func<bool> until)
	{
		Input.mousePosition = Bid(scene, r);
		Input.SetMouseButton(0, true);
		// Keeps the button down for up to 500 frames, until the condition holds. One frame after
		// release lets the GUI see the button up.
		for (int i = 0; i < 500 && !until(); i++) scene.Frame();
		Input.SetMouseButton(0, false);
		scene.Frame();
	}

	// Two or more human kars, the ante given and the bid panel in place.
	static KarScene Gamble(params PlayerKey[] players)
	{
		var scene = Game.Choose(3, players);
		scene.Play();
		// Waits until the results are hidden and the panel has slid fully in (offset factor 0), so
		// the rect positions from Bid hold.
		Game.Until(scene, 500, () => !scene.cam.gambleResults && scene.cam.gambleMenuOffsetFactor == 0);
		return scene;
	}

	// The bidder raises the bid to at least `bid` by holding +, places it, and the other humans pass.
	static KarScript BidAndPass(KarScene scene, int bid, int passers = 1)
	{
		var cam = scene.cam;
		int bidder = cam.gambleBetter;
		Hold(scene, Plus, () => cam.gambleValues[bidder] >= bid);
		int value = cam.gambleValues[bidder];
		// The first click only asks for confirmation and the target stays unchanged. The second
		// click makes the bidder the target with its value.
		scene.Click(Bid(scene, PlaceBid));
		Assert.NotEqual(bidder, cam.gambleTarget);
		scene.Click(Bid(scene, PlaceBid));
		Assert.Equal(bidder, cam.gambleTarget);
		Assert.Equal(value, cam.targetValue);
		// Each passer needs two clicks. After all have passed, play starts with timeLimit equal to
		// the bid, and the bidder's kar is found through targetIndices.
		for (int i = 0; i < passers; i++)
		{
			scene.Click(Bid(scene, Pass));
			scene.Click(Bid(scene, Pass));
		}
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.Equal(value, cam.timeLimit);
		return CamScript.kars[CamScript.targetIndices[bidder]];
	}

	[Fact]
	public void AnteBidPassAndASurvivedBidCountsItsPointsUpToTheWinValue()
	{
		var scene = Gamble(PlayerKey.K1, PlayerKey.K2);
		Assert.Equal(scene.cam.gambleAnte, scene.cam.targetValue);
		Assert.NotEqual(scene.cam.gambleTarget, scene.cam.gambleBetter);
		Assert.InRange(scene.cam.gambleTarget, 0, 1);
		var kar = BidAndPass(scene, scene.cam.gambleWinValue);
		int bid = (int)scene.cam.timeLimit;
		// The bid must exceed the ante by more than 2. Surviving it must give exactly that score,
		// the win and 1 round.
		Assert.True(bid > scene.cam.gambleAnte + 2);
		Game.Until(scene, 4000, () => CamScript.mainMenu == MenuState.Victory);
		Assert.Equal(bid, kar.score);
		Assert.Equal((int)kar.inputId, CamScript.winnerId);
		Assert.Equal(1, kar.roundsWon);
	}

	[Fact]
	public void TwoKarsAtTheWinValueInOneFrameGiveOneWinnerOneRound()
	{
		var scene = Gamble(PlayerKey.K1, PlayerKey.K2);
		// Both kars reach the win value in the same frame, but only kar 0 is named winner and gets
		// the round.
		CamScript.kars[0].score = CamScript.kars[1].score = scene.cam.gambleWinValue;
		scene.Frame();
		Assert.Equal(0, CamScript.winnerId);
		Assert.Equal(1, CamScript.kars[0].roundsWon);
		Assert.Equal(0, CamScript.kars[1].roundsWon);
	}

	[Fact]
	public void ADeadBidderLosesTheBidAndTheLastHumanAboveTheLossValueWins()
	{
		var scene = Gamble(PlayerKey.K1, PlayerKey.K2);
		var kar = BidAndPass(scene, -scene.cam.gambleLossValue);
		int bid = (int)scene.cam.timeLimit;
		var other = CamScript.kars[1 - (int)kar.inputId];
		// Holds the bidder's own forward key so that it drives off the level. Play continues after
		// it dies, the bidder ends at -bid, and the other kar wins with 0.
		Input.SetKey(kar.inputId == PlayerKey.K1 ? KeyCode.UpArrow : KeyCode.W, true);
		Game.Until(scene, 4000, () => !kar.gameObject.activeSelf);
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Game.Until(scene, 4000, () => CamScript.mainMenu == MenuState.Victory);
		Assert.Equal(-bid, kar.score);
		Assert.Equal(0, other.score);
		Assert.Equal((int)other.inputId, CamScript.winnerId);
	}

	[Fact]
	public void ABidLostToTheLossValueWithHumansLeftGivesANewAnteWithTheBidPanelHidden()
	{
		var scene = Gamble(PlayerKey.K1, PlayerKey.K2, PlayerKey.K3);
		var kar = BidAndPass(scene, -scene.cam.gambleLossValue, 2);
		// The Up binding stored for the bidder is cast to a KeyCode. With two humans left, a new
		// ante begins with the results shown and no "place bid" button drawn.
		Game.HoldUntilGone(scene, kar, (KeyCode)KarInput.configuredKeys[(int)kar.inputId, (int)KarKey.Up], 4000);
		Game.Until(scene, 4000, () => scene.cam.givingAnte);
		Assert.True(scene.cam.gambleResults);
		Assert.DoesNotContain("place bid", GUI.drawnText);
		Assert.True(kar.score <= scene.cam.gambleLossValue);
	}

	[Fact]
	public void ConfirmsNeedASecondPressMinusStopsAboveTheTargetBotsDoNotBidRestartAndEndRound()
	{
		var scene = Gamble(PlayerKey.K1, PlayerKey.B1, PlayerKey.K2);
		var cam = scene.cam;
		int bidder = cam.gambleBetter, target = cam.gambleTarget;
		// The bot in slot 1 is never picked as bidder or target.
		Assert.NotEqual(1, bidder);
		Assert.NotEqual(1, target);
		Hold(scene, Plus, () => cam.gambleValues[bidder] >= cam.targetValue + 4);
		int frames = 0;
		// Holds minus for 150 frames after raising to target + 4: the value stops at target + 1
		// and the minus label is no longer drawn.
		Hold(scene, Minus, () => ++frames > 150);
		Assert.Equal(cam.targetValue + 1, cam.gambleValues[bidder]);
		Assert.DoesNotContain("-", GUI.drawnText);

		scene.Click(Bid(scene, PlaceBid));
		scene.Click(Bid(scene, Pass));
		// Pressing pass between the two place-bid clicks does not finish the bid: the target stays
		// the same, the confirm prompt shows, and the bidder is not marked as passed.
		scene.Click(Bid(scene, PlaceBid));
		Assert.Equal(target, cam.gambleTarget);
		Assert.Contains("really place bid?", GUI.drawnText);
		Assert.False(cam.gamblePassed[bidder]);

		scene.Click(Bid(scene, Restart));
		Assert.False(cam.gambleResults);
		// Restart and EndRound each need two clicks as well. The second restart gives a new ante
		// with no target, and the second EndRound returns to player select with the level switched
		// off.
		scene.Click(Bid(scene, Restart));
		Assert.True(cam.givingAnte);
		Assert.Equal(-1, cam.gambleTarget);
		Game.Until(scene, 500, () => !cam.gambleResults && cam.gambleMenuOffsetFactor == 0);
		scene.Click(Bid(scene, EndRound));
		Assert.Equal(MenuState.Gambling, CamScript.mainMenu);
		scene.Click(Bid(scene, EndRound));
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		Assert.False(cam.thisLevel.activeSelf);
	}

	[Fact]
	public void DefaultKeysPadsAndBotsDriveTheirKars()
	{
		var scene = Game.Start(1, PlayerKey.K1, PlayerKey.K2, PlayerKey.K3, PlayerKey.K4, PlayerKey.G1, PlayerKey.B1);
		var bot = CamScript.kars[(int)PlayerKey.B1];
		Assert.True(Vector3.Distance(bot.transform.position, new Vector3(-200, 1, 0)) > 10);
		// These four keys drive the four keyboard kars and the pad button drives the pad kar, so
		// each of the first five kars reports a drive input of 1.
		foreach (var key in new[] {KeyCode.UpArrow, KeyCode.W, KeyCode.I, KeyCode.Home}) Input.SetKey(key, true);
		Input.SetButton("0button1", true);
		Input.SetAxis("1axis1", -0.65f);
		scene.Frames(2);
		for (int i = 0; i < 5; i++) Assert.Equal(1, CamScript.kars[i].driveInput);
		var pad = CamScript.kars[(int)PlayerKey.G1];
		// An axis of -0.65 gives a turn of -0.25, 0.3 gives 0, and 0.95 gives full turn.
		Assert.Equal(-0.25f, pad.turnInput, 3);
		Input.SetAxis("1axis1", 0.3f);
		scene.Frames(2);
		Assert.Equal(0, pad.turnInput);
		Input.SetAxis("1axis1", 0.95f);
		scene.Frames(2);
		Assert.Equal(1, pad.turnInput);
	}

	[Fact]
	public void BoostAndPauseWorkDuringTheCountdownAndAPadPauseFiresOncePerPress()
	{
		var scene = Game.Choose(0, PlayerKey.K1, PlayerKey.G1);
		scene.Play();
		var kar = CamScript.kars[0];
		Input.SetKey(KeyCode.RightShift, true);
		scene.Frames(10);
		// Boost still heats the wheels while the countdown blocks input.
		Assert.True(KarInput.blocked);
		Assert.True(kar.wheelHeat > 0.1f);
		Input.SetButton("19button1", true);
		scene.Frames(4);
		Assert.Equal(MenuState.Paused, CamScript.mainMenu);
		Input.SetButton("19button1", false);
		scene.Frame();
		// After the button has been released for a frame, a new press resumes play.
		Input.SetButton("19button1", true);
		scene.Frame();
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
	}

	[Fact]
	public void SetKeyStoresBindingsThatLoadKeysRestoresOnANewStart()
	{
		Game.Choose(0, PlayerKey.K1, PlayerKey.G1);
		KarInput.SetKey(PlayerKey.K1, KarKey.Up, (int)KeyCode.U, true);
		KarInput.SetKey(PlayerKey.G1, KarKey.Up, 5, false);
		KarInput.SetKey(PlayerKey.G8, KarKey.Boost, 7, true);
		// A fresh build must reload the stored bindings. UpArrow no longer drives K1 and U does,
		// while the pad bindings answer on the axis and button names given.
		var scene = KarScene.Build();
		scene.Frame();
		Input.SetKey(KeyCode.UpArrow, true);
		Assert.Equal(0, KarInput.GetKey(PlayerKey.K1, KarKey.Up));
		Input.SetKey(KeyCode.U, true);
		Assert.Equal(1, KarInput.GetKey(PlayerKey.K1, KarKey.Up));
		Input.SetAxis("5axis1", 0.7f);
		Assert.Equal(0.7f, KarInput.GetKey(PlayerKey.G1, KarKey.Up));
		Input.SetButton("7button8", true);
		Assert.Equal(1, KarInput.GetKey(PlayerKey.G8, KarKey.Boost));
	}
}

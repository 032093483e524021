// The example: a player's session of KarBOOM on the stand-in.
// dotnet run --project play -- MODE PLAYERS... [OPTIONS...] [SECONDS]
// dotnet run --project play -- old      (the older kar controller, KarScriptBackup, driven with the arrow keys and space)
//   MODE     0 Showdown, 1 FreeForAll, 2 KingOfTheHill, 3 Gamble, 4 KarBall
//   PLAYERS  k1-k4 keyboards, g1-g8 pads, b1-b8 bots (bots drive themselves; the others stand idle)
//   OPTIONS  weakspot, slowmo, battleball, holdtheflag (mutators); time, lives, score (victory rule); teams
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		var scene = KarScene.Build();
		// One frame runs before any choice is made, so the scene's first frame is over before
		// Choose or the old-kar run starts.
		scene.Frame();
		if (args.Length > 0 && args[0] == "old")
		{
			OldKar(scene);
			return;
		}
		var players = new List<PlayerKey>();
		float seconds = 120;
		// The mode comes from the first argument, or 0 when there is none; a non-number there
		// makes int.Parse throw.
		int victory = 0, gameMode = int.Parse(args.Length > 0 ? args[0] : "0");
		bool teams = false;
		var mutators = new List<string> {"weakspot", "slowmo", "battleball", "holdtheflag"};
		var victories = new List<string> {"time", "lives", "score"};
		for (int i = 1; i < args.Length; i++)
		{
			string arg = args[i].ToLowerInvariant();
			// A token that starts with a digit sets the run length in seconds, and a later one
			// wins.
			if (char.IsDigit(arg[0])) seconds = float.Parse(arg);
			else if (mutators.Contains(arg)) CamScript.mutators[mutators.IndexOf(arg)] = true;
			else if (victories.Contains(arg)) victory = victories.IndexOf(arg);
			else if (arg == "teams") teams = true;
			else players.Add((PlayerKey)(int.Parse(arg.Substring(1)) - 1 + (arg[0] == 'g' ? 4 : arg[0] == 'b' ? 12 : 0)));
		}
		scene.Choose(gameMode, players.ToArray());
		// Choose has already set teamEnabled from the mode, so this only adds the teams option.
		CamScript.teamEnabled |= teams;
		CamScript.victory = victory;
		scene.cam.roundsChoice = 1;
		Console.WriteLine("KarBOOM: game mode " + (GameMode)gameMode + ", players " + string.Join(" ", players) + ", victory " + (Victories)victory);

		// The menu shown before the switch is remembered, so the first frame that shows
		// PlayerSelect is reported.
		MenuState shown = CamScript.mainMenu;
		bool roundOver = false;
		CamScript.mainMenu = MenuState.PlayerSelect;
		// The run lasts at most seconds × 50 frames (6000 for the default 120) and ends early once
		// the menu reaches Victory.
		for (int frame = 0; frame < seconds * 50 && CamScript.mainMenu != MenuState.Victory; frame++)
		{
			// The same click as KarScene.Play, pressed on frame 3 and released on frame 4. It is
			// done inline so that every frame passes through this loop's reporting.
			if (frame == 3)
			{
				Input.mousePosition = scene.ScreenPoint(KarScene.PlayButton);
				Input.SetMouseButton(0, true);
			}
			if (frame == 4) Input.SetMouseButton(0, false);
			scene.Frame();
			// Each menu change is printed with the text drawn on that frame.
			if (CamScript.mainMenu != shown)
			{
				shown = CamScript.mainMenu;
				Console.WriteLine("== " + shown + " (screen shows: " + string.Join(" | ", GUI.drawnText) + ")");
			}
			// Results print once, on the frame the round ends, since roundOver holds the previous
			// frame's value.
			if (CamScript.roundOver && !roundOver) Results(players);
			roundOver = CamScript.roundOver;
		}
		Console.WriteLine("== stopped at " + CamScript.mainMenu + " after " + Time.realtimeSinceStartup.ToString("0.0") + " s");
		Results(players);
	}

	static void OldKar(KarScene scene)
	{
		var kar = scene.OldKar();
		// Five 50-frame phases, each followed by a print of the kar's state; the first phase holds
		// no key.
		foreach (var (keys, what) in new[] {(new KeyCode[0], "rests"), (new[] {KeyCode.UpArrow}, "up"), (new[] {KeyCode.UpArrow, KeyCode.LeftArrow}, "up and left"), (new[] {KeyCode.Space}, "space"), (new[] {KeyCode.DownArrow}, "down")})
		{
			scene.Hold(50, keys);
			Console.WriteLine("old kar, " + what + ": position " + kar.transform.position + ", speed " + kar.rigidbody.velocity.magnitude.ToString("0.0") + ", wheels on the ground " + kar.numGroundContacts + ", screen shows: " + string.Join(" | ", GUI.drawnText));
		}
	}

	static void Results(List<PlayerKey> players)
	{
		foreach (var player in players)
		{
			var kar = CamScript.kars[(int)player];
			// A lives count above 1000000 is shown as "-".
			Console.WriteLine("   " + player + (CamScript.teamEnabled ? (kar.teamChill ? " chill" : " heat") : "") + ": score " + kar.score + ", lives " + (kar.lives > 1000000 ? "-" : kar.lives.ToString()) + ", rounds won " + kar.roundsWon);
		}
		if (CamScript.teamEnabled)
			Console.WriteLine("   teams: heat " + CamScript.heatScore + " (rounds " + CamScript.heatRoundsWon + "), chill " + CamScript.chillScore + " (rounds " + CamScript.chillRoundsWon + ")");
		// A negative winnerId is a tie. With teams, 1 means chill and any other value heat;
		// without teams, it is read as a PlayerKey.
		string winner = CamScript.winnerId < 0 ? "none (a tie)" : CamScript.teamEnabled ? (CamScript.winnerId == 1 ? "team chill" : "team heat") : ((PlayerKey)CamScript.winnerId).ToString();
		// The match end is checked first, then the round end; otherwise the round is still
		// running.
		if (CamScript.mainMenu == MenuState.Victory) Console.WriteLine("   match over: winner " + winner);
		else if (CamScript.roundOver) Console.WriteLine("   round " + CamScript.roundNum + " over: winner " + winner);
		else Console.WriteLine("   round " + CamScript.roundNum + " is still being played");
	}
}

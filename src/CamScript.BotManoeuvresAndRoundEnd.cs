/*
 * Drives computer-controlled kars and moves the game between menus, rounds and the victory screen.
 * Bot steering writes a target point into BotStates, and the turn coroutines press and release
 * channels of KarInput.botInputs over counted fixed updates, each ending by clearing channels 0,
 * 1, 4 and 5. DoMainMenu draws the top tab bar and, once play is pressed with enough players,
 * resets scores, spawns the chosen level and enters Playing or Gambling. giveRoundScores and
 * giveGameVictoryText run at round end to tally rounds won, decide whether the match is over, and
 * then show Victory or restart the kars. The loop counters i, j and k are class fields shared by
 * these methods.
 */
using System;
using UnityEngine;
public partial class CamScript : MonoBehaviour
{
	/// <summary>
	/// Shortens the bot's target to a speed-dependent reach, then pushes it sideways by the vector
	/// from the safety colour sampled at that point.
	/// </summary>
	public virtual void FlowAdjustTarget(int adjustedId)
	{
		Vector3 avoidance = default(Vector3);
		Color safetyColour = default(Color);
		float speedFactor = default(float);
		float distanceFactor = 0;
		Vector3 localTarget = default(Vector3);
		// Working in the kar's local space lets the length cap and the forward-axis removal below
		// be measured from the kar itself.
		localTarget = kars[BotStates[adjustedId].myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec);
		// Floors at 0.5, so a kar at rest or at half speed both use 0.5, and a kar at full wheel
		// speed uses 1.
		speedFactor = Mathf.Max(Mathf.Abs(kars[BotStates[adjustedId].myId].rigidbody.velocity.magnitude) / kars[BotStates[adjustedId].myId].maxWheelSpeed, 0.5f);
		// 0 at 5 units or closer, rising to 1 at 25 units; a target 15 units away gives 0.5, so
		// near targets get little or no avoidance.
		distanceFactor = Mathf.Clamp((localTarget.magnitude - 5f) * 0.05f, 0, 1f);
		// Caps reach at 100 / scale.x * speedFactor: at scale 1 and speedFactor 0.5 a target 80
		// units away is pulled in to 50.
		localTarget = localTarget.normalized * Mathf.Min(localTarget.magnitude, 100f / kars[BotStates[adjustedId].myId].transform.localScale.x * speedFactor);
		BotStates[adjustedId].targetVec = kars[BotStates[adjustedId].myId].transform.TransformPoint(localTarget);
		safetyColour = getSafetyColour(BotStates[adjustedId].targetVec);
		avoidance = ColourToVec(safetyColour);
		// Removes the component along the kar's forward axis, so avoidance only shifts the target
		// sideways or vertically.
		avoidance -= kars[BotStates[adjustedId].myId].transform.forward * Vector3.Dot(kars[BotStates[adjustedId].myId].transform.forward, avoidance);
		// Up to 150 units at full speed, scaled by the colour's alpha and by distanceFactor.
		avoidance = avoidance.normalized * 150f * speedFactor * safetyColour.a * distanceFactor;
		BotStates[adjustedId].targetVec += avoidance;
	}
	/// <summary>
	/// Sets the bot's target to the ball or to its chase victim, then stores the distance to that
	/// target in targetVec.y.
	/// </summary>
	public virtual void BotStraightChase(int adjustedId)
	{
		float distance;
		// The ball branch applies only in game mode 4 with mutator 3 off and ballActive above 0.9.
		if (gameMode == 4 && !mutators[3] && !(ballActive <= 0.9f))
		{
			BotStates[adjustedId].targetVec = ballInstance.transform.position;
			if (kars[BotStates[adjustedId].myId].teamChill)
			{
				// Moves the aim point 10 units past the ball, along the line from chillGoalPos (or
				// heatGoalPos) through the ball.
				BotStates[adjustedId].targetVec += (BotStates[adjustedId].targetVec - chillGoalPos).normalized * 10f;
			}
			else
			{
				BotStates[adjustedId].targetVec += (BotStates[adjustedId].targetVec - heatGoalPos).normalized * 10f;
			}
			distance = (kars[BotStates[adjustedId].myId].transform.position - BotStates[adjustedId].targetVec).magnitude;
		}
		else
		{
			// Leads the target by its velocity times 0.0045 per unit of distance beyond 7: at 107
			// units away the lead is 0.45 seconds of motion, and within 7 units there is none.
			BotStates[adjustedId].targetVec = kars[BotStates[adjustedId].targetId].transform.position + kars[BotStates[adjustedId].targetId].rigidbody.velocity * (Mathf.Max(0, (kars[BotStates[adjustedId].targetId].transform.position - kars[BotStates[adjustedId].myId].transform.position).magnitude - 7f) * 0.0045f);
			// The distance is taken before FlowAdjustTarget moves the point, so it reflects the
			// led position only.
			distance = (kars[BotStates[adjustedId].myId].transform.position - BotStates[adjustedId].targetVec).magnitude;
			FlowAdjustTarget(adjustedId);
		}
		// From here on, y holds the distance rather than a height, so readers of targetVec must
		// use only its x and z as a position.
		BotStates[adjustedId].targetVec.y = distance;
	}
	/// <summary>
	/// Differs from BotFull180 only in holding channel 0 at 0 rather than 1 while Bot180 runs.
	/// </summary>
	public virtual System.Collections.IEnumerator BotSafe180(int adjustedId, float dir)
	{
		KarInput.botInputs[adjustedId, 0] = 0;
		yield return StartCoroutine_Auto(Bot180(adjustedId, dir));
		KarInput.botInputs[adjustedId, 0] = 0;
		KarInput.botInputs[adjustedId, 1] = 0;
		KarInput.botInputs[adjustedId, 5] = 0;
		KarInput.botInputs[adjustedId, 4] = 0;
	}
	public virtual System.Collections.IEnumerator BotFull180(int adjustedId, float dir)
	{
		KarInput.botInputs[adjustedId, 0] = 1f;
		yield return StartCoroutine_Auto(Bot180(adjustedId, dir));
		KarInput.botInputs[adjustedId, 0] = 0;
		KarInput.botInputs[adjustedId, 1] = 0;
		KarInput.botInputs[adjustedId, 5] = 0;
		KarInput.botInputs[adjustedId, 4] = 0;
	}
	/// <summary>
	/// Holds a steering channel, adds channel 4 after 24 fixed updates, releases the steering after
	/// 72 more, then waits for friction to recover to 0.8 before clearing inputs.
	/// </summary>
	public virtual System.Collections.IEnumerator Bot180(int adjustedId, float dir)
	{
		// A dir of exactly 0 falls through to channel 3.
		if (!(dir <= 0))
			KarInput.botInputs[adjustedId, 2] = 1f;
		else
			KarInput.botInputs[adjustedId, 3] = 1f;
		yield return StartCoroutine_Auto(WaitForFixedUpdates(24));
		KarInput.botInputs[adjustedId, 4] = 1f;
		yield return StartCoroutine_Auto(WaitForFixedUpdates(72));
		KarInput.botInputs[adjustedId, 0] = 0;
		KarInput.botInputs[adjustedId, 2] = KarInput.botInputs[adjustedId, 3] = 0;
		while (kars[BotStates[adjustedId].myId].friction < 0.8f)
			yield return new WaitForFixedUpdate();
		KarInput.botInputs[adjustedId, 0] = 0;
		KarInput.botInputs[adjustedId, 1] = 0;
		KarInput.botInputs[adjustedId, 5] = 0;
		KarInput.botInputs[adjustedId, 4] = 0;
	}
	/// <summary>
	/// Drives channel 0 for 60 fixed updates, taps channel 5 when the kar is not yet near full
	/// speed, then turns in a random direction.
	/// </summary>
	public virtual System.Collections.IEnumerator BotForward180(int adjustedId)
	{
		KarInput.botInputs[adjustedId, 0] = 1f;
		KarInput.botInputs[adjustedId, 1] = 0;
		KarInput.botInputs[adjustedId, 2] = 0;
		KarInput.botInputs[adjustedId, 3] = 0;
		KarInput.botInputs[adjustedId, 5] = 0;
		KarInput.botInputs[adjustedId, 4] = 0;
		yield return StartCoroutine_Auto(WaitForFixedUpdates(60));
		// The tap happens if forward velocity is under 80% of wheelSpeed, or if wheelSpeed is
		// under 95% of maxWheelSpeed.
		if (Vector3.Dot(kars[BotStates[adjustedId].myId].rigidbody.velocity, kars[BotStates[adjustedId].myId].transform.forward) < kars[BotStates[adjustedId].myId].wheelSpeed * 0.8f || !(kars[BotStates[adjustedId].myId].wheelSpeed >= kars[BotStates[adjustedId].myId].maxWheelSpeed * 0.95f))
		{
			// Channel 0 is released for the tap only when friction is below 0.7.
			if (!(kars[BotStates[adjustedId].myId].friction >= 0.7f))
				KarInput.botInputs[adjustedId, 0] = 0;
			yield return StartCoroutine_Auto(BotTapBoost(adjustedId));
			yield return StartCoroutine_Auto(WaitForFixedUpdates(12));
			KarInput.botInputs[adjustedId, 0] = 1f;
			yield return StartCoroutine_Auto(WaitForFixedUpdates(24));
		}
		// Random.Range(-1, 1) picks the turn side; values of 0 or below use channel 3.
		yield return StartCoroutine_Auto(Bot180(adjustedId, UnityEngine.Random.Range(-1f, 1f)));
		KarInput.botInputs[adjustedId, 0] = 0;
		KarInput.botInputs[adjustedId, 1] = 0;
		KarInput.botInputs[adjustedId, 5] = 0;
		KarInput.botInputs[adjustedId, 4] = 0;
	}
	/// <summary>
	/// Holds channel 5 for a single frame, then waits one fixed update after releasing it.
	/// </summary>
	public virtual System.Collections.IEnumerator BotTapBoost(int adjustedId)
	{
		KarInput.botInputs[adjustedId, 5] = 1f;
		yield return null;
		KarInput.botInputs[adjustedId, 5] = 0;
		yield return new WaitForFixedUpdate();
	}
	public virtual void Main()
	{
	}
	public virtual System.Collections.IEnumerator DoMainMenu(int blank)
	{
		// The matrix saved here is restored on every exit path below, so later GUI drawing is not
		// left scaled.
		swapMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(new Vector3(offsetVec.x, 0, offsetVec.z), Quaternion.identity, scale);
		GUI.DrawTexture(new Rect(0, 0, 1440, 125), topTex);
		// Demo builds have no stage tab, so the back tab and the remaining tabs use wider
		// rectangles at shifted positions.
		if (!isDemo && GUIButton(new Rect(50, 0, 224, 80), new GUIContent("< back", "Change game mode, change settings, or just enjoy that lovely title screen.")) || isDemo && GUIButton(new Rect(50, 0, 268, 80), new GUIContent("< back", "Change game mode, find out more about KarBOOM, change settings, or just enjoy that lovely title screen.")))
			mainMenu = MenuState.MainMenu;
		// blank selects which tab is the current screen: it is drawn as a plain label instead of a
		// button (0 stage, 1 rules, 2 players, 3 mutators).
		if (!isDemo)
			if (blank == 0)
				GUI.Label(new Rect(274, 0, 223, 80), "stage", mainSkin.customStyles[19]);
			else if (GUIButton(new Rect(274, 0, 223, 80), new GUIContent("stage", "Where do you want to play?")))
				mainMenu = MenuState.LevelSelect;
		if (blank == 2)
			if (!isDemo)
				GUI.Label(new Rect(497, 0, 223, 80), "players", mainSkin.customStyles[19]);
			else
				GUI.Label(new Rect(318, 0, 268, 80), "players", mainSkin.customStyles[19]);
		else
			if (!isDemo && GUIButton(new Rect(497, 0, 223, 80), new GUIContent("players", "Change your kars, colour, style, weight, who's playing and who's not, all here.")) || isDemo && GUIButton(new Rect(318, 0, 268, 80), new GUIContent("players", "Change your kars, colour, style, weight, who's playing and who's not, all here.")))
				mainMenu = MenuState.PlayerSelect;
		if (blank == 1)
			if (!isDemo)
				GUI.Label(new Rect(720, 0, 223, 80), "rules", mainSkin.customStyles[19]);
			else
				GUI.Label(new Rect(586, 0, 268, 80), "rules", mainSkin.customStyles[19]);
		else
			if (!isDemo && GUIButton(new Rect(720, 0, 223, 80), new GUIContent("rules", "How is the winner decided? Change the finer details here!")) || isDemo && GUIButton(new Rect(586, 0, 268, 80), new GUIContent("rules", "How is the winner decided? Change the finer details here!")))
				mainMenu = MenuState.Rules;
		if (blank == 3)
			if (!isDemo)
				GUI.Label(new Rect(943, 0, 223, 80), "mutators", mainSkin.customStyles[19]);
			else
				GUI.Label(new Rect(854, 0, 268, 80), "mutators", mainSkin.customStyles[19]);
		else
			if (!isDemo && GUIButton(new Rect(943, 0, 223, 80), new GUIContent("mutators", "Weird ways you can change the game.")) || isDemo && GUIButton(new Rect(854, 0, 268, 80), new GUIContent("mutators", "Weird ways you can change the game.")))
				mainMenu = MenuState.MutatorSelect;
		// In gamble mode k counts occupied slots and j counts those whose index is below 12; the
		// play tooltip calls these human players.
		if (gameMode == 3)
		{
			j = 0;
			k = 0;
			i = 0;
			while (i < 8)
			{
				if (targetIndices[i] >= 0)
				{
					k++;
					if (targetIndices[i] < 12)
						j++;
				}
				i++;
			}
		}
		else
		{
			// Setting j to 8 makes the human-player check always pass outside gamble mode.
			j = 8;
			k = 0;
			i = 0;
			while (i < 8)
			{
				if (targetIndices[i] >= 0)
					k++;
				i++;
			}
		}
		// Either button fails to start play when it is not clicked, so the coroutine restores the
		// matrix and ends.
		if ((isDemo || !GUIButton(new Rect(1166, 0, 224, 80), new GUIContent("play >", j >= 2 ? k >= 2 ? "PLAY Kar<b>BOOM</b> <i>NOW</i>!" : "Two or more players required to play." : "Two or more human players required for Gamble."))) && (!isDemo || !GUIButton(new Rect(1122, 0, 268, 80), new GUIContent("play >", j >= 2 ? k >= 2 ? "PLAY Kar<b>BOOM</b> <i>NOW</i>!" : "Two or more players required to play." : "Two or more human players required for Gamble."))))
		{
			GUI.matrix = swapMat;
			yield break;
		}
		// Needs at least two players, and two with index below 12 in gamble mode; for example, k =
		// 3 with j = 1 does not start a gamble.
		if (j < 2 || k < 2)
		{
			GUI.matrix = swapMat;
			yield break;
		}
		// The matrix is restored before the first yield, since the rest of the setup runs on later
		// frames.
		mainMenu = MenuState.Loading;
		GUI.matrix = swapMat;
		yield return null;
		yield return null;
		heatRoundsWon = 0;
		chillRoundsWon = 0;
		heatScore = chillScore = 0;
		i = 0;
		// Clears score and roundsWon for all 20 kars.
		while (i < 20)
		{
			kars[i].score = 0;
			kars[i].roundsWon = 0;
			i++;
		}
		// The previous level instance is destroyed first, so only one level exists at a time.
		if (thisLevel != null)
			UnityEngine.Object.Destroy(thisLevel);
		thisLevel = (GameObject)UnityEngine.Object.Instantiate(levels[currentLevelIndex], Vector3.zero, Quaternion.identity);
		// Only level 0's renderer is cached from the new instance.
		if (currentLevelIndex is 0)
			levelRenderer[currentLevelIndex] = thisLevel.renderer;
		yield return null;
		Time.timeScale = 1;
		// Gamble mode starts on the gambling screen and deals antes; other modes go straight to
		// play with the rumble sound.
		if (gameMode is 3)
		{
			mainMenu = MenuState.Gambling;
			StartCoroutine_Auto(giveRandomAnte());
		}
		else
		{
			mainMenu = MenuState.Playing;
			rumbleSource.Play();
		}
		initialiseKars();
	}
	/// <summary>
	/// Pauses after a score, then re-spawns the kars, unless the match has ended.
	/// </summary>
	public virtual System.Collections.IEnumerator giveRoundScores()
	{
		CamScript.respawnTriggering = false;
		CamScript.celebratingGoal = true;
		// When victory is 2, either team reaching scoreLimit ends the coroutine here, leaving
		// celebratingGoal set; otherwise overtime does the same.
		if (CamScript.victory == 2)
		{
			if (CamScript.chillScore >= CamScript.scoreLimit || CamScript.heatScore >= CamScript.scoreLimit)
				yield break;
		}
		else if (overtime)
			yield break;
		CamScript.startupCountdown = 3f;
		yield return StartCoroutine_Auto(WaitForRealSeconds(1f));
		yield return StartCoroutine_Auto(WaitForRealSeconds(2f));
		boomSource.Stop();
		boostSource.Stop();
		CamScript.celebratingGoal = false;
		Time.timeScale = 1f;
		CamScript.startupCountdown = 3f;
		// If the menu moved away from Playing or Paused during the waits, the kars are not reset.
		if (CamScript.mainMenu != MenuState.Playing && CamScript.mainMenu != MenuState.Paused)
			yield break;
		initialiseKars();
		transform.position = new Vector3(0, 600f, 500f);
	}
	/// <summary>
	/// Awards the round, finds the leader and runner-up, then either ends the match on the Victory
	/// screen or starts another round.
	/// </summary>
	public virtual System.Collections.IEnumerator giveGameVictoryText()
	{
		outroSource.PlayOneShot(outroFile, 0.75f * AudioListener.volume);
		// A gamble winner earns the round by reaching gambleWinValue, or else by being the only
		// slot below 12 scoring above gambleLossValue; otherwise there is no winner.
		if (gameMode == 3 && CamScript.winnerId >= 0)
		{
			if (CamScript.kars[CamScript.winnerId].score >= gambleWinValue)
				CamScript.kars[CamScript.winnerId].roundsWon += 1;
			else
			{
				j = 0;
				i = 0;
				while (i < 8)
				{
					if (CamScript.targetIndices[i] >= 0 && CamScript.targetIndices[i] < 12 && CamScript.kars[CamScript.targetIndices[i]].score > gambleLossValue)
						j++;
					i++;
				}
				if (j is 1)
					CamScript.kars[CamScript.winnerId].roundsWon += 1;
				else
					CamScript.winnerId = -1;
			}
		}
		// In team mode winnerId 1 means chill and any other id means heat.
		if (CamScript.winnerId >= 0 && (gameMode != 3 || CamScript.teamEnabled))
			if (!CamScript.teamEnabled)
				CamScript.kars[CamScript.winnerId].roundsWon += 1;
			else if (CamScript.winnerId == 1)
				CamScript.chillRoundsWon += 1;
			else
				CamScript.heatRoundsWon += 1;
		currentLeaderScore = 0;
		runnerUpScore = 0;
		CamScript.chillGoodTime = CamScript.heatGoodTime = CamScript.chillBadTime = CamScript.heatBadTime = 0;
		i = 0;
		while (i < 20)
		{
			CamScript.goodTime[i] = 0;
			CamScript.badTime[i] = 0;
			// Using >= means a tie goes to the highest index, so roundsWon of [2, 3, 3] makes kar
			// 2 the leader with 3.
			if (CamScript.kars[i].roundsWon >= currentLeaderScore)
			{
				currentLeader = i;
				currentLeaderScore = CamScript.kars[i].roundsWon;
			}
			i++;
		}
		if (CamScript.winnerId >= 0 && !CamScript.teamEnabled)
			CamScript.goodTime[CamScript.winnerId] = Time.time;
		i = 0;
		// Runner-up is the best roundsWon among all other kars, so in that example it is also 3.
		while (i < 20)
		{
			if (i != currentLeader)
				if (runnerUpScore < CamScript.kars[i].roundsWon)
					runnerUpScore = CamScript.kars[i].roundsWon;
			i++;
		}
		isGame = true;
		isTie = false;
		// With teams on, the team totals replace the per-kar leader; a level score sets isTie and
		// makes chill the leader.
		if (CamScript.teamEnabled)
			if (CamScript.heatRoundsWon == CamScript.chillRoundsWon)
			{
				isTie = true;
				currentLeader = 1;
				currentLeaderScore = CamScript.heatRoundsWon;
				runnerUpScore = CamScript.chillRoundsWon;
			}
			else if (CamScript.heatRoundsWon > CamScript.chillRoundsWon)
			{
				currentLeader = 0;
				currentLeaderScore = CamScript.heatRoundsWon;
				runnerUpScore = CamScript.chillRoundsWon;
			}
			else
			{
				currentLeaderScore = CamScript.chillRoundsWon;
				runnerUpScore = CamScript.heatRoundsWon;
				currentLeader = 1;
			}
		// The match ends when the leader reaches roundsChoices[floor(roundsChoice)]; with winByTwo
		// it also needs a margin of 2, so with a target of 3, 3–2 continues and 4–2 ends.
		if (currentLeaderScore < roundsChoices[Mathf.FloorToInt(roundsChoice)] || winByTwo && currentLeaderScore - runnerUpScore < 2)
			isGame = false;
		else
			isGame = true;
		yield return StartCoroutine_Auto(WaitForRealSeconds(1f));
		if (isGame)
			musicSource.Play();
		yield return StartCoroutine_Auto(WaitForRealSeconds(2f));
		CamScript.celebratingGoal = false;
		outroSource.Stop();
		boomSource.Stop();
		boostSource.Stop();
		Time.timeScale = 1f;
		if (isGame)
		{
			CamScript.mainMenu = MenuState.Victory;
			CamScript.roundNum++;
			rumbleSource.Pause();
			disableWeakSpot();
			thisLevel.SetActive(false);
			// A team tie leaves no winner, so the flag and overlay are skipped.
			if (isTie)
				CamScript.winnerId = -1;
			else
				CamScript.winnerId = currentLeader;
			if (CamScript.winnerId >= 0)
			{
				if (CamScript.teamEnabled)
					if (CamScript.winnerId == 1)
					{
						flagInstance.renderer.material.SetColor("_Colour1", new Color(0, 0.35f, 0.694f));
						flagInstance.renderer.material.SetColor("_Colour2", new Color(0.65f, 0.75f, 0.8862745f));
					}
					else
					{
						flagInstance.renderer.material.SetColor("_Colour1", new Color(0.694f, 0.35f, 0));
						flagInstance.renderer.material.SetColor("_Colour2", new Color(0.8862745f, 0.75f, 0.65f));
					}
				else
				{
					// Scales the kar's colour to an RGB length of 0.694 and caps green at 0.5: red
					// (1,0,0) becomes (0.694,0,0), while green (0,1,0) becomes (0,0.694,0) and
					// then (0,0.5,0). Black and colour choice 13 are left unscaled.
					tempColor = colours[CamScript.kars[CamScript.winnerId].colourChoice];
					temp = Mathf.Sqrt(tempColor.r * tempColor.r + tempColor.g * tempColor.g + tempColor.b * tempColor.b);
					if (!(temp <= 0) && CamScript.kars[CamScript.winnerId].colourChoice != 13)
					{
						temp = 0.694f / temp;
						tempColor.r = tempColor.r * temp;
						tempColor.g = tempColor.g * temp;
						tempColor.b = tempColor.b * temp;
						tempColor.g = Mathf.Min(tempColor.g, 0.5f);
					}
					flagInstance.renderer.material.SetColor("_Colour1", tempColor);
					flagInstance.renderer.material.SetColor("_Colour2", new Color(0.8862745f, 0.8862745f, 0.8862745f));
				}
				overlayColour = flagInstance.renderer.material.GetColor("_Colour1");
				// Each channel becomes (1 − c/0.694) × 0.7, so the flag red (0.694,0,0) gives an
				// overlay of (0,0.7,0.7).
				overlayColour.r = (1 - overlayColour.r / 0.694f) * 0.7f;
				overlayColour.g = (1 - overlayColour.g / 0.694f) * 0.7f;
				overlayColour.b = (1 - overlayColour.b / 0.694f) * 0.7f;
			}
		}
		else if (gameMode is 3)
		{
			mainMenu = MenuState.Gambling;
			initialiseKars();
			gambleResults = true;
			StartCoroutine_Auto(giveGambleTargetScores());
			CamScript.roundNum += 1;
			UnityEngine.Debug.Log("Back to GAMBLING SCREEN");
		}
		else
		{
			mainMenu = MenuState.Playing;
			rumbleSource.Play();
			initialiseKars();
		}
	}
}

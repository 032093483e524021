/*
 * Runs the per-frame camera and match loop and the end-of-round sequence. Update reads pad and
 * mouse input and moves the menu cursors. It eases time scale, toggles pause, decays the score
 * animations, fits a 1440x1080 layout to the screen, checks gambling wins, and saves changed
 * settings to PlayerPrefs. postGameToResults credits the round, finds the leader and runner-up,
 * and decides whether the match is over. After real-time waits it moves to Victory or back to
 * Gambling or Playing. Both methods use the class fields i and j as loop counters, so neither
 * relies on their value from the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
public partial class CamScript : UnityEngine.MonoBehaviour {
	public virtual void Update()
	{
		int survivors;
		// realDeltaTime uses unscaled time, so the menu cursors still move while Time.timeScale is
		// 0.
		realDeltaTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		mouseLeftUsed = Input.GetMouseButtonDown(0);
		// anyButtonUsed[j] is true when button j was pressed this frame on any pad. It is checked
		// before polling the per-pad button names below.
		anyButtonUsed[0] = Input.GetButtonDown("0buttonAny");
		anyButtonUsed[1] = Input.GetButtonDown("1buttonAny");
		anyButtonUsed[2] = Input.GetButtonDown("2buttonAny");
		anyButtonUsed[3] = Input.GetButtonDown("3buttonAny");
		anyButtonUsed[4] = Input.GetButtonDown("4buttonAny");
		anyButtonUsed[5] = Input.GetButtonDown("5buttonAny");
		anyButtonUsed[6] = Input.GetButtonDown("6buttonAny");
		anyButtonUsed[7] = Input.GetButtonDown("7buttonAny");
		anyButtonUsed[8] = Input.GetButtonDown("8buttonAny");
		anyButtonUsed[9] = Input.GetButtonDown("9buttonAny");
		anyButtonUsed[10] = Input.GetButtonDown("10buttonAny");
		anyButtonUsed[11] = Input.GetButtonDown("11buttonAny");
		anyButtonUsed[12] = Input.GetButtonDown("12buttonAny");
		anyButtonUsed[13] = Input.GetButtonDown("13buttonAny");
		anyButtonUsed[14] = Input.GetButtonDown("14buttonAny");
		anyButtonUsed[15] = Input.GetButtonDown("15buttonAny");
		anyButtonUsed[16] = Input.GetButtonDown("16buttonAny");
		anyButtonUsed[17] = Input.GetButtonDown("17buttonAny");
		anyButtonUsed[18] = Input.GetButtonDown("18buttonAny");
		anyButtonUsed[19] = Input.GetButtonDown("19buttonAny");
		if ((mainMenu != MenuState.Playing) && (mainMenu != MenuState.Loading))
		{
			// Eight cursors, one per player, read from PlayerKey values 4 to 11.
			for (i = 0; i < 8; ++i)
			{
				// A cursor stays docked until its player first presses a cursor direction.
				// cursorActivated is never cleared here.
				if ((KarInput.GetKeyHard((PlayerKey)(4 + i), KarKey.CursorUp) || KarInput.GetKeyHard((PlayerKey)(4 + i), KarKey.CursorDown) || KarInput.GetKeyHard((PlayerKey)(4 + i), KarKey.CursorLeft) || KarInput.GetKeyHard((PlayerKey)(4 + i), KarKey.CursorRight)))
				{
					cursorActivated[i] = true;
				}
				if (cursorActivated[i])
				{
					// Speed is 600 px per real second times the adjusted key difference, times
					// cursorHovering. For example, full right for 0.016 s at hover 1 moves 9.6 px.
					cursorPosition[i].x = (cursorPosition[i].x + ((((KarInput.GetKeyAdjusted((PlayerKey)(4 + i), KarKey.CursorRight) - KarInput.GetKeyAdjusted((PlayerKey)(4 + i), KarKey.CursorLeft)) * 600) * cursorHovering[i]) * realDeltaTime));
					cursorPosition[i].y = (cursorPosition[i].y + ((((KarInput.GetKeyAdjusted((PlayerKey)(4 + i), KarKey.CursorUp) - KarInput.GetKeyAdjusted((PlayerKey)(4 + i), KarKey.CursorDown)) * 600) * cursorHovering[i]) * realDeltaTime));
					anyGamepad[i] = false;
					for (j = 0; j < 20; ++j)
					{
						// The per-pad button name is j + "button" + (i+1), so pad i=0 and button
						// j=3 read "3button1".
						if ((anyButtonUsed[j] && Input.GetButtonDown(string.Empty + j + "button" + (i + 1))))
						{
							anyGamepad[i] = true;
							everyGamepadButton[i,j] = true;
						}
						else
						{
							everyGamepadButton[i,j] = false;
						}
					}
				}
				else
				{
					// Docked cursors sit in a row near the bottom at centre − 224 + 64·i, so slots
					// 0 to 7 span centre−224 to centre+224.
					cursorPosition[i].x = ((Screen.width * 0.5f) - 224f + i * 64f);
					cursorPosition[i].y = (Screen.height - 32);
				}
				cursorPosition[i].x = Mathf.Clamp(cursorPosition[i].x, 12f, Screen.width - 16);
				cursorPosition[i].y = Mathf.Clamp(cursorPosition[i].y, 12f, Screen.height - 32);
				// Reset to 1 after each use, so any hover slowdown set elsewhere lasts only one
				// frame.
				cursorHovering[i] = 1f;
			}
			// Entering any menu other than Paused or Gambling clears roundOver.
			if (((mainMenu != MenuState.Paused) && (mainMenu != MenuState.Gambling)))
			{
				roundOver = false;
			}
		}
		if ((roundOver || celebratingGoal))
		{
			// During round end or a goal celebration the cap drops by 2 per scaled second down to
			// 0, which slows the game to a halt.
			maxTimeScale = Mathf.Max((maxTimeScale - Time.deltaTime * 2), 0);
		}
		else
		{
			maxTimeScale = 1f;
		}
		// A time scale of 0 means paused and is left alone. Otherwise the scale ramps up by
		// deltaTime toward the cap, e.g. 0.5 becomes 0.51 when deltaTime is 0.01.
		if ((!(Time.timeScale <= 0)))
		{
			Time.timeScale = Mathf.Min(Time.timeScale + Time.deltaTime, maxTimeScale);
		}
		if ((!isDemo && Input.GetKey(KeyCode.Backspace)))
		{
			// Holding Backspace outside demo builds caps the time scale at 0.2.
			Time.timeScale = Mathf.Min(Time.timeScale, 0.2f);
		}
		// Pitch follows time scale, so slow motion also lowers these sounds.
		boomSource.pitch = (boomPitch * Time.timeScale);
		boostSource.pitch = (boostPitch * Time.timeScale);
		rumbleSource.pitch = (rumblePitch * Time.timeScale);
		outroSource.pitch = Time.timeScale;
		if ((Input.GetKeyDown(KeyCode.Escape) || KarInput.GetKeyDown(PlayerKey.G1, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G2, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G3, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G4, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G5, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G6, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G7, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G8, KarKey.Pause)))
		{
			// Pause is only possible mid-play; Escape during round end or a celebration is
			// ignored. From Paused, the first press closes the settings panel and the next press
			// resumes.
			if ((((mainMenu == MenuState.Playing) && !roundOver) && !celebratingGoal))
			{
				Time.timeScale = 0;
				mainMenu = MenuState.Paused;
				rumbleSource.Pause();
			}
			else
			{
				if ((mainMenu == MenuState.Paused))
				{
					if (pausedSettings)
					{
						pausedSettings = false;
					}
					else
					{
						Time.timeScale = 1f;
						mainMenu = MenuState.Playing;
						rumbleSource.Play();
					}
				}
			}
		}
		if ((mainMenu == MenuState.PlayerSelect))
		{
			transform.position = new UnityEngine.Vector3(0, 100f, 80f);
			// Re-enables the kars flagged by last frame's showScore; the loop further down
			// rebuilds those flags.
			for (i = 0; i < kars.Length; ++i)
			{
				if (kars[i].showScore)
				{
					kars[i].gameObject.SetActive(true);
				}
			}
		}
		for (i = 0; i < kars.Length; ++i)
		{
			// Each value decays toward 0 by 4 per second from either sign and snaps to 0 once
			// within one step, so it never overshoots.
			karLightUp[i] = ((Mathf.Abs(karLightUp[i]) <= Time.deltaTime * 4) ? 0 : karLightUp[i] - (Mathf.Sign(karLightUp[i]) * Time.deltaTime * 4));
			// Good bounce is |sin(16t)| with an envelope that fades over 1 s, rising up to 20 px
			// (y is negative). Bad shake is sin(40t) over 0.4 s, up to 80 px; 0.1 s after badTime
			// the amplitude is 0.3·80 = 24 px.
			scoreOffsetY[i] = ((Mathf.Abs(Mathf.Sin((Time.time - goodTime[i]) * 16)) * Mathf.Max(goodTime[i] + 1 - Time.time, 0)) * -20);
			scoreOffsetX[i] = ((Mathf.Sin((Time.time - badTime[i]) * 40) * Mathf.Max(badTime[i] + 0.4f - Time.time, 0)) * 80);
		}
		heatLightUp = ((Mathf.Abs(heatLightUp) <= Time.deltaTime * 4) ? 0 : heatLightUp - (Mathf.Sign(heatLightUp) * Time.deltaTime * 4));
		chillLightUp = ((Mathf.Abs(chillLightUp) <= Time.deltaTime * 4) ? 0 : chillLightUp - (Mathf.Sign(chillLightUp) * Time.deltaTime * 4));
		scoreOffsetChillY = ((Mathf.Abs(Mathf.Sin((Time.time - chillGoodTime) * 16)) * Mathf.Max(chillGoodTime + 1 - Time.time, 0)) * -20);
		scoreOffsetChillX = ((Mathf.Sin((Time.time - chillBadTime) * 40) * Mathf.Max(chillBadTime + 0.4f - Time.time, 0)) * 80);
		scoreOffsetHeatY = ((Mathf.Abs(Mathf.Sin((Time.time - heatGoodTime) * 16)) * Mathf.Max(heatGoodTime + 1 - Time.time, 0)) * -20);
		scoreOffsetHeatX = ((Mathf.Sin((Time.time - heatBadTime) * 40) * Mathf.Max(heatBadTime + 0.4f - Time.time, 0)) * 80);
		if (((mainMenu == MenuState.Playing) || (mainMenu == MenuState.Paused)))
		{
			// camVel is applied in camera-local directions. Because it is scaled by
			// Time.deltaTime, it has no effect while paused.
			transform.position = transform.position + (transform.TransformDirection(camVel) * Time.deltaTime * 20);
		}
		// camShake decays by 20 per second and feeds headingOffset below.
		camShake = Mathf.Max(camShake - (Time.deltaTime * 20), 0);
		mainMenuOffset = Mathf.Clamp(mainMenuOffset + mainMenuOffsetVel * Time.deltaTime, 0, 1f);
		gambleMenuOffsetFactor = Mathf.Clamp(gambleMenuOffsetFactor + gambleMenuOffsetVel * Time.deltaTime, 0, 1f);
		UnityEngine.Vector3 screenOffset = default(UnityEngine.Vector3);
		// Fits the 1440x1080 reference into the screen. Screens wider than 4:3 scale by height and
		// centre horizontally; for example, 1920x1080 gives scale 1 and an x offset of 240.
		if (!((((float)Screen.width + 0) / Screen.height) < (1440f / 1080f)))
		{
			scale.y = Screen.height / 1080f;
			scale.x = scale.y;
			screenOffset.y = 0;
			screenOffset.x = ((Screen.width - 1440 * scale.x) * 0.5f);
		}
		else
		{
			scale.x = Screen.width / 1440f;
			scale.y = scale.x;
			screenOffset.x = 0;
			screenOffset.y = ((Screen.height - 1080 * scale.y) * 0.5f);
		}
		if ((mainMenu == MenuState.PlayerSelect))
		{
			for (i = 0; i < kars.Length; ++i)
			{
				kars[i].showScore = false;
			}
			for (i = 0; i < 8; ++i)
			{
				if ((targetIndices[i] >= 0))
				{
					kars[targetIndices[i]].gameObject.SetActive(true);
					// Slots form two rows of four. x sits at 1/5 to 4/5 of the reference width,
					// slots 0–3 sit 875 reference px up and the rest at 475, and depth is 350
					// units from the camera.
					kars[targetIndices[i]].transform.position = camera.ScreenToWorldPoint(new UnityEngine.Vector3(screenOffset.x + ((1440 * scale.x) * ((i % 4) + 1)) / 5, screenOffset.y + ((i <= 3) ? (875 * scale.y) : (475 * scale.y)), 350));
					kars[targetIndices[i]].showScore = true;
				}
			}
		}
		if (((mainMenu == MenuState.Gambling) && !roundOver))
		{
			survivors = 0;
			// Any slot reaching gambleWinValue wins at once. Otherwise slots with kar index below
			// 12 and score above gambleLossValue are counted, and l keeps the last one found.
			// Exactly one survivor wins.
			for (k = 0; k < 8; ++k)
			{
				if ((targetIndices[k] >= 0))
				{
					if ((kars[targetIndices[k]].score >= gambleWinValue))
					{
						winnerId = targetIndices[k];
						roundOver = true;
						StartCoroutine_Auto(postGameToResults());
						break;
					}
					if (((targetIndices[k] < 12) && (kars[targetIndices[k]].score > gambleLossValue)))
					{
						survivors++;
						l = k;
					}
				}
			}
			if (((survivors == 1) && !roundOver))
			{
				winnerId = targetIndices[l];
				roundOver = true;
				StartCoroutine_Auto(postGameToResults());
			}
		}
		// Each setting is compared with its last-seen copy, so PlayerPrefs is written only when
		// the value changes.
		if (antiAliasing)
		{
			if ((QualitySettings.antiAliasing != 4))
			{
				QualitySettings.antiAliasing = 4;
				PlayerPrefs.SetInt("AA", 4);
			}
		}
		else
		{
			if ((QualitySettings.antiAliasing != 0))
			{
				QualitySettings.antiAliasing = 0;
				PlayerPrefs.SetInt("AA", 0);
			}
		}
		if ((lastFullScreen != isFullScreen))
		{
			lastFullScreen = isFullScreen;
			if (isFullScreen)
			{
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
				PlayerPrefs.SetInt("Fullscreen", 1);
			}
			else
			{
				// Windowed mode uses the display resolution minus 100 px in each dimension.
				Screen.SetResolution(Screen.currentResolution.width - 100, Screen.currentResolution.height - 100, false);
				PlayerPrefs.SetInt("Fullscreen", 0);
			}
		}
		if ((lastVolume != AudioListener.volume))
		{
			lastVolume = AudioListener.volume;
			PlayerPrefs.SetFloat("VOL", lastVolume);
		}
		if ((lastMusicOn != musicOn))
		{
			lastMusicOn = musicOn;
			if (musicOn)
			{
				PlayerPrefs.SetInt("MUS", 1);
				musicSource.volume = 1f;
				outroSource.volume = 1f;
			}
			else
			{
				PlayerPrefs.SetInt("MUS", 0);
				musicSource.volume = 0;
				outroSource.volume = 0;
			}
		}
		if ((lastDoDing != doDing))
		{
			lastDoDing = doDing;
			if (doDing)
			{
				PlayerPrefs.SetInt("DING", 1);
			}
			else
			{
				PlayerPrefs.SetInt("DING", 0);
			}
		}
		if ((lastBoostOpaq != boostOpaq))
		{
			lastBoostOpaq = boostOpaq;
			PlayerPrefs.SetFloat("BOOST", lastBoostOpaq);
			// Pushes the new boost opacity to each kar's dropped-boost material.
			for (i = 0; i < 20; ++i)
			{
				if (((kars[i] != null) && (kars[i].dropBoostInstance != null)))
				{
					kars[i].dropBoostInstance.renderer.material.SetFloat("_Alpha", boostOpaq);
				}
			}
		}
		// The trained flag is saved once training mode is off.
		if ((!trainingMode && !trained))
		{
			trained = true;
			PlayerPrefs.SetInt("TRAINED", 1);
		}
		// Different frequencies (43 and 39) keep the x and y shake from moving in step.
		headingOffset.x = ((-Mathf.Sin((Time.time * 43) + 0.3f) * camShake) * 0.5f);
		headingOffset.y = ((-Mathf.Sin((Time.time * 39) + 0.6f) * camShake) * 0.5f);
		if ((oldOvertime != overtime))
		{
			oldOvertime = overtime;
			// Entering overtime starts a 2-second breakTheTie countdown, which decays below.
			if (overtime)
			{
				breakTheTie = 2;
				unDing(0);
			}
		}
		breakTheTie = Mathf.Max(breakTheTie - Time.deltaTime, 0);
	}
	/// <summary>
	/// Waits in unscaled time, so it completes while timeScale is 0. The first yield always costs
	/// one frame, so a wait of 0 still takes one frame.
	/// </summary>
	public virtual IEnumerator WaitForRealSeconds(float timeToWait)
	{
		float startTime = Time.realtimeSinceStartup;
		yield return null;
		while ((Time.realtimeSinceStartup < startTime + timeToWait))
		{
			yield return null;
		}
	}
	public virtual IEnumerator postGameToResults()
	{
		outroSource.PlayOneShot(outroFile, 0.75f * AudioListener.volume);
		// In gambling mode, a kar that reached the win value gets the round. A survivor win is
		// rechecked here and cancelled (winnerId −1) unless exactly one survivor remains.
		if (((gameMode == 3) && (winnerId >= 0)))
		{
			if ((kars[winnerId].score >= gambleWinValue))
			{
				kars[winnerId].roundsWon++;
			}
			else
			{
				j = 0;
				for (i = 0; i < 8; ++i)
				{
					if (((targetIndices[i] >= 0) && (targetIndices[i] < 12) && (kars[targetIndices[i]].score > gambleLossValue)))
					{
						j++;
					}
				}
				if ((j == 1))
				{
					kars[winnerId].roundsWon++;
				}
				else
				{
					winnerId = -1;
				}
			}
		}
		// With teams, winnerId 1 credits chill and any other id credits heat.
		if (((winnerId >= 0) && ((gameMode != 3) || teamEnabled)))
		{
			if (!teamEnabled)
			{
				kars[winnerId].roundsWon++;
			}
			else
			{
				if ((winnerId == 1))
				{
					chillRoundsWon++;
				}
				else
				{
					heatRoundsWon++;
				}
			}
		}
		currentLeaderScore = 0;
		runnerUpScore = 0;
		heatGoodTime = (chillGoodTime = (heatBadTime = (chillBadTime = 0)));
		// The >= comparison gives ties to the highest index; if every roundsWon is 0,
		// currentLeader ends as 19.
		for (i = 0; i < 20; ++i)
		{
			goodTime[i] = 0;
			badTime[i] = 0;
			if (kars[i].roundsWon >= currentLeaderScore)
			{
				currentLeader = i;
				currentLeaderScore = kars[i].roundsWon;
			}
		}
		if (((winnerId >= 0) && !teamEnabled))
		{
			goodTime[winnerId] = Time.time;
		}
		for (i = 0; i < 20; ++i)
		{
			// A kar tied with the leader makes runnerUpScore equal to the leader's score, which
			// blocks a win-by-two finish.
			if (((i != currentLeader) && (runnerUpScore < kars[i].roundsWon)))
			{
				runnerUpScore = kars[i].roundsWon;
			}
		}
		isGame = true;
		isTie = false;
		if (teamEnabled)
		{
			if ((heatRoundsWon == chillRoundsWon))
			{
				isTie = true;
				// On a team tie, leader and scores are still set, but isTie later clears the
				// winner.
				currentLeader = 1;
				currentLeaderScore = heatRoundsWon;
				runnerUpScore = chillRoundsWon;
			}
			else
			{
				if ((heatRoundsWon > chillRoundsWon))
				{
					currentLeader = 0;
					currentLeaderScore = heatRoundsWon;
					runnerUpScore = chillRoundsWon;
				}
				else
				{
					currentLeaderScore = chillRoundsWon;
					runnerUpScore = heatRoundsWon;
					currentLeader = 1;
				}
			}
		}
		// The match ends when the leader reaches roundsChoices[floor(roundsChoice)] and, if
		// winByTwo is set, leads by at least 2. With a target of 3 and a 3–2 score under winByTwo,
		// play continues.
		if (((currentLeaderScore < roundsChoices[Mathf.FloorToInt(roundsChoice)]) || ((winByTwo && ((currentLeaderScore - runnerUpScore) < 2)))))
		{
			isGame = false;
		}
		else
		{
			isGame = true;
		}
		// After 1 real second, music starts if the match is over; after 2 more seconds the state
		// changes.
		yield return StartCoroutine_Auto(WaitForRealSeconds(1));
		if (isGame)
		{
			musicSource.Play();
		}
		yield return StartCoroutine_Auto(WaitForRealSeconds(2));
		celebratingGoal = false;
		outroSource.Stop();
		boomSource.Stop();
		boostSource.Stop();
		// Restores the time scale, which the round-end slowdown may have brought to 0.
		Time.timeScale = 1f;
		if (isGame)
		{
			mainMenu = MenuState.Victory;
			roundNum++;
			rumbleSource.Pause();
			disableWeakSpot();
			thisLevel.gameObject.SetActive(false);
			if ((isTie))
			{
				winnerId = -1;
			}
			else
			{
				winnerId = currentLeader;
			}
			if ((winnerId >= 0))
			{
				if (teamEnabled)
				{
					if ((winnerId == 1))
					{
						flagInstance.renderer.material.SetColor("_Colour1", new UnityEngine.Color(0, 0.35f, 0.694f));
						flagInstance.renderer.material.SetColor("_Colour2", new UnityEngine.Color(0.65f, 0.75f, 0.8862745f));
					}
					else
					{
						flagInstance.renderer.material.SetColor("_Colour1", new UnityEngine.Color(0.694f, 0.35f, 0));
						flagInstance.renderer.material.SetColor("_Colour2", new UnityEngine.Color(0.8862745f, 0.75f, 0.65f));
					}
				}
				else
				{
					// The player colour is rescaled to length 0.694 with green capped at 0.5, so
					// (1,0,0) becomes (0.694,0,0). Black and colourChoice 13 are used unchanged.
					tempColor = colours[kars[winnerId].colourChoice];
					temp = Mathf.Sqrt(tempColor.r * tempColor.r + tempColor.g * tempColor.g + tempColor.b * tempColor.b);
					if (!(temp <= 0) && kars[winnerId].colourChoice != 13)
					{
						temp = 0.694f / temp;
						tempColor.r *= temp;
						tempColor.g *= temp;
						tempColor.b *= temp;
						tempColor.g = Mathf.Min(tempColor.g, 0.5f);
					}
					flagInstance.renderer.material.SetColor("_Colour1", tempColor);
					flagInstance.renderer.material.SetColor("_Colour2", new UnityEngine.Color(0.8862745f, 0.8862745f, 0.8862745f));
				}
				overlayColour = flagInstance.renderer.material.GetColor("_Colour1");
				// The overlay is the inverse of the flag colour relative to 0.694, times 0.7: a
				// channel at 0.694 gives 0, and a channel at 0 gives 0.7.
				overlayColour.r = (1f - (overlayColour.r / 0.694f)) * 0.7f;
				overlayColour.g = (1f - (overlayColour.g / 0.694f)) * 0.7f;
				overlayColour.b = (1f - (overlayColour.b / 0.694f)) * 0.7f;
			}
		}
		else
		{
			// If the match is not over, gambling mode returns to the gambling screen and restarts
			// the target-score coroutine. Other modes resume play with team scores reset.
			if ((gameMode == 3))
			{
				mainMenu = MenuState.Gambling;
				initialiseKars();
				gambleResults = true;
				StartCoroutine_Auto(giveGambleTargetScores());
				roundNum++;
				UnityEngine.Debug.Log("Back to GAMBLING SCREEN");
			}
			else
			{
				mainMenu = MenuState.Playing;
				rumbleSource.Play();
				heatScore = chillScore = 0;
				initialiseKars();
			}
		}
	}
}

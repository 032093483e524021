/*
 * Draws the top navigation bar for the setup menus and runs the bidding and scoring flow for
 * gameMode 3, which the code enters as MenuState.Gambling. drawTop switches CamScript.mainMenu
 * between tabs, and on "play" it resets scores, instantiates the chosen level and starts either
 * play or an ante. giveRandomAnte runs a cursor over eligible slots and picks a random target
 * slot. giveGambleTargetScores counts a finished target's value into that kar's score one point at
 * a time. GUIGamble draws the score bars and the bid panel on each GUI pass. All of them share the
 * gamble fields and the loop counters i, j and k, so none of them can rely on a counter keeping
 * its value across a yield or a call.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class CamScript : MonoBehaviour
{
	public virtual IEnumerator drawTop(int blank)
	{
		// Saves the current GUI.matrix so every exit path can restore it. The TRS matrix applies
		// offsetVec and scale, which lets the layout be written in fixed coordinates 1440 pixels
		// wide.
		swapMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(new Vector3(offsetVec.x, 0, offsetVec.z), Quaternion.identity, scale);
		GUI.DrawTexture(new Rect(0, 0, 1440, 125), topTex);
		// && binds tighter than ||, so only the GUIButton that matches isDemo is called. The demo
		// layout has no stage tab and uses wider 268-pixel buttons, so its x positions shift left.
		if (!isDemo && GUIButton(new Rect(50, 0, 224, 80), new GUIContent("< back", "Change game mode, change settings, or just enjoy that lovely title screen.")) || isDemo && GUIButton(new Rect(50, 0, 268, 80), new GUIContent("< back", "Change game mode, find out more about KarBOOM, change settings, or just enjoy that lovely title screen.")))
		{
			CamScript.mainMenu = MenuState.MainMenu;
		}
		// blank picks the current tab, which is drawn as a plain label instead of a button: 0
		// stage, 1 rules, 2 players, 3 mutators.
		if (!isDemo)
		{
			if (blank == 0)
			{
				GUI.Label(new Rect(274, 0, 223, 80), "stage", mainSkin.customStyles[19]);
			}
			else
			{
				if (GUIButton(new Rect(274, 0, 223, 80), new GUIContent("stage", "Where do you want to play?")))
				{
					CamScript.mainMenu = MenuState.LevelSelect;
				}
			}
		}
		if (blank == 2)
		{
			if (!isDemo)
			{
				GUI.Label(new Rect(497, 0, 223, 80), "players", mainSkin.customStyles[19]);
			}
			else
			{
				GUI.Label(new Rect(318, 0, 268, 80), "players", mainSkin.customStyles[19]);
			}
		}
		else
		{
			if (!isDemo && GUIButton(new Rect(497, 0, 223, 80), new GUIContent("players", "Change your kars, colour, style, weight, who's playing and who's not, all here.")) || isDemo && GUIButton(new Rect(318, 0, 268, 80), new GUIContent("players", "Change your kars, colour, style, weight, who's playing and who's not, all here.")))
			{
				CamScript.mainMenu = MenuState.PlayerSelect;
			}
		}
		if (blank == 1)
		{
			if (!isDemo)
			{
				GUI.Label(new Rect(720, 0, 223, 80), "rules", mainSkin.customStyles[19]);
			}
			else
			{
				GUI.Label(new Rect(586, 0, 268, 80), "rules", mainSkin.customStyles[19]);
			}
		}
		else
		{
			if (!isDemo && GUIButton(new Rect(720, 0, 223, 80), new GUIContent("rules", "How is the winner decided? Change the finer details here!")) || isDemo && GUIButton(new Rect(586, 0, 268, 80), new GUIContent("rules", "How is the winner decided? Change the finer details here!")))
			{
				CamScript.mainMenu = MenuState.Rules;
			}
		}
		if (blank == 3)
		{
			if (!isDemo)
			{
				GUI.Label(new Rect(943, 0, 223, 80), "mutators", mainSkin.customStyles[19]);
			}
			else
			{
				GUI.Label(new Rect(854, 0, 268, 80), "mutators", mainSkin.customStyles[19]);
			}
		}
		else
		{
			if (!isDemo && GUIButton(new Rect(943, 0, 223, 80), new GUIContent("mutators", "Weird ways you can change the game.")) || isDemo && GUIButton(new Rect(854, 0, 268, 80), new GUIContent("mutators", "Weird ways you can change the game.")))
			{
				CamScript.mainMenu = MenuState.MutatorSelect;
			}
		}
		// k counts occupied slots (targetIndices >= 0). j counts occupied slots whose index is
		// below 12, which the tooltip calls human players. Example: slots holding 2, 5 and 14 give
		// k=3 and j=2, which is enough for gambling. In other modes j is forced to 8, so only k
		// gates play.
		if (CamScript.gameMode == 3)
		{
			j = 0;
			k = 0;
			i = 0;
			while (i < 8)
			{
				if (CamScript.targetIndices[i] >= 0)
				{
					k++;
					if (CamScript.targetIndices[i] < 12)
					{
						j++;
					}
				}
				i++;
			}
		}
		else
		{
			j = 8;
			k = 0;
			i = 0;
			while (i < 8)
			{
				if (CamScript.targetIndices[i] >= 0)
				{
					k++;
				}
				i++;
			}
		}
		// The tooltip explains why play is blocked, but the button can still be pressed, so the
		// counts are checked again below.
		if (!isDemo && GUIButton(new Rect(1166, 0, 224, 80), new GUIContent("play >", (j >= 2) ? ((k >= 2) ? "PLAY Kar<b>BOOM</b> <i>NOW</i>!" : "Two or more players required to play.") : "Two or more human players required for Gamble.")) || isDemo && GUIButton(new Rect(1122, 0, 268, 80), new GUIContent("play >", (j >= 2) ? ((k >= 2) ? "PLAY Kar<b>BOOM</b> <i>NOW</i>!" : "Two or more players required to play.") : "Two or more human players required for Gamble.")))
		{
			if (k < 2 || j < 2)
			{
				GUI.matrix = swapMat;
				yield break;
			}
			// GUI.matrix is restored before each yield so the scaled matrix does not carry into
			// other drawing. Code after a yield only runs if the enumerator is driven as a
			// coroutine, and each yield return null waits one frame.
			CamScript.mainMenu = MenuState.Loading;
			GUI.matrix = swapMat;
			yield return null;
			yield return null;
			CamScript.heatRoundsWon = 0;
			CamScript.chillRoundsWon = 0;
			CamScript.heatScore = CamScript.chillScore = 0;
			i = 0;
			// Indexes 20 entries, so CamScript.kars must hold at least 20.
			while (i < 20)
			{
				CamScript.kars[i].score = 0;
				CamScript.kars[i].roundsWon = 0;
				i++;
			}
			// Destroys the previous level instance so only one level exists at a time.
			if (thisLevel != null)
			{
				UnityEngine.Object.Destroy(thisLevel);
			}
			thisLevel = (GameObject)UnityEngine.Object.Instantiate(levels[CamScript.currentLevelIndex], Vector3.zero, Quaternion.identity);
			if (CamScript.currentLevelIndex == 0)
			{
				levelRenderer[CamScript.currentLevelIndex] = thisLevel.renderer;
			}
			yield return null;
			// WaitForSeconds counts scaled time, so the ante and score coroutines would stall if
			// timeScale stayed at 0.
			Time.timeScale = 1;
			if (CamScript.gameMode == 3)
			{
				CamScript.mainMenu = MenuState.Gambling;
				StartCoroutine(giveRandomAnte());
			}
			else
			{
				CamScript.mainMenu = MenuState.Playing;
				rumbleSource.Play();
			}
			initialiseKars();
			yield break;
		}
		GUI.matrix = swapMat;
		yield break;
	}
	/// <summary>
	/// Called once a target's attempt ends with targetValue holding the points still to apply. A
	/// negative value is a loss, and zero counts as a win. gambleWon picks the h_score or h_denied
	/// heading in GUIGamble.
	/// </summary>
	public virtual IEnumerator giveGambleTargetScores()
	{
		if (targetValue < 0)
		{
			gambleWon = false;
		}
		else
		{
			gambleWon = true;
		}
		gambleTimes[gambleTarget] = targetValue;
		gambleBetter = gambleTarget;
		// giveRandomAnte uses the same factor and velocity pair. GUIGamble offsets its groups by
		// gambleMenuOffsetConst * gambleMenuOffsetFactor and fades the bid panel by 1 - factor.
		gambleMenuOffsetFactor = 1;
		gambleMenuOffsetVel = 8;
		yield return new WaitForSeconds(1);
		// Spreads the count over about one second whatever the size. For example, targetValue 5
		// gives five steps of 0.2 s. With targetValue 0, 1.0/0 is infinity, but then neither loop
		// runs, so waitTime is never used.
		float waitTime = Mathf.Abs((float)(1.0 / targetValue));
		// Each step moves one point from targetValue into the kar's score and refreshes its cached
		// score string. gambleTimes and gambleValues follow along, so the bar extension shrinks as
		// the score grows.
		while (targetValue > 0)
		{
			yield return new WaitForSeconds(waitTime);
			targetValue -= 1;
			gambleTimes[gambleTarget] = targetValue;
			gambleValues[gambleTarget] = gambleTimes[gambleTarget];
			CamScript.kars[CamScript.targetIndices[gambleTarget]].score += 1;
			CamScript.karScoreStrings[CamScript.targetIndices[gambleTarget]] = Convert.ToString(CamScript.kars[CamScript.targetIndices[gambleTarget]].score);
		}
		while (targetValue < 0)
		{
			yield return new WaitForSeconds(waitTime);
			targetValue += 1;
			gambleTimes[gambleTarget] = targetValue;
			gambleValues[gambleTarget] = gambleTimes[gambleTarget];
			CamScript.kars[CamScript.targetIndices[gambleTarget]].score -= 1;
			CamScript.karScoreStrings[CamScript.targetIndices[gambleTarget]] = Convert.ToString(CamScript.kars[CamScript.targetIndices[gambleTarget]].score);
		}
		yield return new WaitForSeconds(0.5f);
		// A kar that falls to the loss value is out of bidding, so a fresh random ante starts at
		// once.
		if (CamScript.kars[CamScript.targetIndices[gambleTarget]].score <= gambleLossValue)
		{
			gambleResults = false;
			StartCoroutine(giveRandomAnte());
			yield break;
		}
		if (CamScript.roundOver)
		{
			gambleResults = false;
			yield break;
		}
		// Otherwise the next slot bids against a new target worth the ante. The target's entry
		// holds the ante and every other slot starts at ante+1, one above the target.
		gambleMenuOffsetVel = -8;
		gambleResults = false;
		gambleBetter = ((gambleBetter != 7) ? (gambleBetter + 1) : 0);
		targetValue = gambleAnte;
		i = 0;
		while (i < 8)
		{
			gambleTimes[i] = (gambleValues[i] = ((i != gambleTarget) ? (gambleAnte + 1) : gambleAnte));
			i++;
		}
		gambleTargetString = Convert.ToString(CamScript.kars[CamScript.targetIndices[gambleTarget]].score) + " (+" + Convert.ToString(targetValue) + ")";
		yield break;
	}
	public virtual IEnumerator giveRandomAnte()
	{
		// gambleTarget -1 excludes no slot while cycling. gambleBetter 7 makes the first advance
		// land on slot 0. Setting gambleResults and givingAnte makes GUIGamble show the h_ante
		// heading instead of the bid panel.
		gambleTarget = -1;
		gambleBetter = 7;
		gambleResults = true;
		givingAnte = true;
		gambleMenuOffsetFactor = 1;
		gambleMenuOffsetVel = 8;
		int numPlayers = 0;
		targetValue = 0;
		i = 0;
		while (i < 8)
		{
			gambleTimes[i] = (gambleValues[i] = gambleAnte);
			// A slot is eligible when it is occupied, its index is below 12 and its score is above
			// gambleLossValue.
			if (CamScript.targetIndices[i] >= 0 && CamScript.targetIndices[i] < 12 && CamScript.kars[CamScript.targetIndices[i]].score > gambleLossValue)
			{
				numPlayers++;
			}
			i++;
		}
		// Random.Range with int bounds excludes its maximum, so this gives (2 or 3) × eligible
		// plus 0 to eligible-1 cursor steps. Example: with 4 eligible slots the cursor takes 8 to
		// 11 or 12 to 15 steps.
		numPlayers = UnityEngine.Random.Range(2, 4) * numPlayers + UnityEngine.Random.Range(0, numPlayers);
		while (numPlayers > 0)
		{
			j = 0;
			gambleBetter = ((gambleBetter >= 7) ? (0) : (gambleBetter + 1));
			// Skips to the next slot that can bid, including skipping passed slots and the current
			// target. j caps the scan at 8 so it ends even when no slot qualifies. Each slot
			// stepped onto has its shown bid reset to its stored time.
			while ((CamScript.targetIndices[gambleBetter] < 0 || CamScript.kars[CamScript.targetIndices[gambleBetter]].score <= gambleLossValue || gambleBetter == gambleTarget || gamblePassed[gambleBetter] || CamScript.targetIndices[gambleBetter] >= 12) && j < 8)
			{
				gambleBetter = ((gambleBetter >= 7) ? (0) : (gambleBetter + 1));
				j++;
				gambleValues[gambleBetter] = gambleTimes[gambleBetter];
			}
			// Waits 1/remaining seconds, so the cursor slows as it nears its stop. With 10 steps
			// left it waits 0.1 s, and on the last step it waits 1 s.
			yield return new WaitForSeconds(1f / numPlayers);
			// Leaving the gamble menu or ending the round aborts the ante and clears both flags,
			// so GUIGamble does not stay on the ante display.
			if (CamScript.roundOver || CamScript.mainMenu != MenuState.Gambling)
			{
				givingAnte = false;
				gambleResults = false;
				yield break;
			}
			numPlayers--;
		}
		// The slot where the cursor stops becomes the target at the ante value, and all other
		// slots must bid at least ante+1.
		gambleTarget = gambleBetter;
		targetValue = gambleAnte;
		i = 0;
		while (i < 8)
		{
			gambleTimes[i] = (gambleValues[i] = ((i != gambleTarget) ? (gambleAnte + 1) : gambleAnte));
			i++;
		}
		gambleTargetString = Convert.ToString(CamScript.kars[CamScript.targetIndices[gambleTarget]].score) + " (+" + Convert.ToString(targetValue) + ")";
		yield return new WaitForSeconds(1);
		if (CamScript.roundOver || CamScript.mainMenu != MenuState.Gambling)
		{
			givingAnte = false;
			gambleResults = false;
			yield break;
		}
		// After a one-second pause, bidding opens at the slot after the target. GUIGamble's skip
		// loop then moves it on to an eligible bidder.
		gambleBetter = ((gambleBetter != 7) ? (gambleBetter + 1) : 0);
		gambleResults = false;
		givingAnte = false;
		gambleMenuOffsetVel = -8;
		yield break;
	}
	public virtual void GUIGamble()
	{
		// Slides the score board sideways by gambleMenuOffsetConst scaled by the offset factor.
		GUI.BeginGroup(new Rect(110 + gambleMenuOffsetConst * gambleMenuOffsetFactor, 200, 900, 1050));
		i = 0;
		// During bidding, moves gambleBetter past slots that cannot bid. i ends at 8 only when the
		// current slot and the next seven all failed the test.
		if (!gambleResults)
		{
			while ((CamScript.targetIndices[gambleBetter] < 0 || CamScript.kars[CamScript.targetIndices[gambleBetter]].score <= gambleLossValue || gambleBetter == gambleTarget || gamblePassed[gambleBetter] || CamScript.targetIndices[gambleBetter] >= 12) && i < 8)
			{
				gambleBetter = ((gambleBetter >= 7) ? (0) : (gambleBetter + 1));
				i++;
				gambleValues[gambleBetter] = gambleTimes[gambleBetter];
			}
		}
		// No one is left to bid, so bidding ends and play starts. Times and values go back to 1
		// and the pass flags are cleared for the next bidding round.
		if (i == 8)
		{
			CamScript.mainMenu = MenuState.Playing;
			CamScript.victory = 0;
			initialiseKars();
			i = 0;
			while (i < 20)
			{
				CamScript.kars[i].roundsWon = 0;
				i++;
			}
			i = 0;
			while (i < 8)
			{
				gambleTimes[i] = (gambleValues[i] = 1);
				gamblePassed[i] = false;
				i++;
			}
			CamScript.heatRoundsWon = 0;
			CamScript.chillRoundsWon = 0;
			CamScript.mainMenu = MenuState.Playing;
			Time.timeScale = 1;
			rumbleSource.Play();
			boomSource.Stop();
			boostSource.Stop();
			beepSource.Stop();
			GUI.EndGroup();
			return;
		}
		GUI.Box(new Rect(0, 0, 770, 770), string.Empty, mainSkin.customStyles[9]);
		j = 0;
		// temp is pixels per point across the 610-pixel track from the loss value to the win
		// value, and l is the pixel offset of zero. Example: loss -10 and win 50 give temp ≈ 10.17
		// and l = 101, so the zero line sits at x = 201.
		temp = 610f / (gambleWinValue - gambleLossValue);
		l = (int)(-gambleLossValue * temp);
		i = 0;
		while (i < 8)
		{
			if (i != gambleTarget)
			{
				// Keeps every non-target bid at least one above the target's value, so any bid
				// placed outbids it.
				gambleTimes[i] = (gambleValues[i] = Mathf.Max(gambleTimes[i], targetValue + 1));
			}
			if (CamScript.targetIndices[i] >= 0)
			{
				if (i == gambleBetter)
				{
					// The highlight alpha pulses between 0 and 0.25.
					float fill = Mathf.Sin(Time.time * 4f) * 0.125f + 0.125f;
					Color currColour = GUI.color;
					currColour.a = (fill);
					GUI.color = currColour;
					GUI.DrawTexture(new Rect(25, 85 + 80 * j, 720, 74), blankBar, ScaleMode.StretchToFill);
				}
				// m is the bar's left edge, n its width and k where the bid extension starts. A
				// negative score runs from its position, clamped at 100, up to the zero line. With
				// l=101 and temp 10.17, a score of -3 gives m=170 and n=31. A zero score is a
				// 1-pixel sliver. A positive score starts at 101+l and is clamped to the track
				// end.
				if (CamScript.kars[CamScript.targetIndices[i]].score < 0)
				{
					k = (m = (int)Mathf.Max(100 + l + CamScript.kars[CamScript.targetIndices[i]].score * temp, 100));
					n = -(m - 100 - l);
				}
				else if (CamScript.kars[CamScript.targetIndices[i]].score == 0)
				{
					m = 100 + l;
					n = 1;
					k = m + n;
				}
				else
				{
					m = 101 + l;
					n = (int)Mathf.Min(CamScript.kars[CamScript.targetIndices[i]].score * temp, 610 - l);
					k = m + n;
				}
				// colourChoice 13 is drawn grey instead of being looked up in colours.
				GUI.color = ((CamScript.kars[CamScript.targetIndices[i]].colourChoice != 13) ? (colours[CamScript.kars[CamScript.targetIndices[i]].colourChoice]) : (Color.grey));
				GUI.DrawTexture(new Rect(m, 90 + 80 * j, n, 64), scoreBar, ScaleMode.StretchToFill);
				if (i == gambleTarget || i == gambleBetter)
				{
					GUI.color *= 0.5f;
					// Draws the pending value at half brightness from k, clamped to the track
					// edges at 100 and 710. A negative width extends the extension leftwards.
					GUI.DrawTexture(new Rect(k, 90 + 80 * j, (gambleTimes[i] >= 0) ? Mathf.Min(gambleTimes[i] * temp, 710 - k) : Mathf.Max(gambleTimes[i] * temp, 100 - k), 64), scoreBar, ScaleMode.StretchToFill);
				}
				GUI.color = Color.white;
				// Status icon, in priority order: out, passed, target, current bidder, waiting.
				if (CamScript.targetIndices[i] < 0 || CamScript.kars[CamScript.targetIndices[i]].score <= gambleLossValue || CamScript.targetIndices[i] >= 12)
				{
					GUI.DrawTexture(new Rect(48, 106 + 80 * j, 32, 32), gambleXTex);
				}
				else if (gamblePassed[i])
				{
					GUI.DrawTexture(new Rect(48, 106 + 80 * j, 32, 32), gamblePassTex);
				}
				else if (i == gambleTarget)
				{
					GUI.DrawTexture(new Rect(48, 106 + 80 * j, 32, 32), gambleTargTex);
				}
				else if (i == gambleBetter)
				{
					GUI.DrawTexture(new Rect(48, 106 + 80 * j, 32, 32), gambleBettTex);
				}
				else
				{
					GUI.DrawTexture(new Rect(48, 106 + 80 * j, 32, 32), gamblePendTex);
				}
				if (CamScript.targetIndices[i] >= 0 && CamScript.targetIndices[i] < 12)
				{
					if (CamScript.kars[CamScript.targetIndices[i]].score >= 0)
					{
						// Each label is drawn twice at the same rect, in style 26 and then style
						// 24, with the second on top. The x position starts at 115+l but is pulled
						// left so text of width temp2 ends by 670.
						if (i == gambleTarget || i == gambleBetter)
						{
							temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(CamScript.karScoreStrings[CamScript.targetIndices[i]] + ((gambleTimes[i] >= 0) ? " (+" : " (") + Convert.ToString(gambleTimes[i]) + ")")).x;
							GUI.Label(new Rect(Mathf.Min(115 + l, 670 - temp2), 70 + 80 * j, 180, 125), CamScript.karScoreStrings[CamScript.targetIndices[i]] + ((gambleTimes[i] >= 0) ? " (+" : " (") + Convert.ToString(gambleTimes[i]) + ")", mainSkin.customStyles[26]);
							GUI.Label(new Rect(Mathf.Min(115 + l, 670 - temp2), 70 + 80 * j, 180, 125), CamScript.karScoreStrings[CamScript.targetIndices[i]] + ((gambleTimes[i] >= 0) ? " (+" : " (") + Convert.ToString(gambleTimes[i]) + ")", mainSkin.customStyles[24]);
						}
						else
						{
							temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(CamScript.karScoreStrings[CamScript.targetIndices[i]])).x;
							GUI.Label(new Rect(Mathf.Min(115 + l, 670 - temp2), 70 + 80 * j, 180, 125), CamScript.karScoreStrings[CamScript.targetIndices[i]], mainSkin.customStyles[26]);
							GUI.Label(new Rect(Mathf.Min(115 + l, 670 - temp2), 70 + 80 * j, 180, 125), CamScript.karScoreStrings[CamScript.targetIndices[i]], mainSkin.customStyles[24]);
						}
					}
					else
					{
						if (i == gambleTarget || i == gambleBetter)
						{
							// Negative scores use a rect starting at 0 whose width reaches at
							// least the zero line (90+l) or the text width plus 110.
							temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(CamScript.karScoreStrings[CamScript.targetIndices[i]] + ((gambleTimes[i] < 0) ? " (" : " (+") + Convert.ToString(gambleTimes[i]) + ")")).x;
							GUI.Label(new Rect(0, 70 + 80 * j, Mathf.Max(90 + l, 110 + temp2), 125), CamScript.karScoreStrings[CamScript.targetIndices[i]] + ((gambleTimes[i] < 0) ? " (" : " (+") + Convert.ToString(gambleTimes[i]) + ")", mainSkin.customStyles[27]);
							GUI.Label(new Rect(0, 70 + 80 * j, Mathf.Max(90 + l, 110 + temp2), 125), CamScript.karScoreStrings[CamScript.targetIndices[i]] + ((gambleTimes[i] < 0) ? " (" : " (+") + Convert.ToString(gambleTimes[i]) + ")", mainSkin.customStyles[25]);
						}
						else
						{
							temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(CamScript.karScoreStrings[CamScript.targetIndices[i]])).x;
							GUI.Label(new Rect(0, 70 + 80 * j, Mathf.Max(90 + l, 110 + temp2), 125), CamScript.karScoreStrings[CamScript.targetIndices[i]], mainSkin.customStyles[27]);
							GUI.Label(new Rect(0, 70 + 80 * j, Mathf.Max(90 + l, 110 + temp2), 125), CamScript.karScoreStrings[CamScript.targetIndices[i]], mainSkin.customStyles[25]);
						}
					}
					// j advances only for slots with an index below 12, giving each of them an
					// 80-pixel row.
					j++;
				}
			}
			i++;
		}
		GUI.color = Color.white;
		GUI.Label(new Rect(0, 25, 198, 80), Convert.ToString(gambleLossValue), mainSkin.customStyles[15]);
		GUI.DrawTexture(new Rect(99, 80, 1, 650), scoreBar, ScaleMode.StretchToFill);
		GUI.Label(new Rect(611, 25, 198, 80), Convert.ToString(gambleWinValue), mainSkin.customStyles[15]);
		GUI.DrawTexture(new Rect(710, 80, 1, 650), scoreBar, ScaleMode.StretchToFill);
		GUI.EndGroup();
		if (!gambleResults)
		{
			// The bid panel fades in as the offset factor falls from 1 toward 0.
			float alphaValue = 1 - gambleMenuOffsetFactor;
			Color fadeColour = GUI.color;
			fadeColour.a = (alphaValue);
			GUI.color = fadeColour;
			GUI.BeginGroup(new Rect(880 + gambleMenuOffsetConst * gambleMenuOffsetFactor, 200, 900, 1050));
			GUI.Box(new Rect(0, 0, 450, 750), "BID");
			// The minus button appears only while the bid is above targetValue+1, the lowest bid
			// allowed.
			if (gambleValues[gambleBetter] > targetValue + 1)
			{
				GambleMinus(new Rect(25, 80, 200, 80), new GUIContent("-", "How long do you think you can survive?"));
			}
			GamblePlus(new Rect(225, 80, 200, 80), new GUIContent("+", "How long do you think you can survive?"));
			GUI.Label(new Rect(25, 80, 400, 80), Convert.ToString(gambleValues[gambleBetter]), mainSkin.customStyles[14]);
			// Each action needs two presses. The first stores buttonPressNum, and the "really"
			// button shows only while buttonPressNum still equals that stored value.
			if (bidConfirm != buttonPressNum && GUIButton(new Rect(25, 240, 400, 80), new GUIContent("place bid", "Commit to trying to survive " + gambleTimes[gambleBetter] + " seconds for " + gambleValues[gambleBetter] + " points!\nPress twice to confirm.")))
			{
				bidConfirm = buttonPressNum;
			}
			else
			{
				if (bidConfirm == buttonPressNum && GUIButton(new Rect(25, 240, 400, 80), new GUIContent("really place bid?", "Commit to trying to survive " + gambleTimes[gambleBetter] + " seconds for " + gambleValues[gambleBetter] + " points!\nPress again to confirm.")))
				{
					targetValue = gambleValues[gambleBetter];
					gambleTarget = gambleBetter;
					gambleTargetString = Convert.ToString(CamScript.kars[CamScript.targetIndices[gambleTarget]].score) + " (+" + Convert.ToString(targetValue) + ")";
					gambleBetter = ((gambleBetter < 7) ? (gambleBetter + 1) : 0);
					i = 0;
					while (i < 8)
					{
						if (cursorActivated[i])
						{
							// Active cursors are reset to a row at the top, 64 pixels apart and
							// centred on the screen. Slot 0 sits at centre-224 and slot 7 at
							// centre+224.
							cursorPosition[i].x = Screen.width * 0.5f - 224f + 64 * i;
							cursorPosition[i].y = 32f;
						}
						i++;
					}
				}
			}
			if (passConfirm != buttonPressNum && GUIButton(new Rect(25, 320, 400, 80), new GUIContent("pass", "Stakes getting too high? Give up on this round, and do what you can to stop the highest bidder from reaching their time-target.\nPress twice to confirm.")))
			{
				passConfirm = buttonPressNum;
			}
			else
			{
				if (passConfirm == buttonPressNum && GUIButton(new Rect(25, 320, 400, 80), new GUIContent("really pass?", "Stakes getting too high? Give up on this round, and do what you can to stop the highest bidder from reaching their time-target.\nPress again to confirm.")))
				{
					// A passed slot is skipped in every bidder scan until play starts and clears
					// gamblePassed.
					gamblePassed[gambleBetter] = true;
					gambleBetter = ((gambleBetter < 7) ? (gambleBetter + 1) : 0);
					i = 0;
					while (i < 8)
					{
						if (cursorActivated[i])
						{
							cursorPosition[i].x = Screen.width * 0.5f - 224f + 64 * i;
							cursorPosition[i].y = 32f;
						}
						i++;
					}
				}
			}
			if (restartConfirm != buttonPressNum && GUIButton(new Rect(25, 480, 400, 80), new GUIContent("restart", "Start Gamble again, like this no one ever won or lost any bids.\nPress twice to confirm.")))
			{
				restartConfirm = buttonPressNum;
			}
			else
			{
				if (restartConfirm == buttonPressNum && GUIButton(new Rect(25, 480, 400, 80), new GUIContent("really restart?", "Start Gamble again, like this no one ever won or lost any bids.\nPress again to confirm.")))
				{
					// Resets all scores and restarts the ante or play without reloading the level.
					i = 0;
					while (i < 20)
					{
						CamScript.kars[i].score = 0;
						CamScript.kars[i].roundsWon = 0;
						i++;
					}
					CamScript.heatRoundsWon = 0;
					CamScript.chillRoundsWon = 0;
					CamScript.heatScore = CamScript.chillScore = 0;
					Time.timeScale = 1;
					if (CamScript.gameMode == 3)
					{
						CamScript.mainMenu = MenuState.Gambling;
						StartCoroutine(giveRandomAnte());
					}
					else
					{
						CamScript.mainMenu = MenuState.Playing;
						rumbleSource.Play();
					}
					initialiseKars();
					boomSource.Stop();
					boostSource.Stop();
					beepSource.Stop();
				}
			}
			if (quitConfirm != buttonPressNum && GUIButton(new Rect(25, 560, 400, 80), new GUIContent("end round", "End this round and return to the main menu. You know, if everyone agrees - no bailing out just 'cause you're losing, OK?\nPress twice to confirm.")))
			{
				quitConfirm = buttonPressNum;
			}
			else
			{
				if (quitConfirm == buttonPressNum && GUIButton(new Rect(25, 560, 400, 80), new GUIContent("really end round?", "End this round and return to the main menu. You know, if everyone agrees - no bailing out just 'cause you're losing, OK?\nPress again to confirm.")))
				{
					// Ends the round: returns to player select, increments roundNum, stops the
					// game sounds, starts the music and deactivates the level object.
					Time.timeScale = 1;
					CamScript.roundNum++;
					CamScript.mainMenu = MenuState.PlayerSelect;
					boomSource.Stop();
					boostSource.Stop();
					beepSource.Stop();
					musicSource.Play();
					if (musicOn)
					{
						musicSource.PlayOneShot(introFillFile, 0.5f * AudioListener.volume);
					}
					disableWeakSpot();
					thisLevel.gameObject.SetActive(false);
				}
			}
			GUI.EndGroup();
			float fade = 1;
			Color faderColour = GUI.color;
			faderColour.a = (fade);
			GUI.color = faderColour;
			// Shows the heading in the current bidder's colour above the bid header.
			if (CamScript.targetIndices[gambleBetter] >= 0)
			{
				GUI.DrawTexture(new Rect(215, -50, 1024, 256), headingTex[CamScript.kars[CamScript.targetIndices[gambleBetter]].colourChoice]);
				GUI.DrawTexture(new Rect(215, 60, 1024, 256), h_bid);
			}
		}
		else if (gambleResults)
		{
			// While results are showing, the heading is the ante header during an ante. Otherwise
			// it is the target's colour with h_score or h_denied, depending on gambleWon.
			if (givingAnte)
			{
				GUI.DrawTexture(new Rect(215, 5, 1024, 256), h_ante);
			}
			else
			{
				GUI.DrawTexture(new Rect(215, -50, 1024, 256), headingTex[CamScript.kars[CamScript.targetIndices[gambleTarget]].colourChoice]);
				if (gambleWon)
				{
					GUI.DrawTexture(new Rect(215, 60, 1024, 256), h_score);
				}
				else
				{
					GUI.DrawTexture(new Rect(215, 60, 1024, 256), h_denied);
				}
			}
		}
		return;
	}
}

using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;
using UnityScript.Lang;

public partial class CamScript : MonoBehaviour
{
	public virtual IEnumerator drawTop(int blank)
	{
		swapMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(new Vector3(offsetVec.x, (float)0, offsetVec.z), Quaternion.identity, scale);
		GUI.DrawTexture(new Rect((float)0, (float)0, (float)1440, (float)125), topTex);
		if (!isDemo && GUIButton(new Rect((float)50, (float)0, (float)224, (float)80), new GUIContent("< back", "Change game mode, change settings, or just enjoy that lovely title screen.")) || isDemo && GUIButton(new Rect((float)50, (float)0, (float)268, (float)80), new GUIContent("< back", "Change game mode, find out more about KarBOOM, change settings, or just enjoy that lovely title screen.")))
		{
			CamScript.mainMenu = MenuState.MainMenu;
		}
		if (!isDemo)
		{
			if (blank == 0)
			{
				GUI.Label(new Rect((float)274, (float)0, (float)223, (float)80), "stage", mainSkin.customStyles[19]);
			}
			else
			{
				if (GUIButton(new Rect((float)274, (float)0, (float)223, (float)80), new GUIContent("stage", "Where do you want to play?")))
				{
					CamScript.mainMenu = MenuState.LevelSelect;
				}
			}
		}
		if (blank == 2)
		{
			if (!isDemo)
			{
				GUI.Label(new Rect((float)497, (float)0, (float)223, (float)80), "players", mainSkin.customStyles[19]);
			}
			else
			{
				GUI.Label(new Rect((float)318, (float)0, (float)268, (float)80), "players", mainSkin.customStyles[19]);
			}
		}
		else
		{
			if (!isDemo && GUIButton(new Rect((float)497, (float)0, (float)223, (float)80), new GUIContent("players", "Change your kars, colour, style, weight, who's playing and who's not, all here.")) || isDemo && GUIButton(new Rect((float)318, (float)0, (float)268, (float)80), new GUIContent("players", "Change your kars, colour, style, weight, who's playing and who's not, all here.")))
			{
				CamScript.mainMenu = MenuState.PlayerSelect;
			}
		}
		if (blank == 1)
		{
			if (!isDemo)
			{
				GUI.Label(new Rect((float)720, (float)0, (float)223, (float)80), "rules", mainSkin.customStyles[19]);
			}
			else
			{
				GUI.Label(new Rect((float)586, (float)0, (float)268, (float)80), "rules", mainSkin.customStyles[19]);
			}
		}
		else
		{
			if (!isDemo && GUIButton(new Rect((float)720, (float)0, (float)223, (float)80), new GUIContent("rules", "How is the winner decided? Change the finer details here!")) || isDemo && GUIButton(new Rect((float)586, (float)0, (float)268, (float)80), new GUIContent("rules", "How is the winner decided? Change the finer details here!")))
			{
				CamScript.mainMenu = MenuState.Rules;
			}
		}
		if (blank == 3)
		{
			if (!isDemo)
			{
				GUI.Label(new Rect((float)943, (float)0, (float)223, (float)80), "mutators", mainSkin.customStyles[19]);
			}
			else
			{
				GUI.Label(new Rect((float)854, (float)0, (float)268, (float)80), "mutators", mainSkin.customStyles[19]);
			}
		}
		else
		{
			if (!isDemo && GUIButton(new Rect((float)943, (float)0, (float)223, (float)80), new GUIContent("mutators", "Weird ways you can change the game.")) || isDemo && GUIButton(new Rect((float)854, (float)0, (float)268, (float)80), new GUIContent("mutators", "Weird ways you can change the game.")))
			{
				CamScript.mainMenu = MenuState.MutatorSelect;
			}
		}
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
		if (!isDemo && GUIButton(new Rect((float)1166, (float)0, (float)224, (float)80), new GUIContent("play >", (j >= 2) ? ((k >= 2) ? "PLAY Kar<b>BOOM</b> <i>NOW</i>!" : "Two or more players required to play.") : "Two or more human players required for Gamble.")) || isDemo && GUIButton(new Rect((float)1122, (float)0, (float)268, (float)80), new GUIContent("play >", (j >= 2) ? ((k >= 2) ? "PLAY Kar<b>BOOM</b> <i>NOW</i>!" : "Two or more players required to play.") : "Two or more human players required for Gamble.")))
		{
			if (k < 2 || j < 2)
			{
				GUI.matrix = swapMat;
				yield break;
			}
			CamScript.mainMenu = MenuState.Loading;
			GUI.matrix = swapMat;
			yield return null;
			yield return null;
			CamScript.heatRoundsWon = 0;
			CamScript.chillRoundsWon = 0;
			CamScript.heatScore = CamScript.chillScore = 0;
			i = 0;
			while (i < 20)
			{
				(CamScript.kars[i] as KarScript).score = 0;
				(CamScript.kars[i] as KarScript).roundsWon = 0;
				i++;
			}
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
			Time.timeScale = (float)1;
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
		gambleMenuOffsetFactor = (float)1;
		gambleMenuOffsetVel = (float)8;
		yield return new WaitForSeconds((float)1);
		float waitTime = Mathf.Abs((float)((double)1 / Convert.ToDouble(targetValue)));
		while (targetValue > 0)
		{
			yield return new WaitForSeconds(waitTime);
			targetValue -= 1;
			gambleTimes[gambleTarget] = targetValue;
			gambleValues[gambleTarget] = gambleTimes[gambleTarget];
			(CamScript.kars[CamScript.targetIndices[gambleTarget]] as KarScript).score += 1;
			CamScript.karScoreStrings[CamScript.targetIndices[gambleTarget]] = Convert.ToString((CamScript.kars[CamScript.targetIndices[gambleTarget]] as KarScript).score);
		}
		while (targetValue < 0)
		{
			yield return new WaitForSeconds(waitTime);
			targetValue += 1;
			gambleTimes[gambleTarget] = targetValue;
			gambleValues[gambleTarget] = gambleTimes[gambleTarget];
			(CamScript.kars[CamScript.targetIndices[gambleTarget]] as KarScript).score -= 1;
			CamScript.karScoreStrings[CamScript.targetIndices[gambleTarget]] = Convert.ToString((CamScript.kars[CamScript.targetIndices[gambleTarget]] as KarScript).score);
		}
		yield return new WaitForSeconds((float)0.5);
		if ((CamScript.kars[CamScript.targetIndices[gambleTarget]] as KarScript).score <= gambleLossValue)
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
		gambleMenuOffsetVel = (float)-8;
		gambleResults = false;
		gambleBetter = ((gambleBetter != 7) ? (gambleBetter + 1) : 0);
		targetValue = gambleAnte;
		i = 0;
		while (i < 8)
		{
			gambleTimes[i] = (gambleValues[i] = ((i != gambleTarget) ? (gambleAnte + 1) : gambleAnte));
			i++;
		}
		gambleTargetString = Convert.ToString((CamScript.kars[CamScript.targetIndices[gambleTarget]] as KarScript).score) + " (+" + Convert.ToString(targetValue) + ")";
		yield break;
	}
	public virtual IEnumerator giveRandomAnte()
	{
		gambleTarget = -1;
		gambleBetter = 7;
		gambleResults = true;
		givingAnte = true;
		gambleMenuOffsetFactor = (float)1;
		gambleMenuOffsetVel = (float)8;
		int numPlayers = 0;
		targetValue = 0;
		i = 0;
		while (i < 8)
		{
			gambleTimes[i] = (gambleValues[i] = gambleAnte);
			if (CamScript.targetIndices[i] >= 0 && CamScript.targetIndices[i] < 12 && (CamScript.kars[CamScript.targetIndices[i]] as KarScript).score > gambleLossValue)
			{
				numPlayers++;
			}
			i++;
		}
		numPlayers = UnityEngine.Random.Range(2, 4) * numPlayers + UnityEngine.Random.Range(0, numPlayers);
		while (numPlayers > 0)
		{
			j = 0;
			gambleBetter = ((gambleBetter >= 7) ? (0) : (gambleBetter + 1));
			while ((CamScript.targetIndices[gambleBetter] < 0 || (CamScript.kars[CamScript.targetIndices[gambleBetter]] as KarScript).score <= gambleLossValue || gambleBetter == gambleTarget || gamblePassed[gambleBetter] || CamScript.targetIndices[gambleBetter] >= 12) && j < 8)
			{
				gambleBetter = ((gambleBetter >= 7) ? (0) : (gambleBetter + 1));
				j++;
				gambleValues[gambleBetter] = gambleTimes[gambleBetter];
			}
			yield return new WaitForSeconds((float)1 / numPlayers);
			if (CamScript.roundOver || CamScript.mainMenu != MenuState.Gambling)
			{
				givingAnte = false;
				gambleResults = false;
				yield break;
			}
			numPlayers--;
		}
		gambleTarget = gambleBetter;
		targetValue = gambleAnte;
		i = 0;
		while (i < 8)
		{
			gambleTimes[i] = (gambleValues[i] = ((i != gambleTarget) ? (gambleAnte + 1) : gambleAnte));
			i++;
		}
		gambleTargetString = Convert.ToString((CamScript.kars[CamScript.targetIndices[gambleTarget]] as KarScript).score) + " (+" + Convert.ToString(targetValue) + ")";
		yield return new WaitForSeconds((float)1);
		if (CamScript.roundOver || CamScript.mainMenu != MenuState.Gambling)
		{
			givingAnte = false;
			gambleResults = false;
			yield break;
		}
		gambleBetter = ((gambleBetter != 7) ? (gambleBetter + 1) : 0);
		gambleResults = false;
		givingAnte = false;
		gambleMenuOffsetVel = (float)-8;
		yield break;
	}
	public virtual void GUIGamble()
	{
		GUI.BeginGroup(new Rect((float)110 + gambleMenuOffsetConst * gambleMenuOffsetFactor, (float)200, (float)900, (float)1050));
		i = 0;
		if (!gambleResults)
		{
			while ((CamScript.targetIndices[gambleBetter] < 0 || (CamScript.kars[CamScript.targetIndices[gambleBetter]] as KarScript).score <= gambleLossValue || gambleBetter == gambleTarget || gamblePassed[gambleBetter] || CamScript.targetIndices[gambleBetter] >= 12) && i < 8)
			{
				gambleBetter = ((gambleBetter >= 7) ? (0) : (gambleBetter + 1));
				i++;
				gambleValues[gambleBetter] = gambleTimes[gambleBetter];
			}
		}
		if (i == 8)
		{
			CamScript.mainMenu = MenuState.Playing;
			CamScript.victory = 0;
			initialiseKars();
			i = 0;
			while (i < 20)
			{
				(CamScript.kars[i] as KarScript).roundsWon = 0;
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
			Time.timeScale = (float)1;
			rumbleSource.Play();
			boomSource.Stop();
			boostSource.Stop();
			beepSource.Stop();
			GUI.EndGroup();
			return;
		}
		GUI.Box(new Rect((float)0, (float)0, (float)770, (float)770), string.Empty, mainSkin.customStyles[9]);
		j = 0;
		temp = (float)610 / (float)(gambleWinValue - gambleLossValue);
		l = (int)(-gambleLossValue * temp);
		i = 0;
		while (i < 8)
		{
			if (i != gambleTarget)
			{
				gambleTimes[i] = (gambleValues[i] = Mathf.Max(gambleTimes[i], targetValue + 1));
			}
			if (CamScript.targetIndices[i] >= 0)
			{
				if (i == gambleBetter)
				{
					float fill = Mathf.Sin(Time.time * 4f) * 0.125f + 0.125f;
					Color currColour = GUI.color;
					currColour.a = (fill);
					GUI.color = currColour;
					GUI.DrawTexture(new Rect((float)25, (float)(85 + 80 * j), (float)720, (float)74), blankBar, ScaleMode.StretchToFill);
				}
				if ((CamScript.kars[CamScript.targetIndices[i]] as KarScript).score < 0)
				{
					k = (m = (int)Mathf.Max((float)(100 + l) + (float)((CamScript.kars[CamScript.targetIndices[i]] as KarScript).score) * temp, (float)100));
					n = -(m - 100 - l);
				}
				else if ((CamScript.kars[CamScript.targetIndices[i]] as KarScript).score == 0)
				{
					m = 100 + l;
					n = 1;
					k = m + n;
				}
				else
				{
					m = 101 + l;
					n = (int)Mathf.Min((float)(CamScript.kars[CamScript.targetIndices[i]] as KarScript).score * temp, (float)(610 - l));
					k = m + n;
				}
				GUI.color = (((CamScript.kars[CamScript.targetIndices[i]] as KarScript).colourChoice != 13) ? (colours[(CamScript.kars[CamScript.targetIndices[i]] as KarScript).colourChoice]) : (Color.grey));
				GUI.DrawTexture(new Rect((float)m, (float)(90 + 80 * j), (float)n, (float)64), scoreBar, ScaleMode.StretchToFill);
				if (i == gambleTarget || i == gambleBetter)
				{
					GUI.color *= 0.5f;
					GUI.DrawTexture(new Rect((float)k, (float)(90 + 80 * j), (gambleTimes[i] >= 0) ? Mathf.Min((float)gambleTimes[i] * temp, (float)(710 - k)) : Mathf.Max((float)gambleTimes[i] * temp, (float)(100 - k)), (float)64), scoreBar, ScaleMode.StretchToFill);
				}
				GUI.color = Color.white;
				if (CamScript.targetIndices[i] < 0 || (CamScript.kars[CamScript.targetIndices[i]] as KarScript).score <= gambleLossValue || CamScript.targetIndices[i] >= 12)
				{
					GUI.DrawTexture(new Rect((float)48, (float)(106 + 80 * j), (float)32, (float)32), gambleXTex);
				}
				else if (gamblePassed[i])
				{
					GUI.DrawTexture(new Rect((float)48, (float)(106 + 80 * j), (float)32, (float)32), gamblePassTex);
				}
				else if (i == gambleTarget)
				{
					GUI.DrawTexture(new Rect((float)48, (float)(106 + 80 * j), (float)32, (float)32), gambleTargTex);
				}
				else if (i == gambleBetter)
				{
					GUI.DrawTexture(new Rect((float)48, (float)(106 + 80 * j), (float)32, (float)32), gambleBettTex);
				}
				else
				{
					GUI.DrawTexture(new Rect((float)48, (float)(106 + 80 * j), (float)32, (float)32), gamblePendTex);
				}
				if (CamScript.targetIndices[i] >= 0 && CamScript.targetIndices[i] < 12)
				{
					if ((CamScript.kars[CamScript.targetIndices[i]] as KarScript).score >= 0)
					{
						if (i == gambleTarget || i == gambleBetter)
						{
							temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(CamScript.karScoreStrings[CamScript.targetIndices[i]] + (((float)(gambleTimes[i]) >= (float)0) ? " (+" : " (") + Convert.ToString(gambleTimes[i]) + ")")).x;
							GUI.Label(new Rect(Mathf.Min((float)(115 + l), (float)(670) - temp2), (float)(70 + 80 * j), (float)180, (float)125), CamScript.karScoreStrings[CamScript.targetIndices[i]] + (((float)(gambleTimes[i]) >= (float)0) ? " (+" : " (") + Convert.ToString(gambleTimes[i]) + ")", mainSkin.customStyles[26]);
							GUI.Label(new Rect(Mathf.Min((float)(115 + l), (float)(670) - temp2), (float)(70 + 80 * j), (float)180, (float)125), CamScript.karScoreStrings[CamScript.targetIndices[i]] + (((float)(gambleTimes[i]) >= (float)0) ? " (+" : " (") + Convert.ToString(gambleTimes[i]) + ")", mainSkin.customStyles[24]);
						}
						else
						{
							temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(CamScript.karScoreStrings[CamScript.targetIndices[i]])).x;
							GUI.Label(new Rect(Mathf.Min((float)(115 + l), (float)(670) - temp2), (float)(70 + 80 * j), (float)180, (float)125), CamScript.karScoreStrings[CamScript.targetIndices[i]], mainSkin.customStyles[26]);
							GUI.Label(new Rect(Mathf.Min((float)(115 + l), (float)(670) - temp2), (float)(70 + 80 * j), (float)180, (float)125), CamScript.karScoreStrings[CamScript.targetIndices[i]], mainSkin.customStyles[24]);
						}
					}
					else
					{
						if (i == gambleTarget || i == gambleBetter)
						{
							temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(CamScript.karScoreStrings[CamScript.targetIndices[i]] + (((float)(gambleTimes[i]) < (float)0) ? " (" : " (+") + Convert.ToString(gambleTimes[i]) + ")")).x;
							GUI.Label(new Rect((float)0, (float)(70 + 80 * j), Mathf.Max((float)(90 + l), (float)110 + temp2), (float)125), CamScript.karScoreStrings[CamScript.targetIndices[i]] + (((float)(gambleTimes[i]) < (float)0) ? " (" : " (+") + Convert.ToString(gambleTimes[i]) + ")", mainSkin.customStyles[27]);
							GUI.Label(new Rect((float)0, (float)(70 + 80 * j), Mathf.Max((float)(90 + l), (float)110 + temp2), (float)125), CamScript.karScoreStrings[CamScript.targetIndices[i]] + (((float)(gambleTimes[i]) < (float)0) ? " (" : " (+") + Convert.ToString(gambleTimes[i]) + ")", mainSkin.customStyles[25]);
						}
						else
						{
							temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(CamScript.karScoreStrings[CamScript.targetIndices[i]])).x;
							GUI.Label(new Rect((float)0, (float)(70 + 80 * j), Mathf.Max((float)(90 + l), (float)110 + temp2), (float)125), CamScript.karScoreStrings[CamScript.targetIndices[i]], mainSkin.customStyles[27]);
							GUI.Label(new Rect((float)0, (float)(70 + 80 * j), Mathf.Max((float)(90 + l), (float)110 + temp2), (float)125), CamScript.karScoreStrings[CamScript.targetIndices[i]], mainSkin.customStyles[25]);
						}
					}
					j++;
				}
			}
			i++;
		}
		GUI.color = Color.white;
		GUI.Label(new Rect((float)0, (float)25, (float)198, (float)80), Convert.ToString(gambleLossValue), mainSkin.customStyles[15]);
		GUI.DrawTexture(new Rect((float)99, (float)80, (float)1, (float)650), scoreBar, ScaleMode.StretchToFill);
		GUI.Label(new Rect((float)611, (float)25, (float)198, (float)80), Convert.ToString(gambleWinValue), mainSkin.customStyles[15]);
		GUI.DrawTexture(new Rect((float)710, (float)80, (float)1, (float)650), scoreBar, ScaleMode.StretchToFill);
		GUI.EndGroup();
		if (!gambleResults)
		{
			float alphaValue = (float)1 - gambleMenuOffsetFactor;
			Color fadeColour = GUI.color;
			fadeColour.a = (alphaValue);
			GUI.color = fadeColour;
			GUI.BeginGroup(new Rect((float)880 + gambleMenuOffsetConst * gambleMenuOffsetFactor, (float)200, (float)900, (float)1050));
			GUI.Box(new Rect((float)0, (float)0, (float)450, (float)750), "BID");
			if (gambleValues[gambleBetter] > targetValue + 1)
			{
				GambleMinus(new Rect((float)25, (float)80, (float)200, (float)80), new GUIContent("-", "How long do you think you can survive?"));
			}
			GamblePlus(new Rect((float)225, (float)80, (float)200, (float)80), new GUIContent("+", "How long do you think you can survive?"));
			GUI.Label(new Rect((float)25, (float)80, (float)400, (float)80), Convert.ToString(gambleValues[gambleBetter]), mainSkin.customStyles[14]);
			if (bidConfirm != buttonPressNum && GUIButton(new Rect((float)25, (float)240, (float)400, (float)80), new GUIContent("place bid", "Commit to trying to survive " + gambleTimes[gambleBetter] + " seconds for " + gambleValues[gambleBetter] + " points!\nPress twice to confirm.")))
			{
				bidConfirm = buttonPressNum;
			}
			else
			{
				if (bidConfirm == buttonPressNum && GUIButton(new Rect((float)25, (float)240, (float)400, (float)80), new GUIContent("really place bid?", "Commit to trying to survive " + gambleTimes[gambleBetter] + " seconds for " + gambleValues[gambleBetter] + " points!\nPress again to confirm.")))
				{
					targetValue = gambleValues[gambleBetter];
					gambleTarget = gambleBetter;
					gambleTargetString = Convert.ToString((CamScript.kars[CamScript.targetIndices[gambleTarget]] as KarScript).score) + " (+" + Convert.ToString(targetValue) + ")";
					gambleBetter = ((gambleBetter < 7) ? (gambleBetter + 1) : 0);
					i = 0;
					while (i < 8)
					{
						if (cursorActivated[i])
						{
							cursorPosition[i].x = (float)Screen.width * 0.5f - 224f + (float)(64 * i);
							cursorPosition[i].y = 32f;
						}
						i++;
					}
				}
			}
			if (passConfirm != buttonPressNum && GUIButton(new Rect((float)25, (float)320, (float)400, (float)80), new GUIContent("pass", "Stakes getting too high? Give up on this round, and do what you can to stop the highest bidder from reaching their time-target.\nPress twice to confirm.")))
			{
				passConfirm = buttonPressNum;
			}
			else
			{
				if (passConfirm == buttonPressNum && GUIButton(new Rect((float)25, (float)320, (float)400, (float)80), new GUIContent("really pass?", "Stakes getting too high? Give up on this round, and do what you can to stop the highest bidder from reaching their time-target.\nPress again to confirm.")))
				{
					gamblePassed[gambleBetter] = true;
					gambleBetter = ((gambleBetter < 7) ? (gambleBetter + 1) : 0);
					i = 0;
					while (i < 8)
					{
						if (cursorActivated[i])
						{
							cursorPosition[i].x = (float)Screen.width * 0.5f - 224f + (float)(64 * i);
							cursorPosition[i].y = 32f;
						}
						i++;
					}
				}
			}
			if (restartConfirm != buttonPressNum && GUIButton(new Rect((float)25, (float)480, (float)400, (float)80), new GUIContent("restart", "Start Gamble again, like this no one ever won or lost any bids.\nPress twice to confirm.")))
			{
				restartConfirm = buttonPressNum;
			}
			else
			{
				if (restartConfirm == buttonPressNum && GUIButton(new Rect((float)25, (float)480, (float)400, (float)80), new GUIContent("really restart?", "Start Gamble again, like this no one ever won or lost any bids.\nPress again to confirm.")))
				{
					i = 0;
					while (i < 20)
					{
						(CamScript.kars[i] as KarScript).score = 0;
						(CamScript.kars[i] as KarScript).roundsWon = 0;
						i++;
					}
					CamScript.heatRoundsWon = 0;
					CamScript.chillRoundsWon = 0;
					CamScript.heatScore = CamScript.chillScore = 0;
					Time.timeScale = (float)1;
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
			if (quitConfirm != buttonPressNum && GUIButton(new Rect((float)25, (float)560, (float)400, (float)80), new GUIContent("end round", "End this round and return to the main menu. You know, if everyone agrees - no bailing out just 'cause you're losing, OK?\nPress twice to confirm.")))
			{
				quitConfirm = buttonPressNum;
			}
			else
			{
				if (quitConfirm == buttonPressNum && GUIButton(new Rect((float)25, (float)560, (float)400, (float)80), new GUIContent("really end round?", "End this round and return to the main menu. You know, if everyone agrees - no bailing out just 'cause you're losing, OK?\nPress again to confirm.")))
				{
					Time.timeScale = (float)1;
					CamScript.roundNum++;
					CamScript.mainMenu = MenuState.PlayerSelect;
					boomSource.Stop();
					boostSource.Stop();
					beepSource.Stop();
					musicSource.Play();
					if (musicOn)
					{
						musicSource.PlayOneShot(introFillFile, (float)0.5 * AudioListener.volume);
					}
					disableWeakSpot();
					thisLevel.gameObject.SetActive(false);
				}
			}
			GUI.EndGroup();
			float fade = (float)1;
			Color faderColour = GUI.color;
			faderColour.a = (fade);
			GUI.color = faderColour;
			if (CamScript.targetIndices[gambleBetter] >= 0)
			{
				GUI.DrawTexture(new Rect((float)215, (float)(-50), (float)1024, (float)256), headingTex[(CamScript.kars[CamScript.targetIndices[gambleBetter]] as KarScript).colourChoice]);
				GUI.DrawTexture(new Rect((float)215, (float)60, (float)1024, (float)256), h_bid);
			}
		}
		else if (gambleResults)
		{
			if (givingAnte)
			{
				GUI.DrawTexture(new Rect((float)215, (float)5, (float)1024, (float)256), h_ante);
			}
			else
			{
				GUI.DrawTexture(new Rect((float)215, (float)(-50), (float)1024, (float)256), headingTex[(CamScript.kars[CamScript.targetIndices[gambleTarget]] as KarScript).colourChoice]);
				if (gambleWon)
				{
					GUI.DrawTexture(new Rect((float)215, (float)60, (float)1024, (float)256), h_score);
				}
				else
				{
					GUI.DrawTexture(new Rect((float)215, (float)60, (float)1024, (float)256), h_denied);
				}
			}
		}
		return;
	}
}

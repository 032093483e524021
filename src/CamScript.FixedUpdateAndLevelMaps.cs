/*
 * Runs the match each physics step and supplies per-level map lookups for bots. FixedUpdate gates
 * input during the start countdown, counts the scoring cars that still have lives, and ends the
 * round, starts a tie-break or calls overtime under the elimination, time-limit and score-limit
 * rules. It then respawns cars and the ball, frames the camera around every tracked object, and
 * sets the engine rumble audio. Ending a round sets roundOver and starts postGameToResults, and
 * the roundOver check stops that from running twice. The colour helpers map a world position into
 * the current level renderer's bounds and sample a per-level texture there; PickTarget and
 * CheckZoneSafe use them for bot decisions.
 */
using System;
using UnityEngine;

public partial class CamScript:MonoBehaviour
{
	public void FixedUpdate ()
	{
		canFall = true;//hevil hack
		if(mainMenu == MenuState.Playing)
		{
			// The clamp at -2 keeps the countdown from falling without limit. Example: at a 0.02
			// step, a countdown of 3 blocks input for 150 steps.
			startupCountdown = Mathf.Max(startupCountdown-Time.fixedDeltaTime,-2);
			if(startupCountdown>0)
				KarInput.blocked = true;
			else
				KarInput.blocked = false;
		}
		else if(mainMenu != MenuState.Paused && mainMenu != MenuState.Loading)
		{
			// Paused and Loading keep the countdown and block state as they are, so a pause or a
			// load does not restart or skip the countdown.
			startupCountdown = -2;
			KarInput.blocked = false;
		}
		// d counts scoring cars with lives left, and flag keeps the last such index. The team
		// counters include only cars that are currently active, and the respawn check later caps
		// each team by them.
		int d = 0;
		int TeamBflag = 0;
		int TeamAflag = 0;
		int flag = -1;
		for(i = 0; i<kars.Length; i++)
			if(kars[i].showScore && kars[i].lives > 0)
			{
				flag = i;
				d++;
				if(karsActive[i]>0)
					if(kars[i].teamChill)
						TeamAflag++;
					else
						TeamBflag++;
			}
		// In team elimination the team scores override the car count: both at or below zero takes
		// the tie path, exactly one takes the single-winner path, and otherwise the car count
		// stands.
		if(teamEnabled && gameMode == 1 && victory == 1)//if both teams have elimination!
			if((heatScore <= 0 && chillScore <= 0))
				d = 0;
			else if(heatScore <= 0 || chillScore <= 0)
				d = 1;
		
		// One survivor or none ends the round; the roundOver test keeps this from firing again on
		// later steps.
		if(d <= 1 && mainMenu==MenuState.Playing && !roundOver)
		{
			Debug.Log("GAME!");
			if(d==1)
			{
				Debug.Log("Not a tie!");
				if(!teamEnabled)
				{
					winnerId = flag;
					roundOver = true;
					camShake = 15f;
					StartCoroutine(postGameToResults());
				}
				else
				{
					// If the team scores are equal, roundOver stays false, so the check runs again
					// on the next step.
					if(chillScore>heatScore)
					{
						winnerId = 1;
						roundOver = true;
						camShake = 15f;
						StartCoroutine(postGameToResults());
					}
					else if(heatScore>chillScore)
					{
						winnerId = 0;
						roundOver = true;
						camShake = 15f;
						StartCoroutine(postGameToResults());
					}
				}
			}
			else//so d=0, all players are eliminated... time to do tie-breakers
			{
				// The tie-break revives whoever died last. temp tracks the latest timeOfDeath, and
				// a later time clears all earlier marks. Example: times 5, 9, 9 mark slot 0, then
				// slot 1 alone, then slots 1 and 2.
				if(teamEnabled)
				{
					winnerId = -1;
					heatScore = 1;
					chillScore = 1;
					temp=0;
					for(i=0; i<8; i++)
						if(targetIndices[i]>=0)
							if(kars[targetIndices[i]].timeOfDeath==temp)
								handyCheckList[i] = true;
							else if(kars[targetIndices[i]].timeOfDeath>temp)
							{
								temp = kars[targetIndices[i]].timeOfDeath;
								for(j=0; j<i; j++)
									if(targetIndices[j]>=0)
										handyCheckList[j] = false;
								handyCheckList[i] = true;
							}
							else
								handyCheckList[i] = false;
					// Marked cars restart with one life and a score of 1. Unmarked cars that are
					// not almost fully active are zeroed, so they cannot respawn.
					for(i=0; i<8; i++)
						if(targetIndices[i]>=0)
							if(handyCheckList[i])
							{
								kars[targetIndices[i]].score = 1;
								kars[targetIndices[i]].lives = 1;
								karScoreStrings[targetIndices[i]] = "1";
							}
							else if(karsActive[targetIndices[i]]<0.9f)
							{
								kars[targetIndices[i]].score = 0;
								kars[targetIndices[i]].lives = 0;
							}
					breakTheTie = 2f;
				}
				else
				{
					// A free-for-all in mode 0 ends as a draw; other modes revive the last to die.
					if(gameMode==0)
					{
						roundOver = true;
						camShake = 15f;
						winnerId = -1;
						StartCoroutine(postGameToResults());
					}
					else
					{
						temp=0;
						for(i=0; i<8; i++)
							if(targetIndices[i]>=0)
								if(kars[targetIndices[i]].timeOfDeath==temp)
									handyCheckList[i] = true;
								else if(kars[targetIndices[i]].timeOfDeath>temp)
								{
									temp = kars[targetIndices[i]].timeOfDeath;
									for(j=0; j<i; j++)
										if(targetIndices[j]>=0)
											handyCheckList[j] = false;
									handyCheckList[i] = true;
								}
								else
									handyCheckList[i] = false;
						for(i=0; i<8; i++)
							if(targetIndices[i]>=0 && handyCheckList[i])
							{
								kars[targetIndices[i]].score = 1;
								kars[targetIndices[i]].lives = 1;
								karScoreStrings[targetIndices[i]] = "1";
							}
						breakTheTie = 2f;
					}
				}
			}
		}
		// With victory 0 the round is timed. Time.deltaTime returns the fixed step inside
		// FixedUpdate, and the clock only runs once the countdown is over.
		if(mainMenu==MenuState.Playing && !roundOver && gameMode!=0)
			if(victory==0)
			{
				if(startupCountdown<=0)
					timeLimit-=Time.deltaTime;
				if(timeLimit<=0)
				{
					timeLimit = 0;
					Debug.Log("GAME!");
					// In mode 3, whoever holds the targetIndices[gambleTarget] slot when time runs
					// out is the winner.
					if(gameMode==3)
					{
						roundOver = true;
						camShake = 15f;
						flag = targetIndices[gambleTarget];
						winnerId = flag;
						StartCoroutine(postGameToResults());
					}
					else
					{
						flag = 0;
						d = 0;
						if(teamEnabled)
						{
							if(chillScore>heatScore)
							{
								winnerId = 1;
								roundOver = true;
								camShake = 15f;
								StartCoroutine(postGameToResults());
							}
							else if(heatScore>chillScore)
							{
								winnerId = 0;
								roundOver = true;
								camShake = 15f;
								StartCoroutine(postGameToResults());
							}
							else
							{
								winnerId = -1;
								overtime = true;
							}
						}
						else
						{
							// The first loop finds the first scoring car. The second loop moves to
							// any later car whose score is at least as high, and sets d to 1 only
							// if that score equals the current leader's. Example: scores 3, 5, 5
							// end with d = 1, so the game goes to overtime.
							for(i=0; i<kars.Length; i++)
								if(kars[i].showScore)
								{
									flag = i;
									break;
								}
							// This skips the car just found so that it is not compared with
							// itself.
							i++;
							for(; i<kars.Length; i++)
								if(kars[i].showScore)
									if(!kars[flag].showScore || kars[i].score >= kars[flag].score)//so that the frontwards goes by order
									{
										if(kars[i].score == kars[flag].score)//if this player score equal to the last one
											d = 1;
										else
											d = 0;
										flag = i;
									}
							if(d==0)
							{
								winnerId = flag;
								roundOver = true;
								camShake = 15f;
								StartCoroutine(postGameToResults());
							}
							else
								overtime = true;
						}
					}
				}
				else if(gameMode==3 && kars[targetIndices[gambleTarget]].gameObject.activeSelf==false)
				{
					winnerId = targetIndices[gambleTarget];
					roundOver = true;
					Debug.Log("GAME!");
					camShake = 15f;
					targetValue = -targetValue;
					StartCoroutine(postGameToResults());
				}
			}
			else if(victory==2)
			{
				// With victory 2 the round is played to a score limit. A tie at the limit raises
				// scoreLimit by one and leaves the round open. Example: limit 10 and scores 10, 10
				// move the limit to 11.
				flag = -1;
				d = 0;
				if(teamEnabled)
				{
					if(chillScore>=scoreLimit || heatScore>=scoreLimit)
					{
						Debug.Log("GAME!");
						roundOver = true;
						if(chillScore>heatScore)
						{
							winnerId = 1;
							d = 0;
							camShake = 15f;
							StartCoroutine(postGameToResults());
						}
						else if(heatScore>chillScore)
						{
							winnerId = 0;
							d = 0;
							camShake = 15f;
							StartCoroutine(postGameToResults());
						}
						else
						{
							winnerId = -1;
							d = 1;
							roundOver = false;
							scoreLimit++;
							breakTheTie = 2f;
						}
					}
				}
				else
				{
					for(i=0; i<kars.Length; i++)
						if(kars[i].showScore && kars[i].score>=scoreLimit)
						{
							flag = i;
							break;
						}
					// If no car reached the limit, flag stays -1 and nothing happens.
					i++;
					if(flag>=0)
					{
						Debug.Log("GAME!");
						roundOver = true;
						for(; i<kars.Length; i++)
							if(kars[i].showScore && kars[i].score>=kars[flag].score)//so that the frontwards goes by order
							{
								if(kars[i].score == kars[flag].score)//if this player score equal to the last one
									d = 1;
								else
									d = 0;
								flag = i;
							}
						if(d==0)
						{
							Debug.Log("NO TIE!");
							winnerId = flag;
							camShake = 15f;
							StartCoroutine(postGameToResults());
						}
						else
						{
							Debug.Log("TIE!");
							winnerId = -1;
							roundOver = false;
							scoreLimit++;
							breakTheTie = 2f;
						}
					}
				}
			}
		// The coroutine is started again on every step while respawnTriggering stays true.
		if(respawnTriggering)
			StartCoroutine(respawnAllKars());
		Vector4 spawnTemp = new Vector4();
		if(mainMenu == MenuState.Playing)
		{
			// A car is eligible when its activity is at or below 0, it is scored, the level has a
			// spawn mesh and it has lives left. In team elimination, a team's score must also
			// exceed its count of active cars.
			foreach(KarScript newKar in kars)
				if(karsActive[(int)newKar.inputId]<=0 && newKar.showScore && levelSpawnMesh[currentLevelIndex] != null && kars[(int)newKar.inputId].lives>0)
					if(!teamEnabled || gameMode!=1 || victory!=1 || (chillScore>TeamAflag && newKar.teamChill) || (heatScore>TeamBflag && !newKar.teamChill))
					{
						// The car spawns only when spawnPos returns w above 40; otherwise the
						// attempt repeats on the next step.
						spawnTemp = spawnPos ((int)newKar.inputId);
						if(spawnTemp.w > 40)
						{
							// The framing loop lowers this value by 0.008 per step, and at or
							// below 0 the car becomes eligible for respawn again.
							karsActive[(int)newKar.inputId] = 1;
							newKar.gameObject.SetActive (true);
							newKar.transform.position = new Vector3(spawnTemp.x, spawnTemp.y, spawnTemp.z);
							newKar.rigidbody.velocity = Vector3.zero;
							newKar.rigidbody.angularVelocity = Vector3.zero;
							newKar.boostPower = 100f;
							if(newKar.boostFlashInst != null)
							{
								newKar.boostFlashInst.intensity = 0;
								newKar.boostFlashInst.renderer.enabled = false;
							}
							newKar.wheelSpeed = 0;
							newKar.engineSpeed = 0;
							newKar.spinSpeed = 0;
							newKar.lastAggressor = null;
							newKar.timeForAggressorCredit = 0;
							newKar.touchedGround = false;
							// The car turns to face the level's vertical axis at its own height.
							newKar.transform.LookAt (new Vector3(0,newKar.transform.position.y,0));
							newKar.heatFactor = -0.5f;
							newKar.wheelHeat = 0;
							newKar.justHadTheFlag = false;
							// Counting the new car here makes later spawns in the same step count
							// against the team cap.
							if(newKar.teamChill)
								TeamAflag++;
							else
								TeamBflag++;
						}
					}
			
			
			// Modes 0 and 3 never place the ball, but the heavy-ball deselection below still runs
			// in them.
			if(ballActive<=0)
				if((gameMode!=4 && mutators[2]) || (gameMode==4 && !mutators[3]))
				{
					if(gameMode!=0 && gameMode!=3)
					{
						ballActive = 1;
						ballInstance.gameObject.SetActive (true);
						ballInstance.transform.position = new Vector3(0,100,0);
						ballInstance.rigidbody.velocity = new Vector3(0,0,0);
						ballInstance.rigidbody.angularVelocity = Vector3.zero;
						if(ballInstance.selectorInst!=null)
							ballInstance.selectorInst.renderer.enabled = false;
						ballInstance.renderer.material.SetFloat("_HeatFactor",0);
						ballInstance.renderer.material.SetFloat("_OverHeatFactor",0);
						ballInstance.heatFactor = 0;
						ballInstance.untouched = true;
					}
					if(ballInstance.isHeavy)
						foreach(KarScript newKar in kars)
							if(newKar.showScore)
							{
								newKar.selected = false;
								if(mutators[0])
									newKar.renderer.material.SetTexture("_GlowMap",textureGlow);
							}
				}
		}
		// The screen bounds reset to the viewport centre on every step. minScreenPos.z starts at
		// 1000, so the first tracked object sets the nearest depth. Each object writes
		// tempScreenPos before CalculateScreenPositions is called.
		maxScreenPos.x = 0.5f;
		maxScreenPos.y = 0.5f;
		minScreenPos.x = 0.5f;
		minScreenPos.y = 0.5f;
		minScreenPos.z = 1000;
		// This flag becomes true once any object is framed. If nothing is framed, the camera
		// velocity decays by 0.7 per step.
		bool outOfBounds = false;
		//AUDIO
		float maxEngine = 0;
		float karCount = 0;
		float avgEngine = 0;
		
		foreach(KarScript newKar in kars)
			if(karsActive[(int)newKar.inputId]>0)
			{
				outOfBounds = true;
				tempScreenPos = camera.WorldToViewportPoint(newKar.transform.position);
				CalculateScreenPositions();
				karsActive[(int)newKar.inputId] = Mathf.Max(karsActive[(int)newKar.inputId]-0.008f,0);
				
				// Uses whichever is larger, the engine speed as a fraction of maxWheelSpeed or the
				// wheel heat.
				float engineFac = Mathf.Max(newKar.engineSpeed/newKar.maxWheelSpeed,newKar.wheelHeat);
				maxEngine = Mathf.Max(engineFac,maxEngine);
				avgEngine += engineFac;
				karCount++;
					
			}
		// A heavy ball is framed only while ballActive is above 4; any other ball is framed while
		// it is above 0.
		if(ballActive>0+(ballInstance.isHeavy?4:0))
		{
			outOfBounds = true;
			tempScreenPos = camera.WorldToViewportPoint(ballInstance.transform.position);
			CalculateScreenPositions();
		}
		if(captureFlagInstance.myChild.renderer.enabled)
		{
			outOfBounds = true;
			tempScreenPos = camera.WorldToViewportPoint(captureFlagInstance.transform.position);
			CalculateScreenPositions();
		}
		// From 1, ballActive reaches 0 after 125 steps, which allows the ball respawn again.
		ballActive = Mathf.Max(ballActive-0.008f,0);
		if(outOfBounds)
		{
			// maxDist is 1.35 times the larger viewport spread of the tracked objects.
			maxDist = Mathf.Max((maxScreenPos.x-minScreenPos.x)*1.35f, (maxScreenPos.y-minScreenPos.y)*1.35f);
			// The first term pushes back when the nearest object is closer than minDist, which
			// level 6 doubles. The second term compares the spread with a target distance that
			// moves from targetDist to upperTargetDist as depth grows; it is capped at 1 before
			// retreatSpeed is applied.
			camVel.z = -Mathf.Max(minDist*(currentLevelIndex!=6?1:2)-minScreenPos.z,Mathf.Min(maxDist-Mathf.Lerp(targetDist,upperTargetDist,Mathf.Clamp((minScreenPos.z-minDist*(currentLevelIndex!=6?1:2))*0.005f,0,1)),1)*retreatSpeed);
			// The x velocity is the right overshoot past borderRight minus the left overshoot past
			// borderLeft. Positions are clamped to ±1.5 and each overshoot is floored at -0.2.
			camVel.x = (Mathf.Max(Mathf.Min(maxScreenPos.x,1.5f)-borderRight,-0.2f) - Mathf.Max(borderLeft-Mathf.Max(minScreenPos.x,-1.5f),-0.2f))*strafeSpeed;
			// While the countdown is above 1.5 and both scores are 0, the upper border eases
			// toward 0.65. Example: a countdown of 2.5 or more uses 0.65, and 1.5 uses
			// borderUpper.
			camVel.y = (Mathf.Max(Mathf.Min(maxScreenPos.y,1)-((startupCountdown<=1.5f || chillScore!=0 || heatScore!=0)?borderUpper:Mathf.Lerp(borderUpper,0.65f,Mathf.Clamp(startupCountdown-1.5f,0,1))),-0.35f) - Mathf.Max(borderLower-Mathf.Max(minScreenPos.y,-1),-0.15f))*strafeSpeed;
			
			// camShake is set to 15 at each round end and adds a fast sine jitter.
			camVel.x += Mathf.Sin(Time.time*43+0.3f)*camShake;
			camVel.y += Mathf.Sin(Time.time*39+0.6f)*camShake;
			// A positive z velocity is halved, so that movement is slower than movement the other
			// way.
			if(camVel.z>0)
				camVel.z *= 0.5f;
		}
		else
			camVel *= 0.7f;
		if(mainMenu == MenuState.Playing && startupCountdown<0 && levelSpins)
			levelSpinVel.y += 0.001f;
		//AUDIO SAUCE!
		rumblePitch = Mathf.Lerp(0.3f,1,maxEngine);
		rumbleSource.volume = Mathf.Lerp(0.1f,0.5f,Mathf.Sqrt(avgEngine/Mathf.Max(1,karCount)));
	}
	/// <summary>
	/// The x and z of pos become fractions of the level bounds; the texture is sampled with the z
	/// fraction as u and the x fraction as v. At or outside the edges the alpha is forced to 1, and
	/// on level 7 red is set to 1 within overGrowthRadius*340 of the centre.
	/// </summary>
	public Color getBoundaryColour(Vector3 pos)
	{
		Vector3 applyPos = new Vector3();
		float len;
		len = (levelRenderer[currentLevelIndex].bounds.max.x-levelRenderer[currentLevelIndex].bounds.min.x);
		applyPos.x = (pos.x - levelRenderer[currentLevelIndex].bounds.min.x)/len;
		len = (levelRenderer[currentLevelIndex].bounds.max.z-levelRenderer[currentLevelIndex].bounds.min.z);
		applyPos.y = (pos.z-levelRenderer[currentLevelIndex].bounds.min.z)/len;
		
		
		Color boundaryColor = levelTex[currentLevelIndex].GetPixelBilinear(applyPos.y,applyPos.x);
		
		if(applyPos.x<=0 || applyPos.x>=1 || applyPos.y<=0 || applyPos.y>=1)
			boundaryColor.a = 1;
		
		if(currentLevelIndex == 7)
		{
			if(Mathf.Sqrt(Vector3.Dot(new Vector2(pos.x,pos.z),new Vector2(pos.x,pos.z)))<overGrowthRadius*(300+40))
				boundaryColor.r=1;
		}

		return boundaryColor;
	}
	/// <summary>
	/// Uses the same mapping and edge rule as getBoundaryColour with safetyTex. An alpha below 0.99
	/// counts as open ground in PickTarget.
	/// </summary>
	public Color getSafetyColour(Vector3 pos)
	{
		Vector3 applyPos = new Vector3();
		float len;
		len = (levelRenderer[currentLevelIndex].bounds.max.x-levelRenderer[currentLevelIndex].bounds.min.x);
		applyPos.x = (pos.x - levelRenderer[currentLevelIndex].bounds.min.x)/len;
		len = (levelRenderer[currentLevelIndex].bounds.max.z-levelRenderer[currentLevelIndex].bounds.min.z);
		applyPos.y = (pos.z-levelRenderer[currentLevelIndex].bounds.min.z)/len;
		
		
		Color boundaryColor = safetyTex[currentLevelIndex].GetPixelBilinear(applyPos.y,applyPos.x);
		
		if(applyPos.x<=0 || applyPos.x>=1 || applyPos.y<=0 || applyPos.y>=1)
			boundaryColor.a = 1;
		
		return boundaryColor;
	}
	
	/// <summary>
	/// Marks the candidate slots in handyCheckList: active, not the bot itself, in the open, and on
	/// the other team when teams are on. In free-for-all, selected cars are left out, but the last
	/// one seen is kept in k as a fallback used only when no other candidate exists.
	/// </summary>
	public void PickTarget(int adjustedId)
	{
		k = -1;
		int choice = 0;
		if(teamEnabled)
		{
			for(i=0; i<8; i++)
				if(targetIndices[i]>=0 && kars[targetIndices[i]].teamChill!=kars[BotStates[adjustedId].myId].teamChill
					&& karsActive[targetIndices[i]]>0.9f && targetIndices[i]!=BotStates[adjustedId].myId
					&& getSafetyColour(kars[targetIndices[i]].transform.position).a<0.99f)//out in the open
				{
					handyCheckList[i] = true;
					choice++;
				}
				else
					handyCheckList[i] = false;
		}
		else
		{
			for(i=0; i<8; i++)
				if(targetIndices[i]>=0 && karsActive[targetIndices[i]]>0.9f && targetIndices[i]!=BotStates[adjustedId].myId
					&& getSafetyColour(kars[targetIndices[i]].transform.position).a<0.99f)
				{
					if(kars[targetIndices[i]].selected)
					{
						handyCheckList[i] = false;
						k = i;
					}
					else
					{
						handyCheckList[i] = true;
						choice++;
					}
				}
				else
					handyCheckList[i] = false;
		}
		if(choice<=0)
			if(k>=0)
				BotStates[adjustedId].targetId = targetIndices[k];
			else
				BotStates[adjustedId].targetId = -1;
		else
		{
			// Range with int arguments excludes the maximum, so choice falls between 1 and the
			// candidate count. The loop stops on the choice-th marked slot. Example: marks F, T,
			// F, T with choice 2 give j = 3.
			choice = UnityEngine.Random.Range(0,choice)+1;
			j=-1;
			for(i=0; i<choice; i++)
			{
				j++;
				while(j<8 && !handyCheckList[j])
					j++;
			}
			if(j<8)
			{
				BotStates[adjustedId].targetId = targetIndices[j];
			}
			else
				BotStates[adjustedId].targetId = -1;
		}
	}
	
	/// <summary>
	/// Uses the same mapping as getBoundaryColour on levelZones, with no edge rule.
	/// </summary>
	public Color getZoneColour(Vector3 pos)
	{
		Vector3 applyPos = new Vector3();
		float len;
		len = (levelRenderer[currentLevelIndex].bounds.max.x-levelRenderer[currentLevelIndex].bounds.min.x);
		applyPos.x = (pos.x - levelRenderer[currentLevelIndex].bounds.min.x)/len;
		len = (levelRenderer[currentLevelIndex].bounds.max.z-levelRenderer[currentLevelIndex].bounds.min.z);
		applyPos.y = (pos.z-levelRenderer[currentLevelIndex].bounds.min.z)/len;
		
		
		Color zoneColor = levelZones[currentLevelIndex].GetPixelBilinear(applyPos.y,applyPos.x);
		
		return zoneColor;
	}
	/// <summary>
	/// Without a zone map every target counts as safe. Otherwise the RGB distance between the bot's
	/// zone and targetVec's zone must stay under 0.5. Example: (1,0,0) and (1,0,0.3) differ by 0.3,
	/// which is safe.
	/// </summary>
	public bool CheckZoneSafe(int adjustedId)
	{
		float score;
		if(levelZones[currentLevelIndex]==null)
			return true;
		
		Color karZone = getZoneColour(kars[BotStates[adjustedId].myId].transform.position);
		Color targetZone = getZoneColour(BotStates[adjustedId].targetVec);
		score = Mathf.Abs(karZone.r-targetZone.r)+Mathf.Abs(karZone.g-targetZone.g)+Mathf.Abs(karZone.b-targetZone.b);
		if(score<0.5f)
			return true;
		else
			return false;
	}
}

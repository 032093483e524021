/*
 * Places kars at the start of each round and picks respawn points, using the vertices of a
 * per-level spawn mesh as the candidate spawn points. initialiseKars resets round state and
 * limits. It then sorts that mesh by angle through sortSpawnMesh, so neighbouring indices sit next
 * to each other around the arena. Finally it gives each shown kar a vertex spaced evenly along the
 * sorted list, split by team when teams are on. respawnAllKars is a coroutine that pauses after a
 * goal and then calls initialiseKars again, unless the match is decided or in overtime. spawnPos
 * scores each allowed vertex by its distance to the nearest active kar and returns the roomiest
 * one, while CalculateScreenPositions widens screen-space bounds from tempScreenPos.
 */
using System;
using UnityEngine;

public partial class CamScript : MonoBehaviour
{
	/// <summary>
	/// Widens the running screen-space bounds with tempScreenPos, so the caller must set
	/// tempScreenPos first. For x and y the max is tested first, and the min is lowered only when
	/// the max was not raised. For z only the minimum is tracked.
	/// </summary>
	public virtual void  CalculateScreenPositions()
	{
		if (!(tempScreenPos.x < maxScreenPos.x))
		{
			maxScreenPos.x = tempScreenPos.x;
		}
		else if (!(tempScreenPos.x >= minScreenPos.x))
		{
			minScreenPos.x = tempScreenPos.x;
		}
		if (!(tempScreenPos.y < maxScreenPos.y))
		{
			maxScreenPos.y = tempScreenPos.y;
		}
		else if (!(tempScreenPos.y >= minScreenPos.y))
		{
			minScreenPos.y = tempScreenPos.y;
		}
		if (!(tempScreenPos.z >= minScreenPos.z))
		{
			minScreenPos.z = tempScreenPos.z;
		}
	}
	
	public virtual void  sortSpawnMesh()
	{
		//sorts the vertices of the array in order of clockwise angle from the dead ahead position
		Vector3[] verArray = levelSpawnMesh[currentLevelIndex].vertices;
		float[] sortArray = new float[verArray.Length];
		// Uses the shared scratch field i as its counter, so any caller relying on i loses its
		// value here.
		for(i = 0; i < verArray.Length; i++)
		{
			// Angle in degrees measured from the +y axis of the vertex, shifted by 45 when teams
			// are off and by the level's yaw, then wrapped into [0, 360). For example, vertex (1,
			// 1) gives atan2 = 45, minus 45 with no teams and 0 yaw = 0.
			sortArray[i] = Mathf.Repeat(Mathf.Atan2(verArray[i].x, verArray[i].y)*180/Mathf.PI - ((!teamEnabled)?45:0) - levelTransform[currentLevelIndex].eulerAngles.y, 360);
		}

		// Insertion sort carried out as single steps: h marks the next unsorted element and q
		// walks it left while it is smaller than its neighbour. For angles [30, 10]: 10 < 30 swaps
		// to [10, 30], q drops to 0, then h moves to 2 and the loop ends.
		var h = 1;
		var q = 1;
		var t = new Vector3();
		var t2 = (float)0;
		while(h < verArray.Length)
		{
			// The vertex swaps in step with its angle so the two arrays stay aligned.
			if(q > 0 && sortArray[q] < sortArray[q-1])
			{
				t2 = sortArray[q];
				t = verArray[q];
				sortArray[q] = sortArray[q-1];
				sortArray[q-1] = t2;
				verArray[q] = verArray[q-1];
				verArray[q-1] = t;
				q--;
			}
			else
			{
				h++;
				q = h;
				}
		}
		levelSpawnMesh[currentLevelIndex].vertices = verArray;
	}
	
	public virtual System.Collections.IEnumerator  respawnAllKars()
	{
		respawnTriggering = false;
		celebratingGoal = true;
		// In victory mode 2 a team at the score limit has won, so no respawn happens; otherwise
		// overtime ends respawning. Both early exits leave celebratingGoal set to true.
		if(victory == 2)
		{
			if(chillScore >= scoreLimit || heatScore >= scoreLimit) { yield break; }
		}
		else
		{
			if(overtime) { yield break; }
		}
		startupCountdown = 3;
		// Waits three seconds in total, split into a 1-second call and a 2-second call, before
		// play resumes.
		yield return StartCoroutine(WaitForRealSeconds(1));
		yield return StartCoroutine(WaitForRealSeconds(2));
		
		boomSource.Stop();
		boostSource.Stop();
		celebratingGoal = false;
		// Restores normal game speed after the goal celebration.
		Time.timeScale = 1;
		startupCountdown = 3;
		// Respawns only while a match is running or paused, then puts the camera back at its start
		// position.
		if((mainMenu == MenuState.Playing || mainMenu == MenuState.Paused))
		{
			initialiseKars();
			transform.position = new Vector3(0, 600, 500);
		}
	}
	
	public virtual void  initialiseKars()
	{
		musicSource.Stop();
		// The intro plays at the listener's volume when music is on, and at zero volume otherwise.
		musicSource.PlayOneShot(introFile, (musicOn)?(((float)1) * AudioListener.volume):0);
	
		if(mutators[0]) { enableWeakSpot(); } else { disableWeakSpot(); }

		// Both team scores at zero marks a fresh match, so the time limit and level setup are only
		// applied then. Mode 3 uses targetValue instead of a timeLimits entry.
		if(heatScore == 0 && chillScore == 0) { timeLimit = (gameMode != 3)?timeLimits[Mathf.FloorToInt(timeChoice)]:targetValue; }
		// The choice floats are floored into indices, so they must stay within 0 to 3 for these
		// four-entry tables.
		scoreLimit = scoreLimits[Mathf.FloorToInt(scoreChoice)];
		lifeLimit = lifeLimits[Mathf.FloorToInt(lifeChoice)];
		
		thisLevel.gameObject.SetActive(true);
		if(heatScore == 0 && chillScore == 0) { setupLevel(currentLevelIndex); }
		sortSpawnMesh();
		
		roundOver = false;
		overtime = false;
		roundNum++;
		camShake = 0;
		winnerId = -1;
		if(heatScore == 0 && chillScore == 0)
		{
			// In mode 1 with victory 1 the scores count down from the life limit rather than up
			// from zero.
			heatScore = chillScore = (gameMode == 1 && victory == 1)?lifeLimit:0;
			startupCountdown = 3.5f;
		}
		
		int kar1Num = 0;
		int kar1NumTeam = 0;
		int kar2Num = 0;
		int k;
		
		for(k = 0; k < kars.Length; k++)
		{
			// Mode 3 keeps each kar's score between rounds, and every other mode resets it.
			if(gameMode != 3) { kars[k].score = (gameMode == 1 && victory == 1)?lifeLimit:0; }
			karScoreStrings[k] = kars[k].score.ToString();
			karLightUp[k] = 0;
			
			// kar1Num counts every shown kar, kar1NumTeam counts the chill ones and kar2Num counts
			// the rest. These counts set the spawn spacing below.
			if(kars[k].showScore)
			{
				kar1Num++;
				if(kars[k].teamChill) { kar1NumTeam++; } else { kar2Num++; }
			}
			if(teamEnabled)
			{
				// With teams on, the drop projector is blue for chill and orange for the other
				// team; without teams it is black.
				if(kars[k].teamChill)
				{
					((Projector)kars[k].DropProject.gameObject.GetComponent(typeof(Projector))).material.color = new Color(0, 0.25f, 0.75f, 1);
				}
				else
				{
					((Projector)kars[k].DropProject.gameObject.GetComponent(typeof(Projector))).material.color = new Color(0.75f, 0.25f, 0, 1);
				}
			}
			else
			{
				((Projector)kars[k].DropProject.gameObject.GetComponent(typeof(Projector))).material.color = Color.black;
			}
		}
		Debug.Log(string.Empty + kar1Num + " kars spawning...");
		
		float i = 0;
		int intervalX = 0;

		// During gambling no kar is repositioned.
		if(mainMenu != MenuState.Gambling)
		{
			if(!teamEnabled)
			{
				// Spacing in vertices between kars. On a non-cycling level, one fewer gap spreads
				// the kars from the first vertex to the last; with 12 vertices and 4 kars that
				// gives 12/3 = 4, so indices 0, 4, 8 and then 12 clamped to 11. A cycling level
				// divides by the full count: 12/4 = 3 gives 0, 3, 6, 9, leaving an equal gap back
				// round to 0.
				intervalX = (int)((levelSpawnMesh[currentLevelIndex].vertices.Length + 0) / (kar1Num - ((!levelSpawnCycle[currentLevelIndex])?1f:0)));
				i = 0;
				for(k = 0; k < kars.Length; k++)
				{
					if(kars[k].showScore)
					{
						karsActive[k] = 1;
						kars[k].gameObject.SetActive(true);
						kars[k].transform.position = levelTransform[currentLevelIndex].TransformPoint(levelSpawnMesh[currentLevelIndex].vertices[Mathf.FloorToInt(i)]);
						Debug.Log(Mathf.FloorToInt(i));
						
						// The clamp keeps the index inside the vertex array when rounding pushes
						// it past the end.
						i = Mathf.Min(i + intervalX, levelSpawnMesh[currentLevelIndex].vertices.Length - 1);
						
						kars[k].rigidbody.velocity = new Vector3(0, 0, 0);
						kars[k].rigidbody.angularVelocity = Vector3.zero;
						kars[k].boostPower = 100;
						if(kars[k].boostFlashInst != null)
						{
							kars[k].boostFlashInst.intensity = 0;
							kars[k].boostFlashInst.renderer.enabled = false;	
						}
						kars[k].wheelSpeed = 0;
						kars[k].engineSpeed = 0;
						kars[k].spinSpeed = 0;
						kars[k].lastAggressor = null;
						kars[k].timeForAggressorCredit = 0;
						// Faces the kar toward the arena centre at its own height, so it stays
						// level.
						kars[k].transform.LookAt(new Vector3(0, kars[k].transform.position.y, 0));
						// Each spawned kar starts with the same reset of motion, boost, heat and
						// aggressor credit.
						kars[k].heatFactor = -0.5f;
						kars[k].wheelHeat = 0;
						kars[k].justHadTheFlag = false;
					}
					else
					{
						kars[k].gameObject.SetActive(false);
					}
				}
			} 
			else
			{
				// Every kar is hidden first, and only shown team members are turned back on below.
				for(k = 0; k < kars.Length; k++)
				{
					kars[k].gameObject.SetActive(false);
				}
				if(levelSplitTeams[currentLevelIndex])
				{
					// Chill kars fill the first half of the angle-sorted vertices, spaced with an
					// empty slot at each end. With 16 vertices and 3 chill kars, 8/4 = 2 gives
					// indices 2, 4 and 6.
					intervalX = (int)(levelSpawnMesh[currentLevelIndex].vertices.Length * 0.5f / (kar1NumTeam + 1.0f));
					i = intervalX;
					for(k = 0; k < kars.Length; k++)
					{
						if(kars[k].showScore && kars[k].teamChill)
						{
							karsActive[k] = 1;
							kars[k].gameObject.SetActive(true);
							kars[k].transform.position = levelTransform[currentLevelIndex].TransformPoint(levelSpawnMesh[currentLevelIndex].vertices[Mathf.FloorToInt(i)]);
							Debug.Log(Mathf.FloorToInt(i));
							
							i = Mathf.Min(i + intervalX, levelSpawnMesh[currentLevelIndex].vertices.Length - 1);
							
							kars[k].rigidbody.velocity = new Vector3(0, 0, 0);
							kars[k].rigidbody.angularVelocity = Vector3.zero;
							kars[k].boostPower = 100;
							if(kars[k].boostFlashInst != null)
							{
								kars[k].boostFlashInst.intensity = 0;
								kars[k].boostFlashInst.renderer.enabled = false;	
							}
							kars[k].wheelSpeed = 0;
							kars[k].engineSpeed = 0;
							kars[k].spinSpeed = 0;
							kars[k].lastAggressor = null;
							kars[k].timeForAggressorCredit = 0;
							kars[k].transform.LookAt(new Vector3(0, kars[k].transform.position.y, 0));
							kars[k].heatFactor = -0.5f;
							kars[k].wheelHeat = 0;
							kars[k].justHadTheFlag = false;
						}
					}
					// The other team fills the second half in the same way. With 16 vertices and 2
					// kars, 8/3 truncates to 2 and the start is 8 + 2 = 10, giving indices 10 and
					// 12.
					intervalX = (int)(levelSpawnMesh[currentLevelIndex].vertices.Length * 0.5f / (kar2Num + 1.0f));
					i = levelSpawnMesh[currentLevelIndex].vertices.Length * 0.5f + intervalX;
					for(k = 0; k < kars.Length; k++)
					{
						if(kars[k].showScore && (!kars[k].teamChill))
						{
							karsActive[k] = 1;
							kars[k].gameObject.SetActive(true);
							kars[k].transform.position = levelTransform[currentLevelIndex].TransformPoint(levelSpawnMesh[currentLevelIndex].vertices[Mathf.FloorToInt(i)]);
							Debug.Log(Mathf.FloorToInt(i));
							
							i = Mathf.Min(i + intervalX, levelSpawnMesh[currentLevelIndex].vertices.Length - 1);
							
							kars[k].rigidbody.velocity = new Vector3(0, 0, 0);
							kars[k].rigidbody.angularVelocity = Vector3.zero;
							kars[k].boostPower = 100;
							if(kars[k].boostFlashInst != null)
							{
								kars[k].boostFlashInst.intensity = 0;
								kars[k].boostFlashInst.renderer.enabled = false;	
							}
							kars[k].wheelSpeed = 0;
							kars[k].engineSpeed = 0;
							kars[k].spinSpeed = 0;
							kars[k].lastAggressor = null;
							kars[k].timeForAggressorCredit = 0;
							kars[k].transform.LookAt(new Vector3(0, kars[k].transform.position.y, 0));
							kars[k].heatFactor = -0.5f;
							kars[k].wheelHeat = 0;
							kars[k].justHadTheFlag = false;
						}
					}
				}
				else
				{
					// Without a split, both teams share one even spacing, and the second loop
					// continues from where the chill loop stopped. The teams therefore form two
					// consecutive blocks: with 12 vertices, 2 chill and 2 other kars, the indices
					// are 0, 3, 6 and 9.
					intervalX = (int)((levelSpawnMesh[currentLevelIndex].vertices.Length + 0) / ((float)kar1Num));
					i = 0;
					for(k = 0; k < kars.Length; k++)
					{
						if(kars[k].showScore && kars[k].teamChill)
						{
							karsActive[k] = 1;
							kars[k].gameObject.SetActive(true);
							kars[k].transform.position = levelTransform[currentLevelIndex].TransformPoint(levelSpawnMesh[currentLevelIndex].vertices[Mathf.FloorToInt(i)]);
							Debug.Log(Mathf.FloorToInt(i));
							
							i = Mathf.Min(i + intervalX, levelSpawnMesh[currentLevelIndex].vertices.Length - 1);
							
							kars[k].rigidbody.velocity = new Vector3(0, 0, 0);
							kars[k].rigidbody.angularVelocity = Vector3.zero;
							kars[k].boostPower = 100;
							if(kars[k].boostFlashInst != null)
							{
								kars[k].boostFlashInst.intensity = 0;
								kars[k].boostFlashInst.renderer.enabled = false;	
							}
							kars[k].wheelSpeed = 0;
							kars[k].engineSpeed = 0;
							kars[k].spinSpeed = 0;
							kars[k].lastAggressor = null;
							kars[k].timeForAggressorCredit = 0;
							kars[k].transform.LookAt(new Vector3(0, kars[k].transform.position.y, 0));
							kars[k].heatFactor = -0.5f;
							kars[k].wheelHeat = 0;
							kars[k].justHadTheFlag = false;
						}
					}
					
					for(k = 0; k < kars.Length; k++)
					{
						if(kars[k].showScore && !kars[k].teamChill)
						{
							karsActive[k] = 1;
							kars[k].gameObject.SetActive(true);
							kars[k].transform.position = levelTransform[currentLevelIndex].TransformPoint(levelSpawnMesh[currentLevelIndex].vertices[Mathf.FloorToInt(i)]);
							Debug.Log(Mathf.FloorToInt(i));
							
							i = Mathf.Min(i + intervalX, levelSpawnMesh[currentLevelIndex].vertices.Length - 1);
							
							kars[k].rigidbody.velocity = new Vector3(0, 0, 0);
							kars[k].rigidbody.angularVelocity = Vector3.zero;
							kars[k].boostPower = 100;
							if(kars[k].boostFlashInst != null)
							{
								kars[k].boostFlashInst.intensity = 0;
								kars[k].boostFlashInst.renderer.enabled = false;	
							}
							kars[k].wheelSpeed = 0;
							kars[k].engineSpeed = 0;
							kars[k].spinSpeed = 0;
							kars[k].lastAggressor = null;
							kars[k].timeForAggressorCredit = 0;
							kars[k].transform.LookAt(new Vector3(0, kars[k].transform.position.y, 0));
							kars[k].heatFactor = -0.5f;
							kars[k].wheelHeat = 0;
							kars[k].justHadTheFlag = false;
						}
					}
				}
			}
		}
		
		
		// && binds tighter than ||, so the ball appears in mode 4 unless mutator 3 is set, or in
		// any mode other than 0, 3 and 4 when mutator 2 is set.
		if(!(mutators[3] == true) && gameMode == 4 || mutators[2] == true && gameMode != 0 && gameMode != 3 && gameMode != 4)
		{
			ballActive = 1;
			ballInstance.gameObject.SetActive(true);
			ballInstance.transform.position = new Vector3(0, 100, 0);
			ballInstance.rigidbody.velocity = new Vector3(0, 0, 0);
			ballInstance.rigidbody.angularVelocity = Vector3.zero;
			if(ballInstance.selectorInst != null) { ballInstance.selectorInst.renderer.enabled = false; }
			ballInstance.renderer.material.SetFloat("_HeatFactor", 0);
			ballInstance.renderer.material.SetFloat("_OverHeatFactor", 0);
			ballInstance.heatFactor = 0;
			ballInstance.untouched = true;
		}
		
		
		foreach(KarScript k1 in kars)
		{
			if(k1.showScore)
			{
				k1.selected = false;
				
				//colour the selector the same colour as the spawn pointer
				//but adjust saturation higher
				if(!teamEnabled)
				{
					k1.selectorInst.renderer.material.SetColor("_Colour1", k1.renderer.material.GetColor("_Colour1"));
				}
				else
				{
					// The projector colour is doubled, so chill (0, 0.25, 0.75) becomes (0, 0.5,
					// 1.5).
					k1.selectorInst.renderer.material.SetColor("_Colour1", ((Projector)k1.DropProject.gameObject.GetComponent(typeof(Projector))).material.GetColor("_Color") * 2);
				}
			
				if(mutators[0]) { k1.renderer.material.SetTexture("_GlowMap", textureGlow); }
				
			}
		}
		
		// Forces a full garbage collection here, after round setup and before play continues.
		System.GC.Collect();
		
		zeroFlagVec = new Vector3(0, levelFlagY[currentLevelIndex], 0);
		RaycastHit hit = new RaycastHit();
		// Casts down from the level's flag height against layer 12 only (mask 1 << 12), within 500
		// units. A hit drops the flag point onto that surface: with a height of 50 and a hit
		// distance of 30, y becomes 20. A miss leaves y at the flag height.
		if(Physics.Raycast(zeroFlagVec, -Vector3.up, out hit, 500, 1 << 12))
		{
			zeroFlagVec.y = zeroFlagVec.y - hit.distance;
		}
	}
	
	/// <summary>
	/// Returns the chosen world position in xyz and its distance to the nearest active kar in w.
	/// Reads and writes the shared fields tempVec and temp.
	/// </summary>
	public virtual Vector4 spawnPos(int spawnKarIndex)
	{
		var i = 0;
		
		var pointWithMostSpace = 0;
		var biggestMinDistance = (float)0;
		
		//this is what the function will return to the main part
		var farestPoint = new Vector3();
		
		var distances = float.MaxValue;
		
		//for each spawn point, find the distance to the nearest active kar
		//the point whose nearest kar is furthest away is the one with the most space
		
		for(i = 0; i < levelSpawnMesh[currentLevelIndex].vertices.Length; i++)
		{
			distances = float.MaxValue;
			tempVec = (levelTransform[currentLevelIndex].TransformPoint(levelSpawnMesh[currentLevelIndex].vertices[i]));
			// On split-team levels a chill kar only considers points with x > 0, and the other
			// team only points with x <= 0.
			if(teamEnabled && levelSplitTeams[currentLevelIndex])
			{
				if( (kars[spawnKarIndex].teamChill && tempVec.x <= 0) || (!kars[spawnKarIndex].teamChill && tempVec.x > 0) )
				{
					continue;
				}
			}
			foreach(KarScript k in kars)
			{
				temp = Vector3.Distance(k.transform.position, tempVec);
				// karsActive is indexed by inputId, which Start sets equal to each kar's array
				// index. The kar being spawned counts too if it is still active.
				if(temp < distances && karsActive[(int)k.inputId] > 0)
				{
					distances = temp;
				}
			}
			// Strict > keeps the lowest index on ties. If no kar is active, the first allowed
			// point wins with w = float.MaxValue. If every point is skipped, vertex 0 is returned
			// with w = 0.
			if(distances > biggestMinDistance)
			{
				biggestMinDistance = distances;
				pointWithMostSpace = i;
			}
		}
		farestPoint = levelTransform[currentLevelIndex].TransformPoint(levelSpawnMesh[currentLevelIndex].vertices[pointWithMostSpace]);
		return new Vector4(farestPoint.x, farestPoint.y, farestPoint.z, biggestMinDistance);
	}
}

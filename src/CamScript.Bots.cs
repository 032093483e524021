/*
 * Drives computer-controlled kars. Each bot runs its own BotAI coroutine, which uses adjustedId to
 * index BotStates and the first dimension of KarInput.botInputs. Once per fixed update, BotAI
 * picks a target mode or a target kar, turns it into an aim point in targetVec, and writes analog
 * key values into botInputs. Helper coroutines take over the keys for several fixed updates at a
 * time, for turning round, reversing, skid recovery and escaping hazardous ground, and each stops
 * when roundNum changes. The fields tempVec, tempVec2, safetyDir, targDist and i are shared by
 * every bot's coroutines, so each value is read before the next yield can let another bot
 * overwrite it.
 */
using UnityEngine;
using System.Collections;

public partial class CamScript : MonoBehaviour
{
	/// <summary>
	/// Runs for the whole life of one bot and never returns. Helpers started with yield return
	/// pause this loop until they finish, so no target is re-evaluated while one of them holds the
	/// keys.
	/// </summary>
	public virtual IEnumerator BotAI(PlayerKey myId)
	{
		// Bot PlayerKey values start at 12, so the value 12 maps to slot 0 of BotStates and of
		// botInputs.
		int adjustedId = (int)myId - 12;
		BotStates[adjustedId].myId = (int)myId;
		BotStates[adjustedId].targetId = -1;
		yield return null;
		for (; ; ) {
			// A changed roundNum is the reset signal. The first pass of each round only clears
			// state and keys, so no target or held key carries over from the last round.
			if (roundNum != BotStates[adjustedId].roundNum) {
				// Clears all 11 key slots by index, which covers more than the named keys cleared
				// elsewhere.
				for (i = 0; i < 11; i++) KarInput.botInputs[adjustedId,i] = 0;
				BotStates[adjustedId].targetId = -1;
				BotStates[adjustedId].roundNum = roundNum;
				// -1 means no launch threshold has been drawn yet this round.
				BotStates[adjustedId].targetBoostCharge = -1f;
			}
			else {
				if (startupCountdown > 0 && !trainingMode) {
					// Draws the countdown value at which Boost starts being held. A uniform value
					// in 0..0.8 is squared, lowered by 0.05 and floored at 0, which gives 0..0.59
					// weighted toward small values. Example: 0.5 gives 0.25 - 0.05 = 0.2, so Boost
					// is pressed once startupCountdown falls below 0.2. The draw takes one pass
					// and the comparison starts on the next.
					if (BotStates[adjustedId].targetBoostCharge < 0) BotStates[adjustedId].targetBoostCharge = Mathf.Max(0f, Mathf.Pow(Random.Range(0f, 0.8f), 2) - 0.05f);
					else if (startupCountdown < BotStates[adjustedId].targetBoostCharge) KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 1;
				}
				else {
					// Bots act only while their kar's showScore is set and the menu is Playing or
					// Paused. Otherwise the keys stay as last written.
					if (kars[(int)myId].showScore && (mainMenu == MenuState.Playing || mainMenu == MenuState.Paused)) {
	                    // In training mode this pass only records -5 and writes no keys.
	                    if (trainingMode) BotStates[adjustedId].targetId = -5;
						else {
		                    // Negative targetIds are modes, not kar indices. Each pass makes at
		                    // most one transition. CatchFlag is the hub: every other mode falls
		                    // back to it when its conditions fail, and CatchFlag picks the next
		                    // mode from the mutators and the game mode.
		                    if (BotStates[adjustedId].targetId < 0) {
								switch (BotStates[adjustedId].targetId) {
									case (int)BotTargetMode.CatchFlag:
										if (mutators[(int)Mutators.HoldTheFlag] && gameMode != (int)GameMode.Showdown && gameMode != (int)GameMode.Gamble) {
											// Chases the flag when nobody holds it, when another
											// kar holds it with teams off, or when the other team
											// holds it.
											if (captureFlagInstance.followTarget < 0 || (!teamEnabled && captureFlagInstance.followTarget != (int)myId  || teamEnabled && kars[captureFlagInstance.followTarget].teamChill != kars[(int)myId].teamChill)) BotStates[adjustedId].targetId = (int)BotTargetMode.ChaseCarrier;
											else if (captureFlagInstance.followTarget == (int)myId) {
												// A holder in KarBall heads for a goal. A holder in
												// other modes stays in CatchFlag, which gives
												// zoneSafe false and the safety-steering branch
												// below.
												if (gameMode == (int)GameMode.KarBall) BotStates[adjustedId].targetId = (int)BotTargetMode.ChaseFlag;
												else BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
											}
											else PickTarget(adjustedId);
										}
										else if (gameMode == (int)GameMode.KarBall) BotStates[adjustedId].targetId = (int)BotTargetMode.GetBall;
										else if (gameMode == (int)GameMode.Gamble) {
											// In Gamble the target becomes the kar at
											// targetIndices[gambleTarget], unless that is this
											// bot. With no gamble target the mode stays CatchFlag.
											if (gambleTarget >= 0 && targetIndices[gambleTarget] != (int)myId) BotStates[adjustedId].targetId = targetIndices[gambleTarget];
										}
										else PickTarget(adjustedId);
										break;
									case (int)BotTargetMode.ChaseCarrier:
										// Any of these returns to CatchFlag: the mutator is off or
										// the mode is excluded, this bot now holds the flag, a
										// teammate holds it, or the holder stands where safety
										// alpha exceeds 0.99.
										if (!mutators[(int)Mutators.HoldTheFlag] || gameMode == (int)GameMode.Showdown || gameMode == (int)GameMode.Gamble) BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
										else if (captureFlagInstance.followTarget == (int)myId) BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
										else if (teamEnabled && captureFlagInstance.followTarget >= 0 && kars[captureFlagInstance.followTarget].teamChill == kars[(int)myId].teamChill) BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
										else if (captureFlagInstance.followTarget >= 0 && getSafetyColour(kars[captureFlagInstance.followTarget].transform.position).a > 0.99f) BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
										break;
									case (int)BotTargetMode.GetBall:
										// Ball chasing ends when HoldTheFlag is on, when the mode
										// is no longer KarBall, or when the ball is at or below
										// height 0.
										if (mutators[(int)Mutators.HoldTheFlag] || gameMode != (int)GameMode.KarBall) BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
										else if (ballInstance.transform.position.y <= 0) BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
										break;
									case (int)BotTargetMode.ChaseFlag:
										// ChaseFlag lasts only while this bot holds the flag in
										// KarBall with HoldTheFlag on.
										if (!mutators[(int)Mutators.HoldTheFlag] || gameMode != (int)GameMode.KarBall || captureFlagInstance.followTarget != (int)myId) BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
										break;
									case (int)BotTargetMode.TrainingMode:
										if (!trainingMode) BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
										break;
									default:
										// Any other negative value is normalised to CatchFlag.
										BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
										break;
								}
		                    }
		                    // A kar target is dropped when it stands where safety alpha exceeds
		                    // 0.99 or when its karsActive value is below 0.9.
		                    if (BotStates[adjustedId].targetId >= 0) {
		                        if (getSafetyColour(kars[BotStates[adjustedId].targetId].transform.position).a > 0.99f || karsActive[BotStates[adjustedId].targetId] < 0.9f) BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
		                        else {
									// In HoldTheFlag play outside Gamble and Showdown, a kar
									// target is kept only when teams are on and the flag holder is
									// on this bot's team. Otherwise it is cleared to -1.
									if (mutators[(int)Mutators.HoldTheFlag] && gameMode != (int)GameMode.Gamble && gameMode != (int)GameMode.Showdown && (captureFlagInstance.followTarget < 0 || !teamEnabled || kars[captureFlagInstance.followTarget].teamChill != kars[(int)myId].teamChill)) BotStates[adjustedId].targetId = -1;
									// In BattleBall free-for-all, a target whose selected flag is
									// set is replaced through PickTarget. The targetId >= 0 test
									// covers the case where the line above has just cleared the
									// target.
									if (mutators[(int)Mutators.BattleBall] && gameMode == (int)GameMode.FreeForAll && !teamEnabled && BotStates[adjustedId].targetId >= 0 && kars[BotStates[adjustedId].targetId].selected) PickTarget(adjustedId);
		                        }
		                    }
							// Turns the mode into an aim point and sets zoneSafe. zoneSafe picks
							// between the target-driving branch and the safety-steering branch
							// below.
							switch (BotStates[adjustedId].targetId) {
								case (int)BotTargetMode.CatchFlag:
									BotStates[adjustedId].zoneSafe = false;
									break;
								case (int)BotTargetMode.ChaseCarrier:
									BotStates[adjustedId].targetVec = captureFlagInstance.transform.position;
									BotStates[adjustedId].zoneSafe = CheckZoneSafe(adjustedId);
									break;
								case (int)BotTargetMode.GetBall:
									BotStates[adjustedId].targetVec = ballInstance.transform.position;
									BotStates[adjustedId].zoneSafe = CheckZoneSafe(adjustedId);
									break;
								case (int)BotTargetMode.ChaseFlag:
									// Picks the goal position that matches the bot's team, the
									// same choice BotRunWithFlag makes.
									if (kars[(int)myId].teamChill) BotStates[adjustedId].targetVec = chillGoalPos;
									else BotStates[adjustedId].targetVec = heatGoalPos;
									BotStates[adjustedId].zoneSafe = true;
									break;
								case (int)BotTargetMode.TrainingMode:
									BotStates[adjustedId].zoneSafe = false;
									break;
								default:
									// A -1 left by the clearing step above lands here and stays as
									// no target, with zoneSafe false.
									if (BotStates[adjustedId].targetId >= 0) {
										BotStates[adjustedId].targetVec = kars[BotStates[adjustedId].targetId].transform.position;
										BotStates[adjustedId].zoneSafe = CheckZoneSafe(adjustedId);
									}
									else {
										BotStates[adjustedId].targetId = -1;
										BotStates[adjustedId].zoneSafe = false;
									}
									break;
							}
		                    // goingAgainstAWall is used as a counter. Past 30, the bot resets it
		                    // and reverses straight for 40 fixed updates with everything else
		                    // released, then releases every key. This pass does no other driving.
		                    if (kars[(int)myId].goingAgainstAWall > 30) {
		                        kars[(int)myId].goingAgainstAWall = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.Down] = 1;
								yield return StartCoroutine(WaitForFixedUpdates(40));
								KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
								KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
							}
		                    else {
		                        // Every key is released first, so only what this pass decides
		                        // stays held.
		                        if (BotStates[adjustedId].zoneSafe) {
		                            KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
									KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
									KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
									KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
									KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
									KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
		                            // The colours are sampled at the bot's own position and
		                            // stored, because BotToSafety uses the stored values as its
		                            // loop condition.
		                            BotStates[adjustedId].safetyColour = getSafetyColour(kars[BotStates[adjustedId].myId].transform.position);
		                            BotStates[adjustedId].surfaceColour = getBoundaryColour(kars[BotStates[adjustedId].myId].transform.position);
		                            // A tipped, hot kar with boostPower above 65 taps boost.
		                            // Otherwise, a red surface channel of at least 0.4 or safety
		                            // alpha above 0.95 sends a grounded bot with heatFactor above
		                            // 0.3 to safety.
		                            if (kars[(int)myId].isTipped && kars[(int)myId].heatFactor > 0.1f && kars[(int)myId].boostPower > 65f) yield return StartCoroutine(BotTapBoost(adjustedId)); 
		                            else if (BotStates[adjustedId].surfaceColour.r >= 0.4f || BotStates[adjustedId].safetyColour.a > 0.95f) {
		                                if (kars[(int)myId].heatFactor > 0.3f && kars[(int)myId].isGrounded) yield return StartCoroutine(BotToSafety(adjustedId));
		                            }
		                            // Friction below 0.4 hands control to BotRecovery, which keeps
		                            // it until friction climbs back to 0.8.
		                            if (kars[BotStates[adjustedId].myId].friction < 0.4f) yield return StartCoroutine(BotRecovery(adjustedId));
		                            switch (BotStates[adjustedId].targetId) {
										case (int)BotTargetMode.ChaseCarrier:
											// Leads the aim by the carrier's velocity times
											// clamp(distance - 7, 0, 60) * 0.0045. There is no
											// lead inside 7 units, and the factor is at most 0.27.
											// Example: 47 units away at 20 units per second gives
											// 40 * 0.0045 = 0.18, a lead of 3.6 units.
											if (captureFlagInstance.followTarget >= 0) BotStates[adjustedId].targetVec += 
												kars[captureFlagInstance.followTarget].rigidbody.velocity * (Mathf.Clamp((kars[captureFlagInstance.followTarget].transform.position - kars[(int)myId].transform.position).magnitude - 7f, 0f, 60f) * 0.0045f);
											// targDist is taken before FlowAdjustTarget can move
											// the aim point.
											targDist = (kars[(int)myId].transform.position - BotStates[adjustedId].targetVec).magnitude;
											if (gameMode != (int)GameMode.KarBall) FlowAdjustTarget(adjustedId);
											// The y of targetVec is overwritten with the distance.
											// From here on it holds distance, not height, and the
											// boost test below reads it that way.
											BotStates[adjustedId].targetVec.y = targDist;
											break;
										case (int)BotTargetMode.GetBall:
											// Moves the aim 10 units past the ball, along the line
											// from the team's goal position through the ball.
											// Example: goal at the origin and ball at (0, 0, 30)
											// give an aim of (0, 0, 40).
											if (kars[BotStates[adjustedId].myId].teamChill) BotStates[adjustedId].targetVec += (BotStates[adjustedId].targetVec - chillGoalPos).normalized * 10f;
											else BotStates[adjustedId].targetVec += (BotStates[adjustedId].targetVec - heatGoalPos).normalized * 10f;
											BotStates[adjustedId].targetVec.y = (kars[(int)myId].transform.position - BotStates[adjustedId].targetVec).magnitude;
											break;
										// The goal position set above is kept as it is, with no
										// lead and no distance written into y.
										case (int)BotTargetMode.ChaseFlag:
											break;
										default:
											if (BotStates[adjustedId].targetId >= 0) {
												BotStates[adjustedId].targetVec += 
													kars[BotStates[adjustedId].targetId].rigidbody.velocity * (Mathf.Clamp((kars[BotStates[adjustedId].targetId].transform.position - kars[(int)myId].transform.position).magnitude - 7f, 0f, 60f) * 0.0045f);
												targDist = (kars[(int)myId].transform.position - BotStates[adjustedId].targetVec).magnitude;
												FlowAdjustTarget(adjustedId);
												BotStates[adjustedId].targetVec.y = targDist;
											}
											else {
												BotStates[adjustedId].targetId = -1;
												// With no target, a point 1000 units up makes y
												// large, so the close-range boost test below stays
												// false.
												BotStates[adjustedId].targetVec = new Vector3(0, 1000f, 0);
											}
											break;
									}
		                            // Converts the aim into the kar's local frame, where x is to
		                            // the right and z is forward.
		                            tempVec = kars[(int)myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec);
		                            if (tempVec.z > 0) {
		                                // Throttle is pressed only when grounded with friction
		                                // above 0.6. Steering is the lateral offset clamped to
		                                // 0..1 per side, so an offset of 0.3 gives Right 0.3, and
		                                // one unit or more gives full lock.
		                                if (kars[(int)myId].isGrounded && kars[(int)myId].friction > 0.6f) KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
		                                else KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
		                                KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
		                                KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
		                                KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
		                                KarInput.botInputs[adjustedId,(int)KarKey.Left] = Mathf.Clamp(-tempVec.x, 0f, 1f);
		                                KarInput.botInputs[adjustedId,(int)KarKey.Right] = Mathf.Clamp(tempVec.x, 0f, 1f);
		                                // Taps boost when the target is nearly dead ahead and
		                                // close: under 0.5 sideways within 40 units, or under 1
		                                // sideways within 30.
		                                if ((Mathf.Abs(tempVec.x) < 0.5f && BotStates[adjustedId].targetVec.y < 40) || (Mathf.Abs(tempVec.x) < 1f && BotStates[adjustedId].targetVec.y < 30)) yield return StartCoroutine(BotTapBoost(adjustedId));
		                            }
		                            else {
		                                // With the target behind, the safety direction in the
		                                // kar's frame decides how to turn round.
		                                tempVec2 = kars[(int)myId].transform.InverseTransformDirection(ColourToVec(BotStates[adjustedId].safetyColour));
		                                // A bot above half its max wheel speed does a full 180
		                                // toward the target's side, unless the backward part of
		                                // the safety direction times alpha reaches 0.5.
		                                if (-tempVec2.z * BotStates[adjustedId].safetyColour.a < 0.5f && kars[(int)myId].wheelSpeed > kars[(int)myId].maxWheelSpeed*0.5f) yield return StartCoroutine(BotFull180(adjustedId, tempVec.x));
		                                else if (tempVec2.z < 0) {
		                                    // Reverses round when safety lies behind. If alpha is
		                                    // above 0.7 and the target is more than 0.5 to the
		                                    // side, the steering sign comes from the negated
		                                    // lateral safety component. Otherwise it comes from
		                                    // the target.
		                                    if (BotStates[adjustedId].safetyColour.a > 0.7f && Mathf.Abs(tempVec.x) > 0.5f) yield return StartCoroutine(BotReverseToTarget(adjustedId, -tempVec2.x));
        									else yield return StartCoroutine(BotReverseToTarget(adjustedId, tempVec.x));
		                                }
		                                else {
		                                    // Same choice as the reverse case, but turning
		                                    // forward.
		                                    if (BotStates[adjustedId].safetyColour.a > 0.7f && Mathf.Abs(tempVec.x) > 0.5f) yield return StartCoroutine(BotForwardToTarget(adjustedId, -tempVec2.x));
		                                    else yield return StartCoroutine(BotForwardToTarget(adjustedId, tempVec.x));
		                                }
		                            }
		                        }
		                        else {
		                            // This branch holds throttle, releases everything else, and
		                            // then steers by the safety colour.
		                            KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
									KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
									KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
									KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
									KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
									KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
		                            BotStates[adjustedId].safetyColour = getSafetyColour(kars[BotStates[adjustedId].myId].transform.position);
		                            BotStates[adjustedId].surfaceColour = getBoundaryColour(kars[BotStates[adjustedId].myId].transform.position);
		                            if (kars[(int)myId].isTipped && kars[(int)myId].heatFactor > 0.1f && kars[(int)myId].boostPower > 65f) yield return StartCoroutine(BotTapBoost(adjustedId)); 
		                            else if (BotStates[adjustedId].surfaceColour.r >= 0.4f || BotStates[adjustedId].safetyColour.a > 0.95f) {
		                                if (kars[(int)myId].heatFactor > 0.3f && kars[(int)myId].isGrounded) yield return StartCoroutine(BotToSafety(adjustedId));
		                            }
		                            if (kars[BotStates[adjustedId].myId].friction < 0.4f) yield return StartCoroutine(BotRecovery(adjustedId));
		                            // Steers toward the decoded safety direction with gain 1.25,
		                            // capped at 1. A lateral part of 0.4 gives 0.5 on that side.
		                            tempVec = ColourToVec(BotStates[adjustedId].safetyColour);
		                            safetyDir = kars[BotStates[adjustedId].myId].transform.InverseTransformDirection(tempVec);
		                            if (safetyDir.x > 0) {
		                                KarInput.botInputs[adjustedId,(int)KarKey.Right] = Mathf.Min(safetyDir.x * 1.25f, 1f);
		                                KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
		                            }
		                            else {
		                                KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
		                                KarInput.botInputs[adjustedId,(int)KarKey.Left] = Mathf.Min(-safetyDir.x * 1.25f, 1f);
		                            }
		                            Debug.Log(safetyDir.ToString());
		                            // With target -5, the bot checks a point 50 units ahead. Any
		                            // other listed kar within 60 units of it makes the escape
		                            // direction straight backward. The shared i also serves as a
		                            // flag: below 8 means a kar was found, and 8 means none was,
		                            // including when the mode is not -5.
		                            if (BotStates[adjustedId].targetId == -5) {
		                                tempVec2 = kars[BotStates[adjustedId].myId].transform.forward * 50f + kars[BotStates[adjustedId].myId].transform.position;
		                                for (i = 0; i < 8; i++) {
		                                    if (targetIndices[i] >= 0 && targetIndices[i] != (int)myId && (tempVec2 - kars[targetIndices[i]].transform.position).magnitude < 60) {
		                                        tempVec = -kars[BotStates[adjustedId].myId].transform.forward;
		                                        break;
		                                    }
		                                }
		                            }
		                            else i = 8;
		                            // && binds tighter than ||. A found kar forces the turn on its
		                            // own; otherwise the turn needs safety behind plus a red
		                            // surface or safety alpha above 0.3.
		                            if (i < 8 || safetyDir.z < 0 && (BotStates[adjustedId].surfaceColour.r > 0 || BotStates[adjustedId].safetyColour.a > 0.3f)) {
		                                // BotForwardToTarget turns toward a point 100 units along
		                                // the escape direction. The random ±0.5 only decides the
		                                // side when the lateral part is near zero, since the
		                                // helper looks at the sign alone.
		                                BotStates[adjustedId].targetVec = kars[BotStates[adjustedId].myId].transform.position + tempVec * 100f;
		                                yield return StartCoroutine(BotForwardToTarget(adjustedId, safetyDir.x + Random.Range(-0.5f, 0.5f)));
		                                KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
		                                KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
		                            }
		                        }
		                    }
		                }
					}
				}
			}
			// Each pass ends on a fixed update, so decisions run in step with physics.
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Waits numUpdates fixed updates. Zero or a negative count returns at once.
	/// </summary>
	public virtual IEnumerator WaitForFixedUpdates(int numUpdates)
	{
		while (numUpdates > 0) {
			yield return new WaitForFixedUpdate();
			numUpdates -= 1;
		}
	}

	/// <summary>
	/// Drives at a loose flag until someone picks it up or the round changes.
	/// </summary>
	public virtual IEnumerator BotChaseLoneFlag(int adjustedId)
	{
		float temp = 0;
		while (captureFlagInstance.followTarget < 0 && roundNum == BotStates[adjustedId].roundNum) {
	        KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
			KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
	        BotStates[adjustedId].targetVec = captureFlagInstance.transform.position;
	        // FlowAdjustTarget may move the aim point. The local x of the result, clamped to
	        // -1..1, becomes the steering amount.
	        FlowAdjustTarget(adjustedId);
	        tempVec = kars[BotStates[adjustedId].myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec);
	        temp = Mathf.Clamp(tempVec.x, -1f, 1f);
			// When the flag is behind, the aim resets to the raw flag position. The turn is a coin
			// flip between forward and reverse, since Random.Range(0, 2) on ints returns 0 or 1.
			if (tempVec.z <= 0) {
				BotStates[adjustedId].targetVec = captureFlagInstance.transform.position;
				if (Random.Range(0, 2) == 1) yield return StartCoroutine(BotForwardToTarget(adjustedId, temp));
				else yield return StartCoroutine(BotReverseToTarget(adjustedId, temp));
			}
			if (temp > 0) {
				KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
				KarInput.botInputs[adjustedId,(int)KarKey.Right] = temp;
			}
			else {
				KarInput.botInputs[adjustedId,(int)KarKey.Left] = -temp;
				KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
			}
			KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Swings the kar round at full lock until the aim point comes in front, for at most 120 fixed
	/// updates. Only the sign of dir matters, and zero counts as left.
	/// </summary>
	public virtual IEnumerator BotForwardToTarget(int adjustedId, float dir)
	{
		int counter = 0;
		bool foundTarget = false;
		if (dir > 0) {
			KarInput.botInputs[adjustedId,(int)KarKey.Right] = 1;
			KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
		}
		else {
			KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
			KarInput.botInputs[adjustedId,(int)KarKey.Left] = 1;
		}
		KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
		while (counter < 120 && !foundTarget && BotStates[adjustedId].roundNum == roundNum) {
			// heatFactor above 0.3 hands over to BotToSafety and ends this coroutine at once, so
			// the key release at the end is skipped. BotToSafety releases the keys itself.
			if (kars[BotStates[adjustedId].myId].heatFactor > 0.3f) {
	           	yield return StartCoroutine(BotToSafety(adjustedId));
	           	yield break;
	        }
	        // Throttle uses hysteresis. It is released above 50% of max wheel speed, pressed below
	        // 40%, and left as it is in between.
	        if (kars[BotStates[adjustedId].myId].wheelSpeed > kars[BotStates[adjustedId].myId].maxWheelSpeed * 0.5f) KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
	        else if (kars[BotStates[adjustedId].myId].wheelSpeed < kars[BotStates[adjustedId].myId].maxWheelSpeed * 0.4f) KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
			// Once the target is ahead, throttle is released and the lock is held for 12 more
			// updates before the coroutine leaves.
			if (kars[BotStates[adjustedId].myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec).z > 0) {
				KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
				if (dir > 0) {
					KarInput.botInputs[adjustedId,(int)KarKey.Right] = 1;
					KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
				}
				else {
					KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
					KarInput.botInputs[adjustedId,(int)KarKey.Left] = 1;
				}
				yield return StartCoroutine(WaitForFixedUpdates(12));
				foundTarget = true;
			}
			// counter also grows on the pass that finds the target, so a target found on the 120th
			// pass also reaches the 180 below.
			counter += 1;
			yield return new WaitForFixedUpdate();
		}
		// On timeout, BotSafe180 runs with the negated yaw rate. Left and Right stay as last set
		// after this coroutine ends.
		if (counter >= 120) yield return StartCoroutine(BotSafe180(adjustedId, -kars[BotStates[adjustedId].myId].rigidbody.angularVelocity.y));
		KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
	}

	/// <summary>
	/// Backing up turns the kar the opposite way, so a negative dir steers right here. Down is held
	/// the whole time.
	/// </summary>
	public virtual IEnumerator BotReverseToTarget(int adjustedId, float dir)
	{
		int counter = 0;
		bool foundTarget = false;
		if (dir < 0) {
			KarInput.botInputs[adjustedId,(int)KarKey.Right] = 1;
			KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
		}
		else {
			KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
			KarInput.botInputs[adjustedId,(int)KarKey.Left] = 1;
		}
		KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Down] = 1;
		KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
		while (counter < 120 && !foundTarget && BotStates[adjustedId].roundNum == roundNum) {
			if (kars[BotStates[adjustedId].myId].heatFactor > 0.3f) {
	           	yield return StartCoroutine(BotToSafety(adjustedId));
	           	yield break;
	        }
			if ((kars[BotStates[adjustedId].myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec)).z > 0) {
				// Once the target is in front, reversing continues for 24 more updates before the
				// coroutine leaves.
				yield return StartCoroutine(WaitForFixedUpdates(24));
				foundTarget = true;
			}
			counter += 1;
			yield return new WaitForFixedUpdate();
		}
		if (counter >= 120) yield return StartCoroutine(BotSafe180(adjustedId, -kars[BotStates[adjustedId].myId].rigidbody.angularVelocity.y));
		KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
	}

	/// <summary>
	/// Drives while this bot holds the flag, ending when it loses the flag, the mutator turns off
	/// or the round changes.
	/// </summary>
	public virtual IEnumerator BotRunWithFlag(int adjustedId)
	{
		float temp = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
		KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
		while (mutators[(int)Mutators.HoldTheFlag] && (captureFlagInstance.followTarget == BotStates[adjustedId].myId && BotStates[adjustedId].roundNum == roundNum)) {
			if (gameMode == (int)GameMode.KarBall) {
				// In KarBall the carrier aims at its team's goal position, steering in proportion
				// as in BotChaseLoneFlag.
				if (kars[BotStates[adjustedId].myId].teamChill) BotStates[adjustedId].targetVec = chillGoalPos;
				else BotStates[adjustedId].targetVec = heatGoalPos;
	        	tempVec = kars[BotStates[adjustedId].myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec);
	        	temp = Mathf.Clamp(tempVec.x, -1f, 1f);
				if (tempVec.z <= 0) {
					// When the goal is behind, the aim switches to the flag's position for a
					// random forward or reverse turn.
					BotStates[adjustedId].targetVec = captureFlagInstance.transform.position;
					if (Random.Range(0, 2) == 1) yield return StartCoroutine(BotForwardToTarget(adjustedId, temp));
					else yield return StartCoroutine(BotReverseToTarget(adjustedId, temp));
				}
				if (temp > 0) {
					KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
					KarInput.botInputs[adjustedId,(int)KarKey.Right] = temp;
				}
				else {
					KarInput.botInputs[adjustedId,(int)KarKey.Left] = -temp;
					KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
				}
				KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
			}
			else {
				// Outside KarBall the carrier keeps moving, steering along the safety direction as
				// in BotAI's safety-steering branch. It turns away when safety lies behind.
				KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
				KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
				BotStates[adjustedId].safetyColour = getSafetyColour(kars[BotStates[adjustedId].myId].transform.position);
	            BotStates[adjustedId].surfaceColour = getBoundaryColour(kars[BotStates[adjustedId].myId].transform.position);
	            tempVec = ColourToVec(BotStates[adjustedId].safetyColour);
	            safetyDir = kars[BotStates[adjustedId].myId].transform.InverseTransformDirection(tempVec);
	            if (safetyDir.x > 0) {
	                KarInput.botInputs[adjustedId,(int)KarKey.Right] = Mathf.Min(safetyDir.x * 1.25f, 1f);
	                KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
	            }
	            else {
	                KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
	                KarInput.botInputs[adjustedId,(int)KarKey.Left] = Mathf.Min(-safetyDir.x * 1.25f, 1f);
	            }
	            Debug.Log(safetyDir.ToString());
	            if (safetyDir.z < 0 && (BotStates[adjustedId].surfaceColour.r > 0 || BotStates[adjustedId].safetyColour.a > 0.3f)) {
	                BotStates[adjustedId].targetVec = kars[BotStates[adjustedId].myId].transform.position + tempVec * 100f;
	                yield return StartCoroutine(BotForwardToTarget(adjustedId, safetyDir.x + Random.Range(-0.5f, 0.5f)));
	                KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
	                KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
	            }
			}
        	yield return new WaitForFixedUpdate();
		}
		// Releases the keys once the bot no longer holds the flag.
		KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
	}

	public virtual IEnumerator BotRecovery(int adjustedId)
	{
		// Being local, this tempVec keeps its value through the 15-update wait below, while other
		// bots write the shared field of the same name.
		Vector3 tempVec = Vector3.zero;
		// Waits 30 fixed updates, with the caller's keys still held, before steering out of the
		// skid.
		yield return StartCoroutine(WaitForFixedUpdates(30));
		KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
		while (kars[BotStates[adjustedId].myId].friction < 0.8f && BotStates[adjustedId].roundNum == roundNum) {
			// x is the sign of the sideways velocity, and Mathf.Sign gives 1 at zero. y is the
			// forward velocity divided by speed floored at 1. Above speed 1 it is the cosine
			// between heading and motion, from 1 straight ahead to -1 straight back.
			tempVec.x = Mathf.Sign(Vector3.Dot(kars[BotStates[adjustedId].myId].transform.right, kars[BotStates[adjustedId].myId].rigidbody.velocity));
			tempVec.y = Vector3.Dot(kars[BotStates[adjustedId].myId].transform.forward, kars[BotStates[adjustedId].myId].rigidbody.velocity) / Mathf.Max(kars[BotStates[adjustedId].myId].rigidbody.velocity.magnitude, 1f);
			// Steers right when the two signs differ and left when they match. Example: sliding
			// right while moving forward steers left; sliding right while moving backward steers
			// right.
			if (tempVec.x * Mathf.Sign(tempVec.y) < 0) {
				KarInput.botInputs[adjustedId,(int)KarKey.Right] = 1;
				KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
			}
			else {
				KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
				KarInput.botInputs[adjustedId,(int)KarKey.Left] = 1;
			}
	        // Each correction is held for 15 updates, and a boost tap follows when the kar moves
	        // mostly backward (cosine below -0.7).
	        yield return StartCoroutine(WaitForFixedUpdates(15));
			if (tempVec.y < -0.7f) yield return StartCoroutine(BotTapBoost(adjustedId));
		}
		KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
	}

	public virtual IEnumerator BotToSafety(int adjustedId)
	{
		float turnStrength = 0;
		// The loop condition reads the stored colours, so callers set them first. They are
		// re-sampled after every wait at the bottom of the loop.
		while (roundNum == BotStates[adjustedId].roundNum && (BotStates[adjustedId].surfaceColour.r > 0.1f || BotStates[adjustedId].safetyColour.a > 0.5f)) {
			// Boost is tapped when both heat and safety alpha exceed 0.8.
			if (kars[BotStates[adjustedId].myId].heatFactor > 0.8f && BotStates[adjustedId].safetyColour.a > 0.8f) yield return StartCoroutine(BotTapBoost(adjustedId));
			safetyDir = ColourToVec(BotStates[adjustedId].safetyColour);
			safetyDir = kars[BotStates[adjustedId].myId].transform.InverseTransformDirection(safetyDir);
			// Lerps from full lock toward the lateral part as safety comes in front. Safety
			// straight behind (z = -1) gives 1. For x = 0.6 and z = 0.8, t = 0.9 and the result is
			// 1 + (0.6 - 1) * 0.9 = 0.64.
			turnStrength = Mathf.Lerp(1f, Mathf.Abs(safetyDir.x), safetyDir.z * 0.5f + 0.5f);
			if (safetyDir.x < 0) {
				KarInput.botInputs[adjustedId,(int)KarKey.Left] = turnStrength;
				KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
			}
			else {
				KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
				KarInput.botInputs[adjustedId,(int)KarKey.Right] = turnStrength;
			}
			KarInput.botInputs[adjustedId,(int)KarKey.Up] = 1;
			KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
			KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
			KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
			yield return new WaitForFixedUpdate();
			BotStates[adjustedId].safetyColour = getSafetyColour(kars[BotStates[adjustedId].myId].transform.position);
	        BotStates[adjustedId].surfaceColour = getBoundaryColour(kars[BotStates[adjustedId].myId].transform.position);
		}
		// After escaping, the bot brakes straight until wheelSpeed reaches zero or below.
		while (roundNum == BotStates[adjustedId].roundNum && kars[BotStates[adjustedId].myId].wheelSpeed > 0) {
			KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
			KarInput.botInputs[adjustedId,(int)KarKey.Down] = 1;
			KarInput.botInputs[adjustedId,(int)KarKey.Left] = 0;
			KarInput.botInputs[adjustedId,(int)KarKey.Right] = 0;
			yield return new WaitForFixedUpdate();
		}
		KarInput.botInputs[adjustedId,(int)KarKey.Up] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Down] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.Boost] = 0;
		KarInput.botInputs[adjustedId,(int)KarKey.HandBrake] = 0;
	}

	/// <summary>
	/// Decodes a colour into a direction. Green gives x and red gives y, each mapped from 0..1 to
	/// -1..1 with green negated; blue and alpha are ignored.
	/// </summary>
	public virtual Vector3 ColourToVec(Color colour)
	{
		// Example: g = 0.25 and r = 1 give (0.5, 1, 0) before the level transform's
		// InverseTransformDirection is applied.
		return levelTransform[currentLevelIndex].InverseTransformDirection(
        new Vector3(
            -(colour.g - 0.5f) * 2f, 
            (colour.r - 0.5f) * 2f,
            0f));
	}
}

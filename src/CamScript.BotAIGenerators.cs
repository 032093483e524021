public partial class CamScript : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Drives one bot kart as an endless coroutine. Each fixed update it picks a target mode or a
    /// kart to chase, works out a point to steer at, and writes throttle, steering, brake and boost
    /// values into its row of KarInput.botInputs. GetEnumerator hands out a new Enumerator each
    /// time, so each enumeration starts the loop from scratch.
    /// </summary>
    internal sealed class BotAIGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        /// <summary>
        /// Raw player key of the bot. It indexes CamScript.kars directly, while BotStates and
        /// botInputs use the shifted adjustedId.
        /// </summary>
        internal PlayerKey myId;
        
        internal CamScript self;
        
        public BotAIGenerator(PlayerKey myId, CamScript self_)
        {
            this.myId = myId;
            this.self = self_;
        }
        
        /// <summary>
        /// Each call builds an independent Enumerator from the stored myId and CamScript instance.
        /// No state is shared between enumerations except what lives on CamScript itself.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new CamScript.BotAIGenerator.Enumerator(myId, self);
        }
        
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal PlayerKey myId;
            
            internal CamScript self;
            
            /// <summary>
            /// Row index for BotStates and KarInput.botInputs, computed once at the start of Steps
            /// as myId minus 12; for example, a myId of 13 gives row 1.
            /// </summary>
            internal int adjustedId;
            
            public Enumerator(PlayerKey myId, CamScript self_)
            {
                this.myId = myId;
                this.self = self_;
            }
            
            /// <summary>
            /// The wrapped C# iterator that holds the real logic. It is created on the first
            /// MoveNext, so nothing runs until Unity first advances the coroutine.
            /// </summary>
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;
            
            /// <summary>
            /// Adapts the plain iterator to the Boo generator base. Each value Steps yields is
            /// passed on through Yield. When Steps ends, YieldDefault runs and false is returned,
            /// which tells Unity the coroutine is finished.
            /// </summary>
            public override bool MoveNext()
            {
                if (steps == null)
                {
                    steps = Steps();
                }
                if (steps.MoveNext())
                {
                    return Yield(2, steps.Current);
                }
                YieldDefault(1);
                return false;
            }
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> Steps()
            {
                // BotStates[adjustedId].myId receives the unshifted key so helper coroutines that
                // only get adjustedId can still reach the bot's kart in CamScript.kars.
                adjustedId = (int)myId-12;
                self.BotStates[adjustedId].myId = (int)myId;
                // A negative targetId means a mode rather than a kart index; -1 here is the
                // starting value that later ticks act on.
                self.BotStates[adjustedId].targetId = -1;
                // Returning null lets one frame pass before the main loop starts.
                yield return null;
                // Runs forever. Every pass ends with a WaitForFixedUpdate, and several branches
                // also wait on nested manoeuvre coroutines before the next decision.
                while (true)
                {
                    // A new round is detected by comparing the global round counter with the copy
                    // stored per bot. The bot then clears all 11 input slots, forgets its target
                    // and boost plan, and does nothing else this tick.
                    if ((CamScript.roundNum != self.BotStates[adjustedId].roundNum))
                    {
                        // self.i is a loop counter shared by every bot on this CamScript. That is
                        // harmless here because nothing yields inside the loop, so no other
                        // coroutine can run between these writes.
                        self.i = 0;
                        for (; (self.i < 11); self.i = (self.i + 1)) 
                        {
                            KarInput.botInputs[adjustedId, self.i] = 0;
                        }
                        self.BotStates[adjustedId].targetId = -1;
                        self.BotStates[adjustedId].roundNum = CamScript.roundNum;
                        self.BotStates[adjustedId].targetBoostCharge = -1f;
                    }
                    else if ((CamScript.startupCountdown > 0) && !(self.trainingMode))
                    {
                        // During the pre-start countdown (skipped in training), a fresh round
                        // first picks a random threshold. Later ticks hold Boost once the
                        // countdown falls below that threshold.
                        if (!((self.BotStates[adjustedId].targetBoostCharge >= 0)))
                        {
                            // Squares a random value in [0, 0.8] and subtracts 0.05, flooring at
                            // 0. For example, 0.5 gives 0.25 - 0.05 = 0.2, while 0.2 gives 0.04 -
                            // 0.05, which floors to 0, so boost is pressed only when the countdown
                            // reaches 0.
                            self.BotStates[adjustedId].targetBoostCharge = UnityEngine.Mathf.Max(0f, UnityEngine.Mathf.Pow(UnityEngine.Random.Range(0f, 0.8f), 2f)-0.05f);
                        }
                        else
                        {
                            // Boost stays at 1 from here until a later branch clears it; this
                            // branch never releases it.
                            if (!((CamScript.startupCountdown >= self.BotStates[adjustedId].targetBoostCharge)))
                            {
                                KarInput.botInputs[adjustedId, (int)KarKey.Boost] = 1f;
                            }
                        }
                    }
                    else if (CamScript.kars[(int)myId].showScore && ((CamScript.mainMenu == MenuState.Playing) || (CamScript.mainMenu == MenuState.Paused)))
                    {
                        // In training mode the target is forced to -5 every tick. The
                        // not-zone-safe branch below checks for -5 to look for karts ahead.
                        if ((self.trainingMode))
                        {
                            self.BotStates[adjustedId].targetId = -5;
                        }
                        else if ((self.BotStates[adjustedId].targetId < 0))
                        {
                            // CatchFlag works as the "decide again" state. From it, the bot picks
                            // a concrete mode or kart. Any other mode is checked for validity and,
                            // if it no longer applies, falls back to CatchFlag, so the new choice
                            // happens on the following tick.
                            if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.CatchFlag))
                            {
                                // Flag-carrier logic applies only when mutators[3] is set and
                                // gameMode is neither 0 nor 3.
                                if ((CamScript.mutators[3] && (CamScript.gameMode != 0) && (CamScript.gameMode != 3)))
                                {
                                    // Chase the flag when nobody carries it. Also chase it, in
                                    // free-for-all, when someone other than this bot carries it,
                                    // or, with teams, when the carrier is on the other team.
                                    if (((self.captureFlagInstance.followTarget < 0) || ((!(CamScript.teamEnabled) && (self.captureFlagInstance.followTarget != (int)myId)) || (CamScript.teamEnabled && (CamScript.kars[self.captureFlagInstance.followTarget].teamChill != CamScript.kars[(int)myId].teamChill)))))
                                    {
                                        self.BotStates[adjustedId].targetId = (int)BotTargetMode.ChaseCarrier;
                                    }
                                    else
                                    {
                                        // The flag is held by this bot or a teammate. The carrier
                                        // itself switches to ChaseFlag in gameMode 4 or stays in
                                        // CatchFlag otherwise, and a teammate of the carrier picks
                                        // a kart to go after.
                                        if ((self.captureFlagInstance.followTarget == (int)myId))
                                        {
                                            if ((CamScript.gameMode == 4))
                                            {
                                                self.BotStates[adjustedId].targetId = (int)BotTargetMode.ChaseFlag;
                                            }
                                            else
                                            {
                                                self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                                            }
                                        }
                                        else
                                        {
                                            self.PickTarget(adjustedId);
                                        }
                                    }
                                }
                                else
                                {
                                    // Without the flag rules, gameMode 4 sends the bot after the
                                    // ball.
                                    if ((CamScript.gameMode == 4))
                                    {
                                        self.BotStates[adjustedId].targetId = (int)BotTargetMode.GetBall;
                                    }
                                    else
                                    {
                                        if (((CamScript.gameMode == 3)))
                                        {
                                            // In gameMode 3 the bot takes the kart at
                                            // targetIndices[gambleTarget], unless there is no
                                            // gamble target or that kart is this bot. In that case
                                            // targetId stays at CatchFlag and the decision is
                                            // repeated next tick.
                                            if ((((self.gambleTarget >= 0)) && !((CamScript.targetIndices[self.gambleTarget] == (int)myId))))
                                            {
                                                self.BotStates[adjustedId].targetId = CamScript.targetIndices[self.gambleTarget];
                                            }
                                        }
                                        else
                                        {
                                            self.PickTarget(adjustedId);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A ChaseCarrier bot goes back to CatchFlag in four cases: the
                                // flag rules are off, it now holds the flag itself, a teammate
                                // holds it, or the carrier sits where the safety colour's alpha
                                // exceeds 0.99.
                                if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.ChaseCarrier))
                                {
                                    if ((!CamScript.mutators[3] || (CamScript.gameMode == 0) || (CamScript.gameMode == 3)))
                                    {
                                        self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                                    }
                                    else
                                    {
                                        if ((self.captureFlagInstance.followTarget == (int)myId))
                                        {
                                            self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                                        }
                                        else
                                        {
                                            if (((((CamScript.teamEnabled) && !((self.captureFlagInstance.followTarget < 0)))) && ((CamScript.kars[self.captureFlagInstance.followTarget].teamChill == CamScript.kars[(int)myId].teamChill))))
                                            {
                                                self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                                            }
                                            else
                                            {
                                                // With no carrier the bot keeps chasing the loose
                                                // flag. The safety check only runs when followTarget
                                                // is a valid kart index.
                                                if (!(((self.captureFlagInstance.followTarget < 0))))
                                                {
                                                    if (!(((self.getSafetyColour((CamScript.kars[self.captureFlagInstance.followTarget].transform.position)).a <= 0.99f))))
                                                    {
                                                        self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // GetBall ends when the flag mutator is on or the mode is not
                                    // 4. It also ends once the ball's y position is 0 or below.
                                    if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.GetBall))
                                    {
                                        if (((CamScript.mutators[3]) || ((CamScript.gameMode != 4))))
                                        {
                                            self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                                        }
                                        else
                                        {
                                            if (!((((CamScript.ballInstance).transform.position.y > 0))))
                                            {
                                                self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // ChaseFlag lasts only while the flag rules are on in
                                        // gameMode 4 and this bot is still the carrier.
                                        if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.ChaseFlag))
                                        {
                                            if ((!CamScript.mutators[3] || (CamScript.gameMode != 4) || (self.captureFlagInstance.followTarget != (int)myId)))
                                            {
                                                self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                                            }
                                        }
                                        else
                                        {
                                            // The TrainingMode target survives only while training
                                            // is on. Any other negative value not handled above
                                            // also resets to CatchFlag.
                                            if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.TrainingMode))
                                            {
                                                if (!(self.trainingMode))
                                                {
                                                    self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                                                }
                                            }
                                            else
                                            {
                                                self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Kart targets are checked every tick. A target standing where the safety
                        // alpha exceeds 0.99, or whose karsActive value is below 0.9, is dropped
                        // back to CatchFlag.
                        if ((self.BotStates[adjustedId].targetId >= 0))
                        {
                            if (((((self.getSafetyColour((CamScript.kars[self.BotStates[adjustedId].targetId].transform.position)).a > 0.99f))) || !((CamScript.karsActive[self.BotStates[adjustedId].targetId] >= 0.9f))))
                            {
                                self.BotStates[adjustedId].targetId = (int)BotTargetMode.CatchFlag;
                            }
                            else
                            {
                                // In flag games, a bot only keeps chasing a kart while a teammate
                                // carries the flag. Otherwise targetId becomes -1 and is dealt
                                // with in the mode checks that follow.
                                if ((CamScript.mutators[3] && (CamScript.gameMode != 3) && (CamScript.gameMode != 0)))
                                {
                                    if (((self.captureFlagInstance.followTarget < 0) || !(CamScript.teamEnabled) || (CamScript.kars[self.captureFlagInstance.followTarget].teamChill != CamScript.kars[(int)myId].teamChill)))
                                    {
                                        self.BotStates[adjustedId].targetId = -1;
                                    }
                                }
                                // In gameMode 1 without teams and with mutators[2] set, a target
                                // whose selected flag is true is swapped for a new one from
                                // PickTarget.
                                if (((self.BotStates[adjustedId].targetId >= 0) && CamScript.mutators[2] && (CamScript.gameMode == 1) && !(CamScript.teamEnabled) && CamScript.kars[self.BotStates[adjustedId].targetId].selected))
                                {
                                    self.PickTarget(adjustedId);
                                }
                            }
                        }
                        // Works out targetVec and zoneSafe for the chosen mode. zoneSafe picks the
                        // branch below: true drives at the target, false steers by the safety
                        // colour instead.
                        if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.CatchFlag))
                        {
                            self.BotStates[adjustedId].zoneSafe = false;
                        }
                        else
                        {
                            if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.ChaseCarrier))
                            {
                                // The bot aims at the flag object itself; the lead for its
                                // carrier's velocity is added later, in the driving branch.
                                self.BotStates[adjustedId].targetVec = (self.captureFlagInstance.transform.position);
                                self.BotStates[adjustedId].zoneSafe = self.CheckZoneSafe(adjustedId);
                            }
                            else
                            {
                                if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.GetBall))
                                {
                                    self.BotStates[adjustedId].targetVec = (CamScript.ballInstance.transform.position);
                                    self.BotStates[adjustedId].zoneSafe = self.CheckZoneSafe(adjustedId);
                                }
                                else
                                {
                                    if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.ChaseFlag))
                                    {
                                        if ((CamScript.kars[(int)myId].teamChill))
                                        {
                                            // A flag carrier in gameMode 4 heads for chillGoalPos
                                            // or heatGoalPos depending on teamChill. It always
                                            // takes the target-driving branch, whatever
                                            // CheckZoneSafe would report.
                                            self.BotStates[adjustedId].targetVec = CamScript.chillGoalPos;
                                        }
                                        else
                                        {
                                            self.BotStates[adjustedId].targetVec = CamScript.heatGoalPos;
                                        }
                                        self.BotStates[adjustedId].zoneSafe = true;
                                    }
                                    else
                                    {
                                        if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.TrainingMode))
                                        {
                                            self.BotStates[adjustedId].zoneSafe = false;
                                        }
                                        else
                                        {
                                            if (((self.BotStates[adjustedId].targetId >= 0)))
                                            {
                                                self.BotStates[adjustedId].targetVec = (CamScript.kars[self.BotStates[adjustedId].targetId].transform.position);
                                                self.BotStates[adjustedId].zoneSafe = self.CheckZoneSafe(adjustedId);
                                            }
                                            else
                                            {
                                                // Any other negative value is treated as no target
                                                // and sends the bot down the safety-steering branch.
                                                self.BotStates[adjustedId].targetId = -1;
                                                self.BotStates[adjustedId].zoneSafe = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // goingAgainstAWall is a counter on the kart. Above 30 it is cleared and
                        // the bot holds only Down for 40 fixed updates, then releases everything
                        // before the next decision.
                        if ((CamScript.kars[(int)myId].goingAgainstAWall > 30f))
                        {
                            CamScript.kars[(int)myId].goingAgainstAWall = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.HandBrake] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Up] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Boost] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Left] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Right] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Down] = 1f;
                            yield return self.StartCoroutine_Auto(self.WaitForFixedUpdates(40));
                            KarInput.botInputs[adjustedId, (int)KarKey.HandBrake] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Up] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Boost] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Left] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Right] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Down] = 0;
                        }
                        else if ((self.BotStates[adjustedId].zoneSafe))
                        {
                            KarInput.botInputs[adjustedId, (int)KarKey.HandBrake] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Up] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Boost] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Left] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Right] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Down] = 0;
                            // safetyColour and surfaceColour are sampled at the bot's own
                            // position. The tests below and the reversing choices read their
                            // channels: alpha acts as a danger level, and red is compared with
                            // 0.4.
                            self.BotStates[adjustedId].safetyColour = self.getSafetyColour(CamScript.kars[self.BotStates[adjustedId].myId].transform.position);
                            self.BotStates[adjustedId].surfaceColour = self.getBoundaryColour(CamScript.kars[self.BotStates[adjustedId].myId].transform.position);
                            // When tipped over, with heatFactor above 0.1 and boostPower above 65,
                            // the bot taps boost.
                            if ((CamScript.kars[(int)myId].isTipped && (CamScript.kars[(int)myId].heatFactor > 0.1f) && (CamScript.kars[(int)myId].boostPower > 65f)))
                            {
                                yield return self.StartCoroutine_Auto(self.BotTapBoost(adjustedId));
                            }
                            else if ((((self.BotStates[adjustedId].surfaceColour.r >= 0.4f) || !(self.BotStates[adjustedId].safetyColour.a <= 0.95f)) && !(CamScript.kars[(int)myId].heatFactor <= 0.3f) && CamScript.kars[(int)myId].isGrounded))
                            {
                                yield return self.StartCoroutine_Auto(self.BotToSafety(adjustedId));
                            }
                            // Friction below 0.4 triggers BotRecovery. It runs after the checks
                            // above, so both can run in the same tick.
                            if (!(CamScript.kars[self.BotStates[adjustedId].myId].friction >= 0.4f))
                            {
                                yield return self.StartCoroutine_Auto(self.BotRecovery(adjustedId));
                            }
                            if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.ChaseCarrier))
                            {
                                if (((self.captureFlagInstance.followTarget >= 0)))
                                {
                                    // Leads a moving carrier by adding its velocity times
                                    // clamp(distance - 7, 0, 60) * 0.0045. At a distance of 27 the
                                    // factor is 20 * 0.0045 = 0.09, so a velocity of 10 shifts the
                                    // aim 0.9 units. At 100 or more the factor caps at 0.27.
                                    self.BotStates[adjustedId].targetVec = (self.BotStates[adjustedId].targetVec+CamScript.kars[self.captureFlagInstance.followTarget].rigidbody.velocity*(UnityEngine.Mathf.Clamp((CamScript.kars[self.captureFlagInstance.followTarget].transform.position-CamScript.kars[(int)myId].transform.position).magnitude-7f, 0f, 60f)*0.0045f));
                                }
                                // targDist is a CamScript field shared by all bots. It is written
                                // and read back here without a yield in between.
                                self.targDist = (CamScript.kars[(int)myId].transform.position-self.BotStates[adjustedId].targetVec).magnitude;
                                if (((CamScript.gameMode != 4))) {self.FlowAdjustTarget(adjustedId);}
                                // After aiming, targetVec.y no longer holds a height. It holds the
                                // distance to the target, which the boost test further down reads
                                // through targetVec.y.
                                self.BotStates[adjustedId].targetVec.y = (self.targDist);
                            }
                            else
                            {
                                if ((self.BotStates[adjustedId].targetId == (int)BotTargetMode.GetBall))
                                {
                                    if ((CamScript.kars[self.BotStates[adjustedId].myId].teamChill))
                                    {
                                        // Moves the aim point 10 units past the ball, along the
                                        // line from the goal position through the ball, so the bot
                                        // comes at the ball from that goal's side.
                                        self.BotStates[adjustedId].targetVec = (self.BotStates[adjustedId].targetVec+(self.BotStates[adjustedId].targetVec-CamScript.chillGoalPos).normalized*10f);
                                    }
                                    else
                                    {
                                        self.BotStates[adjustedId].targetVec = (self.BotStates[adjustedId].targetVec+(self.BotStates[adjustedId].targetVec-CamScript.heatGoalPos).normalized*10f);
                                    }
                                    // As with the kart targets, y is replaced by the distance from
                                    // the bot to the adjusted ball point.
                                    self.BotStates[adjustedId].targetVec.y = (CamScript.kars[(int)myId].transform.position-self.BotStates[adjustedId].targetVec).magnitude;
                                }
                                else if ((self.BotStates[adjustedId].targetId != (int)BotTargetMode.ChaseFlag))
                                {
                                    if (((self.BotStates[adjustedId].targetId >= 0)))
                                    {
                                        // Same velocity lead as for the flag carrier, but using
                                        // the targeted kart's rigidbody and distance.
                                        self.BotStates[adjustedId].targetVec = (self.BotStates[adjustedId].targetVec+CamScript.kars[self.BotStates[adjustedId].targetId].rigidbody.velocity*(UnityEngine.Mathf.Clamp((CamScript.kars[self.BotStates[adjustedId].targetId].transform.position-CamScript.kars[(int)myId].transform.position).magnitude-7f, 0f, 60f)*0.0045f));
                                        self.targDist = (CamScript.kars[(int)myId].transform.position-self.BotStates[adjustedId].targetVec).magnitude;
                                        self.FlowAdjustTarget(adjustedId);
                                        self.BotStates[adjustedId].targetVec.y = (self.targDist);
                                    }
                                    else
                                    {
                                        self.BotStates[adjustedId].targetId = -1;
                                        // With no usable target, y is set to 1000. That distance
                                        // fails both boost thresholds below.
                                        self.BotStates[adjustedId].targetVec = (new UnityEngine.Vector3(0f, 1000f, 0f));
                                    }
                                }
                            }
                            // Turns the aim point into the kart's local space. z > 0 means the
                            // target lies ahead, and x gives the side and how far off the nose it
                            // is.
                            self.tempVec = (CamScript.kars[(int)myId].transform.InverseTransformPoint(self.BotStates[adjustedId].targetVec));
                            if ((self.tempVec.z > 0))
                            {
                                // Throttle is applied only when the kart is grounded and its
                                // friction is above 0.6. This avoids pressing Up while sliding.
                                if ((CamScript.kars[(int)myId].isGrounded && !((CamScript.kars[(int)myId].friction <= 0.6f))))
                                {
                                    KarInput.botInputs[adjustedId, (int)KarKey.Up] = 1f;
                                }
                                else
                                {
                                    KarInput.botInputs[adjustedId, (int)KarKey.Up] = 0;
                                }
                                KarInput.botInputs[adjustedId, (int)KarKey.Down] = 0;
                                KarInput.botInputs[adjustedId, (int)KarKey.Boost] = 0;
                                KarInput.botInputs[adjustedId, (int)KarKey.HandBrake] = 0;
                                // Steering is proportional to the local x offset and clamped to
                                // [0, 1] per side. For example, x = -0.3 gives Left 0.3 and Right
                                // 0, and x = 2 gives Right 1.
                                KarInput.botInputs[adjustedId, (int)KarKey.Left] = UnityEngine.Mathf.Clamp(-self.tempVec.x, 0f, 1f);
                                KarInput.botInputs[adjustedId, (int)KarKey.Right] = UnityEngine.Mathf.Clamp(self.tempVec.x, 0f, 1f);
                                // Taps boost when the target is nearly straight ahead and close.
                                // That means |x| < 0.5 with a distance under 40, or |x| < 1 with a
                                // distance under 30. For example, x = 0.7 at distance 25 boosts,
                                // and at distance 35 it does not.
                                if ((!(UnityEngine.Mathf.Abs(self.tempVec.x) >= 0.5f) && (self.BotStates[adjustedId].targetVec.y < 40f)) || (!(UnityEngine.Mathf.Abs(self.tempVec.x) >= 1f) && !(self.BotStates[adjustedId].targetVec.y >= 30f)))
                                {
                                    yield return self.StartCoroutine_Auto(self.BotTapBoost(adjustedId));
                                }
                            }
                            else
                            {
                                // tempVec2 is the direction of the safety colour in the kart's
                                // local frame. Its z sign says whether safety lies ahead of or
                                // behind the kart.
                                self.tempVec2 = (CamScript.kars[(int)myId].transform.InverseTransformDirection(self.ColourToVec(self.BotStates[adjustedId].safetyColour)));
                                // A full 180 is done only when the wheel speed exceeds half its
                                // maximum and -tempVec2.z times the safety alpha is below 0.5.
                                // Otherwise the bot reverses or drives forward toward the target
                                // behind it.
                                if (!(((-self.tempVec2.z * self.BotStates[adjustedId].safetyColour.a) >= 0.5f) || (CamScript.kars[(int)myId].wheelSpeed <= CamScript.kars[(int)myId].maxWheelSpeed*0.5f)))
                                {
                                    yield return self.StartCoroutine_Auto(self.BotFull180(adjustedId, self.tempVec.x));
                                }
                                else if (!(self.tempVec2.z >= 0))
                                {
                                    // When danger is high (alpha above 0.7) and the target is well
                                    // off-centre, the bot steers by the safety direction rather
                                    // than the target's side.
                                    if (((self.BotStates[adjustedId].safetyColour.a > 0.7f) && (UnityEngine.Mathf.Abs(self.tempVec.x) > 0.5f)))
                                    {
                                        yield return self.StartCoroutine_Auto(self.BotReverseToTarget(adjustedId, -self.tempVec2.x));
                                    }
                                    else
                                    {
                                        yield return self.StartCoroutine_Auto(self.BotReverseToTarget(adjustedId, self.tempVec.x));
                                    }
                                }
                                else
                                {
                                    if (((self.BotStates[adjustedId].safetyColour.a > 0.7f) && (UnityEngine.Mathf.Abs(self.tempVec.x) > 0.5f)))
                                    {
                                        yield return self.StartCoroutine_Auto(self.BotForwardToTarget(adjustedId, -self.tempVec2.x));
                                    }
                                    else
                                    {
                                        yield return self.StartCoroutine_Auto(self.BotForwardToTarget(adjustedId, self.tempVec.x));
                                    }
                                }
                            }
                        }
                        else
                        {
                            KarInput.botInputs[adjustedId, (int)KarKey.HandBrake] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Up] = 1f;
                            KarInput.botInputs[adjustedId, (int)KarKey.Boost] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Left] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Right] = 0;
                            KarInput.botInputs[adjustedId, (int)KarKey.Down] = 0;
                            self.BotStates[adjustedId].safetyColour = self.getSafetyColour(CamScript.kars[self.BotStates[adjustedId].myId].transform.position);
                            self.BotStates[adjustedId].surfaceColour = self.getBoundaryColour(CamScript.kars[self.BotStates[adjustedId].myId].transform.position);
                            if ((CamScript.kars[(int)myId].isTipped && (CamScript.kars[(int)myId].heatFactor > 0.1f) && (CamScript.kars[(int)myId].boostPower > 65f)))
                            {
                                yield return self.StartCoroutine_Auto(self.BotTapBoost(adjustedId));
                            }
                            else if ((((self.BotStates[adjustedId].surfaceColour.r >= 0.4f) || !(self.BotStates[adjustedId].safetyColour.a <= 0.95f)) && !(CamScript.kars[(int)myId].heatFactor <= 0.3f) && CamScript.kars[(int)myId].isGrounded))
                            {
                                yield return self.StartCoroutine_Auto(self.BotToSafety(adjustedId));
                            }
                            if (!(CamScript.kars[self.BotStates[adjustedId].myId].friction >= 0.4f))
                            {
                                yield return self.StartCoroutine_Auto(self.BotRecovery(adjustedId));
                            }
                            // tempVec starts as the world-space safety direction. The training
                            // check below may replace it with the kart's backward vector before it
                            // sets the drive target.
                            self.tempVec = (self.ColourToVec(self.BotStates[adjustedId].safetyColour));
                            self.safetyDir = (CamScript.kars[self.BotStates[adjustedId].myId].transform.InverseTransformDirection(self.tempVec));
                            // Steers toward the safety direction with a gain of 1.25, capped at 1.
                            // A local x of 0.6 gives Right 0.75, and -1 gives Left 1.
                            if (!(self.safetyDir.x > 0))
                            {
                                KarInput.botInputs[adjustedId, (int)KarKey.Right] = 0;
                                KarInput.botInputs[adjustedId, (int)KarKey.Left] = UnityEngine.Mathf.Min(-self.safetyDir.x*1.25f, 1f);
                            }
                            else
                            {
                                KarInput.botInputs[adjustedId, (int)KarKey.Right] = UnityEngine.Mathf.Min(self.safetyDir.x*1.25f, 1f);
                                KarInput.botInputs[adjustedId, (int)KarKey.Left] = 0;
                            }
                            UnityEngine.Debug.Log((self.safetyDir.ToString()));
                            if ((self.BotStates[adjustedId].targetId == -5))
                            {
                                // In training, the bot checks a point 50 units ahead of its nose.
                                // If any listed kart other than itself lies within 60 units of
                                // that point, the loop breaks with self.i below 8 and the bot
                                // heads backward instead.
                                self.tempVec2 = (CamScript.kars[self.BotStates[adjustedId].myId].transform.forward*50f+CamScript.kars[self.BotStates[adjustedId].myId].transform.position);
                                self.i = 0;
                                for (; (self.i < 8); self.i = (self.i + 1)) 
                                {
                                    if (((CamScript.targetIndices[self.i] >= 0) && (CamScript.targetIndices[self.i] != (int)myId)) && !((self.tempVec2-CamScript.kars[CamScript.targetIndices[self.i]].transform.position).magnitude >= 60f))
                                    {
                                        self.tempVec = (-CamScript.kars[self.BotStates[adjustedId].myId].transform.forward);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Setting i to 8 makes the test below behave as if no kart was
                                // found ahead. It only reads i because nothing yields between
                                // these lines.
                                self.i = 8;
                            }
                            // Runs a forward manoeuvre toward a point 100 units along tempVec in
                            // two cases. One is when a kart was found ahead in training. The other
                            // is when safety lies behind the kart (local z < 0), unless the
                            // surface red channel is 0 or below and the safety alpha is at most
                            // 0.3. The steering gets a random jitter of ±0.5.
                            if (!(self.i >= 8 && ((self.safetyDir.z >= 0) || (!((self.BotStates[adjustedId].surfaceColour.r > 0)) && (self.BotStates[adjustedId].safetyColour.a <= 0.3f)))))
                            {
                                self.BotStates[adjustedId].targetVec = (CamScript.kars[self.BotStates[adjustedId].myId].transform.position+self.tempVec*100f);
                                yield return self.StartCoroutine_Auto(self.BotForwardToTarget(adjustedId, self.safetyDir.x+UnityEngine.Random.Range(-0.5f, 0.5f)));
                                // BotForwardToTarget clears slots 0, 1, 4 and 5 when it finishes
                                // normally, so Up and Down are set here for the next tick.
                                KarInput.botInputs[adjustedId, (int)KarKey.Up] = 1f;
                                KarInput.botInputs[adjustedId, (int)KarKey.Down] = 0;
                            }
                        }
                    }
                    // One decision pass per physics step; all the inputs written above stay in
                    // place until the next pass.
                    yield return new UnityEngine.WaitForFixedUpdate();
                }
            }
        }
    }
    
    /// <summary>
    /// Steers a bot toward the flag while no kart carries it and the round is unchanged. If the
    /// flag ends up behind, the bot randomly picks either a forward or a reverse manoeuvre.
    /// </summary>
    [System.Serializable]
    internal sealed class BotChaseLoneFlagGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal int adjustedId;
        
        internal CamScript self;
        
        public BotChaseLoneFlagGenerator(int adjustedId, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.self = self_;
        }
        
        /// <summary>
        /// Returns a fresh Enumerator bound to the same bot row and CamScript.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new CamScript.BotChaseLoneFlagGenerator.Enumerator(adjustedId, self);
        }
        
        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal int adjustedId;
            
            internal CamScript self;
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;
            
            public Enumerator(int adjustedId, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.self = self_;
            }
            
            /// <summary>
            /// Creates the Steps iterator on first use and relays each yielded instruction through
            /// the base generator. It finishes once the chase loop exits.
            /// </summary>
            public override bool MoveNext()
            {
                if (steps == null)
                {
                    steps = Steps();
                }
                if (steps.MoveNext())
                {
                    return Yield(2, steps.Current);
                }
                YieldDefault(1);
                return false;
            }
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> Steps()
            {
                // Runs until the flag gets a carrier or a new round starts. It checks both
                // conditions again after every nested manoeuvre and fixed update.
                while ((self.captureFlagInstance.followTarget < 0) && (CamScript.roundNum == self.BotStates[adjustedId].roundNum))
                {
                    // Slot 0 is set to 1 and slot 1 cleared at the start of each pass. Slot 0 is
                    // set again before the wait in case a nested manoeuvre cleared it.
                    KarInput.botInputs[adjustedId, 0] = 1f;
                    KarInput.botInputs[adjustedId, 1] = 0;
                    self.BotStates[adjustedId].targetVec = (self.captureFlagInstance.transform.position);
                    // FlowAdjustTarget works on BotStates[adjustedId].targetVec, which holds the
                    // flag position here. The adjusted point is then turned into local space.
                    self.FlowAdjustTarget(adjustedId);
                    self.tempVec = (CamScript.kars[self.BotStates[adjustedId].myId].transform.InverseTransformPoint(self.BotStates[adjustedId].targetVec));
                    // Clamps the local x offset to [-1, 1] so it can serve directly as a steering
                    // strength.
                    self.temp = UnityEngine.Mathf.Clamp(self.tempVec.x, -1f, 1f);
                    // A local copy of self.temp. The steering below uses this pass's value even
                    // after a nested manoeuvre has yielded, since self.temp lives on the shared
                    // CamScript.
                    float temp = self.temp;
                    if (!(self.tempVec.z > 0))
                    {
                        // When the flag is not ahead, targetVec is set back to the flag's own
                        // position before the manoeuvre. Forward and reverse each have a 50%
                        // chance, because Random.Range(0, 2) returns 0 or 1.
                        self.BotStates[adjustedId].targetVec = (self.captureFlagInstance.transform.position);
                        if ((UnityEngine.Random.Range(0, 2) == 1))
                        {
                            yield return self.StartCoroutine_Auto(self.BotForwardToTarget(adjustedId, self.temp));
                        }
                        else
                        {
                            yield return self.StartCoroutine_Auto(self.BotReverseToTarget(adjustedId, self.temp));
                        }
                    }
                    // A negative offset drives slot 2 and a positive one drives slot 3. For
                    // example, temp = -0.4 puts 0.4 in slot 2 and 0 in slot 3. A temp of exactly 0
                    // sets both to 0.
                    if ((temp <= 0))
                    {
                        KarInput.botInputs[adjustedId, 2] = -temp;
                        KarInput.botInputs[adjustedId, 3] = 0;
                    }
                    else
                    {
                        KarInput.botInputs[adjustedId, 2] = 0;
                        KarInput.botInputs[adjustedId, 3] = temp;
                    }
                    KarInput.botInputs[adjustedId, 0] = 1f;
                    yield return new UnityEngine.WaitForFixedUpdate();
                }
            }
        }
    }
    
    /// <summary>
    /// Turns the bot with steering fully locked to one side until targetVec comes in front of it.
    /// It holds speed in a band and gives up after 120 fixed updates, doing a BotSafe180 if it
    /// timed out. A change of round also ends it early.
    /// </summary>
    [System.Serializable]
    internal sealed class BotForwardToTargetGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal int adjustedId;
        
        /// <summary>
        /// Turn direction. Above 0 it locks slot 3, and 0 or below locks slot 2.
        /// </summary>
        internal float dir;
        
        internal CamScript self;
        
        public BotForwardToTargetGenerator(int adjustedId, float dir, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.dir = dir;
            this.self = self_;
        }
        
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new CamScript.BotForwardToTargetGenerator.Enumerator(adjustedId, dir, self);
        }
        
        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Fixed updates spent in the turn loop. Reaching 120 ends the loop and triggers the
            /// BotSafe180 fallback.
            /// </summary>
            internal int frames;
            
            /// <summary>
            /// Set once the target is in front and the 12-update follow-through has finished. It
            /// stops the loop.
            /// </summary>
            internal bool reached;
            
            internal int adjustedId;
            
            internal float dir;
            
            internal CamScript self;
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;
            
            public Enumerator(int adjustedId, float dir, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.dir = dir;
                this.self = self_;
            }
            
            /// <summary>
            /// Builds Steps lazily and forwards its instructions. Returning false after
            /// YieldDefault marks the coroutine as finished for Unity.
            /// </summary>
            public override bool MoveNext()
            {
                if (steps == null)
                {
                    steps = Steps();
                }
                if (steps.MoveNext())
                {
                    return Yield(2, steps.Current);
                }
                YieldDefault(1);
                return false;
            }
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> Steps()
            {
                frames = 0;
                reached = false;
                // Steering is set before the loop, and slots 1, 4 and 5 are cleared. Slot 0 is
                // left alone here and handled by the speed band inside the loop.
                if (!(dir <= 0))
                {
                    KarInput.botInputs[adjustedId, 3] = 1f;
                    KarInput.botInputs[adjustedId, 2] = 0;
                }
                else
                {
                    KarInput.botInputs[adjustedId, 3] = 0;
                    KarInput.botInputs[adjustedId, 2] = 1f;
                }
                KarInput.botInputs[adjustedId, 1] = 0;
                KarInput.botInputs[adjustedId, 5] = 0;
                KarInput.botInputs[adjustedId, 4] = 0;
                while ((frames < 120) && !(reached) && (self.BotStates[adjustedId].roundNum == CamScript.roundNum))
                {
                    // Heat above 0.3 hands control to BotToSafety. The yield break then skips the
                    // input cleanup at the end, so the slots stay as that coroutine leaves them.
                    if ((CamScript.kars[self.BotStates[adjustedId].myId].heatFactor > 0.3f))
                    {
                        yield return self.StartCoroutine_Auto(self.BotToSafety(adjustedId));
                        yield break;
                    }
                    // Speed band with hysteresis. Slot 0 is released above 50% of maxWheelSpeed,
                    // pressed below 40%, and left unchanged in between. With a maximum of 100, for
                    // example, a speed of 45 keeps whatever slot 0 held last tick.
                    if (!(CamScript.kars[self.BotStates[adjustedId].myId].wheelSpeed <= CamScript.kars[self.BotStates[adjustedId].myId].maxWheelSpeed*0.5f))
                    {
                        KarInput.botInputs[adjustedId, 0] = 0;
                    }
                    else
                    {
                        if (!(CamScript.kars[self.BotStates[adjustedId].myId].wheelSpeed >= CamScript.kars[self.BotStates[adjustedId].myId].maxWheelSpeed*0.4f))
                        {
                            KarInput.botInputs[adjustedId, 0] = 1f;
                        }
                    }
                    // Once targetVec is in front, slot 0 is released and the steering re-applied.
                    // The turn is held for 12 more fixed updates before the manoeuvre counts as
                    // reached.
                    if ((CamScript.kars[self.BotStates[adjustedId].myId].transform.InverseTransformPoint(self.BotStates[adjustedId].targetVec).z > 0))
                    {
                        KarInput.botInputs[adjustedId, 0] = 0;
                        if (!(dir <= 0))
                        {
                            KarInput.botInputs[adjustedId, 3] = 1f;
                            KarInput.botInputs[adjustedId, 2] = 0;
                        }
                        else
                        {
                            KarInput.botInputs[adjustedId, 3] = 0;
                            KarInput.botInputs[adjustedId, 2] = 1f;
                        }
                        yield return self.StartCoroutine_Auto(self.WaitForFixedUpdates(12));
                        reached = true;
                    }
                    // Counts one pass per fixed update, so 120 frames is the time limit in physics
                    // steps.
                    frames = (frames + 1);
                    yield return new UnityEngine.WaitForFixedUpdate();
                }
                if ((frames >= 120))
                {
                    // On timeout, BotSafe180 gets the negated yaw rate, so the turn it starts
                    // opposes the current spin.
                    yield return self.StartCoroutine_Auto(self.BotSafe180(adjustedId, -CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.angularVelocity.y));
                }
                // Releases slots 0, 1, 4 and 5 on a normal exit. The steering slots 2 and 3 keep
                // whatever value they last had.
                KarInput.botInputs[adjustedId, 0] = 0;
                KarInput.botInputs[adjustedId, 1] = 0;
                KarInput.botInputs[adjustedId, 5] = 0;
                KarInput.botInputs[adjustedId, 4] = 0;
            }
        }
    }
    
    /// <summary>
    /// Reverses with steering locked until targetVec comes in front. It uses the same 120-update
    /// limit, round check, heat bail-out and BotSafe180 fallback as the forward manoeuvre, but has
    /// no speed band.
    /// </summary>
    [System.Serializable]
    internal sealed class BotReverseToTargetGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal int adjustedId;
        
        /// <summary>
        /// Turn direction for reversing. Below 0 it locks slot 3, and 0 or above locks slot 2. This
        /// is the reverse of the forward manoeuvre's mapping.
        /// </summary>
        internal float dir;
        
        internal CamScript self;
        
        public BotReverseToTargetGenerator(int adjustedId, float dir, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.dir = dir;
            this.self = self_;
        }
        
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new CamScript.BotReverseToTargetGenerator.Enumerator(adjustedId, dir, self);
        }
        
        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal int frames;
            
            internal bool reached;
            
            internal int adjustedId;
            
            internal float dir;
            
            internal CamScript self;
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;
            
            public Enumerator(int adjustedId, float dir, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.dir = dir;
                this.self = self_;
            }
            
            /// <summary>
            /// Lazily wraps Steps and passes its instructions to the base enumerator until the
            /// manoeuvre ends.
            /// </summary>
            public override bool MoveNext()
            {
                if (steps == null)
                {
                    steps = Steps();
                }
                if (steps.MoveNext())
                {
                    return Yield(2, steps.Current);
                }
                YieldDefault(1);
                return false;
            }
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> Steps()
            {
                frames = 0;
                reached = false;
                if (!(dir >= 0))
                {
                    KarInput.botInputs[adjustedId, 3] = 1f;
                    KarInput.botInputs[adjustedId, 2] = 0;
                }
                else
                {
                    KarInput.botInputs[adjustedId, 3] = 0;
                    KarInput.botInputs[adjustedId, 2] = 1f;
                }
                // Slot 1 is held at 1 for the whole manoeuvre and slot 0 at 0. Nothing in the loop
                // changes them, unlike the speed band in the forward version.
                KarInput.botInputs[adjustedId, 0] = 0;
                KarInput.botInputs[adjustedId, 1] = 1f;
                KarInput.botInputs[adjustedId, 5] = 0;
                KarInput.botInputs[adjustedId, 4] = 0;
                while ((frames < 120) && !(reached) && (self.BotStates[adjustedId].roundNum == CamScript.roundNum))
                {
                    // High heat interrupts the reverse the same way, handing control to
                    // BotToSafety and ending without the final cleanup.
                    if ((CamScript.kars[self.BotStates[adjustedId].myId].heatFactor > 0.3f))
                    {
                        yield return self.StartCoroutine_Auto(self.BotToSafety(adjustedId));
                        yield break;
                    }
                    // Once the target is in front, the reverse continues for 24 more fixed
                    // updates, twice the forward follow-through, before it counts as reached.
                    if ((CamScript.kars[self.BotStates[adjustedId].myId].transform.InverseTransformPoint(self.BotStates[adjustedId].targetVec).z > 0))
                    {
                        yield return self.StartCoroutine_Auto(self.WaitForFixedUpdates(24));
                        reached = true;
                    }
                    frames = (frames + 1);
                    yield return new UnityEngine.WaitForFixedUpdate();
                }
                // The timeout fallback matches the forward version: a BotSafe180 against the
                // current yaw rate.
                if ((frames >= 120))
                {
                    yield return self.StartCoroutine_Auto(self.BotSafe180(adjustedId, -CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.angularVelocity.y));
                }
                // Clears slots 0, 1, 4 and 5 and leaves the steering slots set. The next driving
                // pass overwrites them.
                KarInput.botInputs[adjustedId, 0] = 0;
                KarInput.botInputs[adjustedId, 1] = 0;
                KarInput.botInputs[adjustedId, 5] = 0;
                KarInput.botInputs[adjustedId, 4] = 0;
            }
        }
    }
}

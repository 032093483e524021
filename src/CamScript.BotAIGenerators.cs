public partial class CamScript : UnityEngine.MonoBehaviour
{
    internal sealed partial class ae : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal PlayerKey cw;
        
        internal CamScript self;
        
        public ae(PlayerKey cw, CamScript self_)
        {
            this.cw = cw;
            this.self = self_;
        }
        
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new CamScript.ae.af(cw, self);
        }
        
        internal sealed partial class af : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal PlayerKey cw;
            
            internal CamScript cx;
            
            internal int cs;
            
            internal int ct;
            
            internal int cu;
            
            internal int cv;
            
            public af(PlayerKey cw, CamScript self_)
            {
                this.cw = cw;
                this.cx = self_;
            }
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;
            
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
                cs = (int)cw-12;
                cx.BotStates[cs].myId = (int)cw;
                cx.BotStates[cs].targetId = -1;
                yield return null;
                while (true)
                {
                    if ((CamScript.roundNum != cx.BotStates[cs].roundNum))
                    {
                        cx.i = 0;
                        for (; (cx.i < 11); cx.i = (cx.i + 1)) 
                        {
                            KarInput.botInputs[cs, cx.i] = 0;
                        }
                        cx.BotStates[cs].targetId = -1;
                        cx.BotStates[cs].roundNum = CamScript.roundNum;
                        cx.BotStates[cs].targetBoostCharge = -1f;
                    }
                    else if ((CamScript.startupCountdown > 0) && !(cx.trainingMode))
                    {
                        if (!((cx.BotStates[cs].targetBoostCharge >= 0)))
                        {
                            cx.BotStates[cs].targetBoostCharge = UnityEngine.Mathf.Max(0f, UnityEngine.Mathf.Pow(UnityEngine.Random.Range(0f, 0.8f), 2f)-0.05f);
                        }
                        else
                        {
                            if (!((CamScript.startupCountdown >= cx.BotStates[cs].targetBoostCharge)))
                            {
                                KarInput.botInputs[cs, 5] = 1f;
                            }
                        }
                    }
                    else if (CamScript.kars[(int)cw].showScore && ((CamScript.mainMenu == MenuState.Playing) || (CamScript.mainMenu == MenuState.Paused)))
                    {
                        if ((cx.trainingMode))
                        {
                            cx.BotStates[cs].targetId = -5;
                        }
                        else if ((cx.BotStates[cs].targetId < 0))
                        {
                            ct = cx.BotStates[cs].targetId;
                            if ((ct == -1))
                            {
                                if ((CamScript.mutators[3] && (CamScript.gameMode != 0) && (CamScript.gameMode != 3)))
                                {
                                    if (((cx.captureFlagInstance.followTarget < 0) || ((!(CamScript.teamEnabled) && (cx.captureFlagInstance.followTarget != (int)cw)) || (CamScript.teamEnabled && (CamScript.kars[cx.captureFlagInstance.followTarget].teamChill != CamScript.kars[(int)cw].teamChill)))))
                                    {
                                        cx.BotStates[cs].targetId = -2;
                                    }
                                    else
                                    {
                                        if ((cx.captureFlagInstance.followTarget == (int)cw))
                                        {
                                            if ((CamScript.gameMode == 4))
                                            {
                                                cx.BotStates[cs].targetId = -4;
                                            }
                                            else
                                            {
                                                cx.BotStates[cs].targetId = -1;
                                            }
                                        }
                                        else
                                        {
                                            cx.PickTarget(cs);
                                        }
                                    }
                                }
                                else
                                {
                                    if ((CamScript.gameMode == 4))
                                    {
                                        cx.BotStates[cs].targetId = -3;
                                    }
                                    else
                                    {
                                        if (((CamScript.gameMode == 3)))
                                        {
                                            if ((((cx.gambleTarget >= 0)) && !((CamScript.targetIndices[cx.gambleTarget] == (int)cw))))
                                            {
                                                cx.BotStates[cs].targetId = CamScript.targetIndices[cx.gambleTarget];
                                            }
                                        }
                                        else
                                        {
                                            cx.PickTarget(cs);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if ((ct == -2))
                                {
                                    if ((!CamScript.mutators[3] || (CamScript.gameMode == 0) || (CamScript.gameMode == 3)))
                                    {
                                        cx.BotStates[cs].targetId = -1;
                                    }
                                    else
                                    {
                                        if ((cx.captureFlagInstance.followTarget == (int)cw))
                                        {
                                            cx.BotStates[cs].targetId = -1;
                                        }
                                        else
                                        {
                                            if (((((CamScript.teamEnabled) && !((cx.captureFlagInstance.followTarget < 0)))) && ((CamScript.kars[cx.captureFlagInstance.followTarget].teamChill == CamScript.kars[(int)cw].teamChill))))
                                            {
                                                cx.BotStates[cs].targetId = -1;
                                            }
                                            else
                                            {
                                                if (!(((cx.captureFlagInstance.followTarget < 0))))
                                                {
                                                    if (!(((cx.getSafetyColour((CamScript.kars[cx.captureFlagInstance.followTarget].transform.position)).a <= 0.99f))))
                                                    {
                                                        cx.BotStates[cs].targetId = -1;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if ((ct == -3))
                                    {
                                        if (((CamScript.mutators[3]) || ((CamScript.gameMode != 4))))
                                        {
                                            cx.BotStates[cs].targetId = -1;
                                        }
                                        else
                                        {
                                            if (!((((CamScript.ballInstance).transform.position.y > 0))))
                                            {
                                                cx.BotStates[cs].targetId = -1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if ((ct == -4))
                                        {
                                            if ((!CamScript.mutators[3] || (CamScript.gameMode != 4) || (cx.captureFlagInstance.followTarget != (int)cw)))
                                            {
                                                cx.BotStates[cs].targetId = -1;
                                            }
                                        }
                                        else
                                        {
                                            if ((ct == -5))
                                            {
                                                if (!(cx.trainingMode))
                                                {
                                                    cx.BotStates[cs].targetId = -1;
                                                }
                                            }
                                            else
                                            {
                                                cx.BotStates[cs].targetId = -1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if ((cx.BotStates[cs].targetId >= 0))
                        {
                            if (((((cx.getSafetyColour((CamScript.kars[cx.BotStates[cs].targetId].transform.position)).a > 0.99f))) || !((CamScript.karsActive[cx.BotStates[cs].targetId] >= 0.9f))))
                            {
                                cx.BotStates[cs].targetId = -1;
                            }
                            else
                            {
                                if ((CamScript.mutators[3] && (CamScript.gameMode != 3) && (CamScript.gameMode != 0)))
                                {
                                    if (((cx.captureFlagInstance.followTarget < 0) || !(CamScript.teamEnabled) || (CamScript.kars[cx.captureFlagInstance.followTarget].teamChill != CamScript.kars[(int)cw].teamChill)))
                                    {
                                        cx.BotStates[cs].targetId = -1;
                                    }
                                }
                                if (((cx.BotStates[cs].targetId >= 0) && CamScript.mutators[2] && (CamScript.gameMode == 1) && !(CamScript.teamEnabled) && CamScript.kars[cx.BotStates[cs].targetId].selected))
                                {
                                    cx.PickTarget(cs);
                                }
                            }
                        }
                        cu = cx.BotStates[cs].targetId;
                        if ((cu == -1))
                        {
                            cx.BotStates[cs].zoneSafe = false;
                        }
                        else
                        {
                            if ((cu == -2))
                            {
                                cx.BotStates[cs].targetVec = (cx.captureFlagInstance.transform.position);
                                cx.BotStates[cs].zoneSafe = cx.CheckZoneSafe(cs);
                            }
                            else
                            {
                                if ((cu == -3))
                                {
                                    cx.BotStates[cs].targetVec = (CamScript.ballInstance.transform.position);
                                    cx.BotStates[cs].zoneSafe = cx.CheckZoneSafe(cs);
                                }
                                else
                                {
                                    if ((cu == -4))
                                    {
                                        if ((CamScript.kars[(int)cw].teamChill))
                                        {
                                            cx.BotStates[cs].targetVec = CamScript.chillGoalPos;
                                        }
                                        else
                                        {
                                            cx.BotStates[cs].targetVec = CamScript.heatGoalPos;
                                        }
                                        cx.BotStates[cs].zoneSafe = true;
                                    }
                                    else
                                    {
                                        if ((cu == -5))
                                        {
                                            cx.BotStates[cs].zoneSafe = false;
                                        }
                                        else
                                        {
                                            if (((cx.BotStates[cs].targetId >= 0)))
                                            {
                                                cx.BotStates[cs].targetVec = (CamScript.kars[cx.BotStates[cs].targetId].transform.position);
                                                cx.BotStates[cs].zoneSafe = cx.CheckZoneSafe(cs);
                                            }
                                            else
                                            {
                                                cx.BotStates[cs].targetId = -1;
                                                cx.BotStates[cs].zoneSafe = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if ((CamScript.kars[(int)cw].goingAgainstAWall > 30f))
                        {
                            CamScript.kars[(int)cw].goingAgainstAWall = 0;
                            KarInput.botInputs[cs, 4] = 0;
                            KarInput.botInputs[cs, 0] = 0;
                            KarInput.botInputs[cs, 5] = 0;
                            KarInput.botInputs[cs, 2] = 0;
                            KarInput.botInputs[cs, 3] = 0;
                            KarInput.botInputs[cs, 1] = 1f;
                            yield return cx.StartCoroutine_Auto(cx.WaitForFixedUpdates(40));
                            KarInput.botInputs[cs, 4] = 0;
                            KarInput.botInputs[cs, 0] = 0;
                            KarInput.botInputs[cs, 5] = 0;
                            KarInput.botInputs[cs, 2] = 0;
                            KarInput.botInputs[cs, 3] = 0;
                            KarInput.botInputs[cs, 1] = 0;
                        }
                        else if ((cx.BotStates[cs].zoneSafe))
                        {
                            KarInput.botInputs[cs, 4] = 0;
                            KarInput.botInputs[cs, 0] = 0;
                            KarInput.botInputs[cs, 5] = 0;
                            KarInput.botInputs[cs, 2] = 0;
                            KarInput.botInputs[cs, 3] = 0;
                            KarInput.botInputs[cs, 1] = 0;
                            cx.BotStates[cs].safetyColour = cx.getSafetyColour(CamScript.kars[cx.BotStates[cs].myId].transform.position);
                            cx.BotStates[cs].surfaceColour = cx.getBoundaryColour(CamScript.kars[cx.BotStates[cs].myId].transform.position);
                            if ((CamScript.kars[(int)cw].isTipped && (CamScript.kars[(int)cw].heatFactor > 0.1f) && (CamScript.kars[(int)cw].boostPower > 65f)))
                            {
                                yield return cx.StartCoroutine_Auto(cx.BotTapBoost(cs));
                            }
                            else if ((((cx.BotStates[cs].surfaceColour.r >= 0.4f) || !(cx.BotStates[cs].safetyColour.a <= 0.95f)) && !(CamScript.kars[(int)cw].heatFactor <= 0.3f) && CamScript.kars[(int)cw].isGrounded))
                            {
                                yield return cx.StartCoroutine_Auto(cx.BotToSafety(cs));
                            }
                            if (!(CamScript.kars[cx.BotStates[cs].myId].friction >= 0.4f))
                            {
                                yield return cx.StartCoroutine_Auto(cx.BotRecovery(cs));
                            }
                            cv = cx.BotStates[cs].targetId;
                            if ((cv == -2))
                            {
                                if (((cx.captureFlagInstance.followTarget >= 0)))
                                {
                                    cx.BotStates[cs].targetVec = (cx.BotStates[cs].targetVec+CamScript.kars[cx.captureFlagInstance.followTarget].rigidbody.velocity*(UnityEngine.Mathf.Clamp((CamScript.kars[cx.captureFlagInstance.followTarget].transform.position-CamScript.kars[(int)cw].transform.position).magnitude-7f, 0f, 60f)*0.0045f));
                                }
                                cx.targDist = (CamScript.kars[(int)cw].transform.position-cx.BotStates[cs].targetVec).magnitude;
                                if (((CamScript.gameMode != 4))) {cx.FlowAdjustTarget(cs);}
                                cx.BotStates[cs].targetVec.y = (cx.targDist);
                            }
                            else
                            {
                                if ((cv == -3))
                                {
                                    if ((CamScript.kars[cx.BotStates[cs].myId].teamChill))
                                    {
                                        cx.BotStates[cs].targetVec = (cx.BotStates[cs].targetVec+(cx.BotStates[cs].targetVec-CamScript.chillGoalPos).normalized*10f);
                                    }
                                    else
                                    {
                                        cx.BotStates[cs].targetVec = (cx.BotStates[cs].targetVec+(cx.BotStates[cs].targetVec-CamScript.heatGoalPos).normalized*10f);
                                    }
                                    cx.BotStates[cs].targetVec.y = (CamScript.kars[(int)cw].transform.position-cx.BotStates[cs].targetVec).magnitude;
                                }
                                else if ((cv != -4))
                                {
                                    if (((cx.BotStates[cs].targetId >= 0)))
                                    {
                                        cx.BotStates[cs].targetVec = (cx.BotStates[cs].targetVec+CamScript.kars[cx.BotStates[cs].targetId].rigidbody.velocity*(UnityEngine.Mathf.Clamp((CamScript.kars[cx.BotStates[cs].targetId].transform.position-CamScript.kars[(int)cw].transform.position).magnitude-7f, 0f, 60f)*0.0045f));
                                        cx.targDist = (CamScript.kars[(int)cw].transform.position-cx.BotStates[cs].targetVec).magnitude;
                                        cx.FlowAdjustTarget(cs);
                                        cx.BotStates[cs].targetVec.y = (cx.targDist);
                                    }
                                    else
                                    {
                                        cx.BotStates[cs].targetId = -1;
                                        cx.BotStates[cs].targetVec = (new UnityEngine.Vector3(0f, 1000f, 0f));
                                    }
                                }
                            }
                            cx.tempVec = (CamScript.kars[(int)cw].transform.InverseTransformPoint(cx.BotStates[cs].targetVec));
                            if ((cx.tempVec.z > 0))
                            {
                                if ((CamScript.kars[(int)cw].isGrounded && !((CamScript.kars[(int)cw].friction <= 0.6f))))
                                {
                                    KarInput.botInputs[cs, 0] = 1f;
                                }
                                else
                                {
                                    KarInput.botInputs[cs, 0] = 0;
                                }
                                KarInput.botInputs[cs, 1] = 0;
                                KarInput.botInputs[cs, 5] = 0;
                                KarInput.botInputs[cs, 4] = 0;
                                KarInput.botInputs[cs, 2] = UnityEngine.Mathf.Clamp(-cx.tempVec.x, 0f, 1f);
                                KarInput.botInputs[cs, 3] = UnityEngine.Mathf.Clamp(cx.tempVec.x, 0f, 1f);
                                if ((!(UnityEngine.Mathf.Abs(cx.tempVec.x) >= 0.5f) && (cx.BotStates[cs].targetVec.y < 40f)) || (!(UnityEngine.Mathf.Abs(cx.tempVec.x) >= 1f) && !(cx.BotStates[cs].targetVec.y >= 30f)))
                                {
                                    yield return cx.StartCoroutine_Auto(cx.BotTapBoost(cs));
                                }
                            }
                            else
                            {
                                cx.tempVec2 = (CamScript.kars[(int)cw].transform.InverseTransformDirection(cx.ColourToVec(cx.BotStates[cs].safetyColour)));
                                if (!(((-cx.tempVec2.z * cx.BotStates[cs].safetyColour.a) >= 0.5f) || (CamScript.kars[(int)cw].wheelSpeed <= CamScript.kars[(int)cw].maxWheelSpeed*0.5f)))
                                {
                                    yield return cx.StartCoroutine_Auto(cx.BotFull180(cs, cx.tempVec.x));
                                }
                                else if (!(cx.tempVec2.z >= 0))
                                {
                                    if (((cx.BotStates[cs].safetyColour.a > 0.7f) && (UnityEngine.Mathf.Abs(cx.tempVec.x) > 0.5f)))
                                    {
                                        yield return cx.StartCoroutine_Auto(cx.BotReverseToTarget(cs, -cx.tempVec2.x));
                                    }
                                    else
                                    {
                                        yield return cx.StartCoroutine_Auto(cx.BotReverseToTarget(cs, cx.tempVec.x));
                                    }
                                }
                                else
                                {
                                    if (((cx.BotStates[cs].safetyColour.a > 0.7f) && (UnityEngine.Mathf.Abs(cx.tempVec.x) > 0.5f)))
                                    {
                                        yield return cx.StartCoroutine_Auto(cx.BotForwardToTarget(cs, -cx.tempVec2.x));
                                    }
                                    else
                                    {
                                        yield return cx.StartCoroutine_Auto(cx.BotForwardToTarget(cs, cx.tempVec.x));
                                    }
                                }
                            }
                        }
                        else
                        {
                            KarInput.botInputs[cs, 4] = 0;
                            KarInput.botInputs[cs, 0] = 1f;
                            KarInput.botInputs[cs, 5] = 0;
                            KarInput.botInputs[cs, 2] = 0;
                            KarInput.botInputs[cs, 3] = 0;
                            KarInput.botInputs[cs, 1] = 0;
                            cx.BotStates[cs].safetyColour = cx.getSafetyColour(CamScript.kars[cx.BotStates[cs].myId].transform.position);
                            cx.BotStates[cs].surfaceColour = cx.getBoundaryColour(CamScript.kars[cx.BotStates[cs].myId].transform.position);
                            if ((CamScript.kars[(int)cw].isTipped && (CamScript.kars[(int)cw].heatFactor > 0.1f) && (CamScript.kars[(int)cw].boostPower > 65f)))
                            {
                                yield return cx.StartCoroutine_Auto(cx.BotTapBoost(cs));
                            }
                            else if ((((cx.BotStates[cs].surfaceColour.r >= 0.4f) || !(cx.BotStates[cs].safetyColour.a <= 0.95f)) && !(CamScript.kars[(int)cw].heatFactor <= 0.3f) && CamScript.kars[(int)cw].isGrounded))
                            {
                                yield return cx.StartCoroutine_Auto(cx.BotToSafety(cs));
                            }
                            if (!(CamScript.kars[cx.BotStates[cs].myId].friction >= 0.4f))
                            {
                                yield return cx.StartCoroutine_Auto(cx.BotRecovery(cs));
                            }
                            cx.tempVec = (cx.ColourToVec(cx.BotStates[cs].safetyColour));
                            cx.safetyDir = (CamScript.kars[cx.BotStates[cs].myId].transform.InverseTransformDirection(cx.tempVec));
                            if (!(cx.safetyDir.x > 0))
                            {
                                KarInput.botInputs[cs, 3] = 0;
                                KarInput.botInputs[cs, 2] = UnityEngine.Mathf.Min(-cx.safetyDir.x*1.25f, 1f);
                            }
                            else
                            {
                                KarInput.botInputs[cs, 3] = UnityEngine.Mathf.Min(cx.safetyDir.x*1.25f, 1f);
                                KarInput.botInputs[cs, 2] = 0;
                            }
                            UnityEngine.Debug.Log((cx.safetyDir.ToString()));
                            if ((cx.BotStates[cs].targetId == -5))
                            {
                                cx.tempVec2 = (CamScript.kars[cx.BotStates[cs].myId].transform.forward*50f+CamScript.kars[cx.BotStates[cs].myId].transform.position);
                                cx.i = 0;
                                for (; (cx.i < 8); cx.i = (cx.i + 1)) 
                                {
                                    if (((CamScript.targetIndices[cx.i] >= 0) && (CamScript.targetIndices[cx.i] != (int)cw)) && !((cx.tempVec2-CamScript.kars[CamScript.targetIndices[cx.i]].transform.position).magnitude >= 60f))
                                    {
                                        cx.tempVec = (-CamScript.kars[cx.BotStates[cs].myId].transform.forward);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                cx.i = 8;
                            }
                            if (!(cx.i >= 8 && ((cx.safetyDir.z >= 0) || (!((cx.BotStates[cs].surfaceColour.r > 0)) && (cx.BotStates[cs].safetyColour.a <= 0.3f)))))
                            {
                                cx.BotStates[cs].targetVec = (CamScript.kars[cx.BotStates[cs].myId].transform.position+cx.tempVec*100f);
                                yield return cx.StartCoroutine_Auto(cx.BotForwardToTarget(cs, cx.safetyDir.x+UnityEngine.Random.Range(-0.5f, 0.5f)));
                                KarInput.botInputs[cs, 0] = 1f;
                                KarInput.botInputs[cs, 1] = 0;
                            }
                        }
                    }
                    yield return new UnityEngine.WaitForFixedUpdate();
                }
            }
        }
    }
    
    [System.Serializable]
    internal sealed class ai : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal int adjustedId;
        
        internal CamScript self;
        
        public ai(int adjustedId, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.self = self_;
        }
        
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new CamScript.ai.aj(adjustedId, self);
        }
        
        [System.Serializable]
        internal sealed class aj : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal int adjustedId;
            
            internal CamScript self;
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;
            
            public aj(int adjustedId, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.self = self_;
            }
            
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
                while ((self.captureFlagInstance.followTarget < 0) && (CamScript.roundNum == self.BotStates[adjustedId].roundNum))
                {
                    KarInput.botInputs[adjustedId, 0] = 1f;
                    KarInput.botInputs[adjustedId, 1] = 0;
                    self.BotStates[adjustedId].targetVec = (self.captureFlagInstance.transform.position);
                    self.FlowAdjustTarget(adjustedId);
                    self.tempVec = (CamScript.kars[self.BotStates[adjustedId].myId].transform.InverseTransformPoint(self.BotStates[adjustedId].targetVec));
                    self.temp = UnityEngine.Mathf.Clamp(self.tempVec.x, -1f, 1f);
                    if (!(self.tempVec.z > 0))
                    {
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
                    if ((self.temp <= 0))
                    {
                        KarInput.botInputs[adjustedId, 2] = -self.temp;
                        KarInput.botInputs[adjustedId, 3] = 0;
                    }
                    else
                    {
                        KarInput.botInputs[adjustedId, 2] = 0;
                        KarInput.botInputs[adjustedId, 3] = self.temp;
                    }
                    KarInput.botInputs[adjustedId, 0] = 1f;
                    yield return new UnityEngine.WaitForFixedUpdate();
                }
            }
        }
    }
    
    [System.Serializable]
    internal sealed class ak : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal int adjustedId;
        
        internal float dir;
        
        internal CamScript self;
        
        public ak(int adjustedId, float dir, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.dir = dir;
            this.self = self_;
        }
        
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new CamScript.ak.al(adjustedId, dir, self);
        }
        
        [System.Serializable]
        internal sealed class al : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal int frames;
            
            internal bool reached;
            
            internal int adjustedId;
            
            internal float dir;
            
            internal CamScript self;
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;
            
            public al(int adjustedId, float dir, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.dir = dir;
                this.self = self_;
            }
            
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
                    if ((CamScript.kars[self.BotStates[adjustedId].myId].heatFactor > 0.3f))
                    {
                        yield return self.StartCoroutine_Auto(self.BotToSafety(adjustedId));
                        yield break;
                    }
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
                    frames = (frames + 1);
                    yield return new UnityEngine.WaitForFixedUpdate();
                }
                if ((frames >= 120))
                {
                    yield return self.StartCoroutine_Auto(self.BotSafe180(adjustedId, -CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.angularVelocity.y));
                }
                KarInput.botInputs[adjustedId, 0] = 0;
                KarInput.botInputs[adjustedId, 1] = 0;
                KarInput.botInputs[adjustedId, 5] = 0;
                KarInput.botInputs[adjustedId, 4] = 0;
            }
        }
    }
    
    [System.Serializable]
    internal sealed class am : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal int adjustedId;
        
        internal float dir;
        
        internal CamScript self;
        
        public am(int adjustedId, float dir, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.dir = dir;
            this.self = self_;
        }
        
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new CamScript.am.an(adjustedId, dir, self);
        }
        
        [System.Serializable]
        internal sealed class an : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal int frames;
            
            internal bool reached;
            
            internal int adjustedId;
            
            internal float dir;
            
            internal CamScript self;
            
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;
            
            public an(int adjustedId, float dir, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.dir = dir;
                this.self = self_;
            }
            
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
                KarInput.botInputs[adjustedId, 0] = 0;
                KarInput.botInputs[adjustedId, 1] = 1f;
                KarInput.botInputs[adjustedId, 5] = 0;
                KarInput.botInputs[adjustedId, 4] = 0;
                while ((frames < 120) && !(reached) && (self.BotStates[adjustedId].roundNum == CamScript.roundNum))
                {
                    if ((CamScript.kars[self.BotStates[adjustedId].myId].heatFactor > 0.3f))
                    {
                        yield return self.StartCoroutine_Auto(self.BotToSafety(adjustedId));
                        yield break;
                    }
                    if ((CamScript.kars[self.BotStates[adjustedId].myId].transform.InverseTransformPoint(self.BotStates[adjustedId].targetVec).z > 0))
                    {
                        yield return self.StartCoroutine_Auto(self.WaitForFixedUpdates(24));
                        reached = true;
                    }
                    frames = (frames + 1);
                    yield return new UnityEngine.WaitForFixedUpdate();
                }
                if ((frames >= 120))
                {
                    yield return self.StartCoroutine_Auto(self.BotSafe180(adjustedId, -CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.angularVelocity.y));
                }
                KarInput.botInputs[adjustedId, 0] = 0;
                KarInput.botInputs[adjustedId, 1] = 0;
                KarInput.botInputs[adjustedId, 5] = 0;
                KarInput.botInputs[adjustedId, 4] = 0;
            }
        }
    }
}

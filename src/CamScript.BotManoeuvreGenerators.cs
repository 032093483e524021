/*
 * Drives computer-controlled karts by writing per-bot control values into KarInput.botInputs from
 * hand-built coroutine state machines. Each generator captures a bot index and the owning
 * CamScript and hands out an Enumerator. Every MoveNext switches on _state: the default case runs
 * on the first call, Yield records the state to resume at along with the value Unity waits on, and
 * YieldDefault(1) followed by false ends the run. Several manoeuvres nest others by yielding a
 * Coroutine from owner.StartCoroutine_Auto, which holds the outer one until the inner finishes.
 * owner.temp, owner.tempVec and owner.safetyDir are shared scratch, so values needed after a yield
 * are copied into enumerator fields.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CamScript : MonoBehaviour {
    /// <summary>
    /// Generator for the flag-carrier manoeuvre; it only stores the bot index and owner, so each
    /// GetEnumerator call starts a fresh run at the default state.
    /// </summary>
    [Serializable]
    internal sealed class BotRunWithFlagGenerator : Boo.Lang.GenericGenerator<YieldInstruction> {
        internal int botId;
        internal CamScript owner;
        public BotRunWithFlagGenerator(int adjustedId, CamScript self_) {
            this.botId = adjustedId;
            this.owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<YieldInstruction> GetEnumerator() {
            return new CamScript.BotRunWithFlagGenerator.Enumerator(botId, owner);
        }
        /// <summary>
        /// Steers toward the bot's team goal in game mode 4, or away from unsafe ground otherwise,
        /// one fixed update per pass, for as long as the bot holds the capture flag in the current
        /// round.
        /// </summary>
        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator {
            internal int botId;
            internal CamScript owner;
            /// <summary>
            /// Private copy of the clamped steer value. owner.temp is shared scratch that other
            /// coroutines may overwrite while this one waits on a nested manoeuvre, so states 2 and
            /// 3 reapply this copy after resuming.
            /// </summary>
            internal float temp;
            public Enumerator(int adjustedId, CamScript self_) {
                this.botId = adjustedId;
                this.owner = self_;
            }
            /// <summary>
            /// Splits the signed steer in temp across columns 2 and 3 so both stay non-negative:
            /// -0.3 gives column 2 = 0.3 and column 3 = 0, and 0.8 gives 0 and 0.8. A value of 0
            /// falls into the first branch and clears both.
            /// </summary>
            private void SteerTowardTemp() {
                if (0 >= this.temp) {
                    KarInput.botInputs[this.botId, 2] = -this.temp;
                    KarInput.botInputs[this.botId, 3] = 0;
                } else {
                    KarInput.botInputs[this.botId, 2] = 0;
                    KarInput.botInputs[this.botId, 3] = this.temp;
                }
                KarInput.botInputs[this.botId, 0] = 1f;
            }
            public override bool MoveNext() {
                switch (_state) {
                    case 1:
                        return false;
                    // States 2 and 3 resume after the random forward or reverse manoeuvre
                    // finishes; the saved steer is reapplied before the next fixed update.
                    case 2:
                    case 3:
                        SteerTowardTemp();
                        return Yield(5, new WaitForFixedUpdate());
                    // State 4 resumes after the escape-to-safety manoeuvre and restores column 0
                    // with column 1 cleared.
                    case 4:
                        KarInput.botInputs[this.botId, 0] = 1f;
                        KarInput.botInputs[this.botId, 1] = 0;
                        return Yield(5, new WaitForFixedUpdate());
                    // State 5 is the normal loop point after one fixed update and falls through to
                    // the checks below.
                    case 5:
                        break;
                    // First call: column 0 set, columns 1, 4 and 5 cleared before the loop starts.
                    default:
                        KarInput.botInputs[this.botId, 0] = 1f;
                        KarInput.botInputs[this.botId, 1] = 0;
                        KarInput.botInputs[this.botId, 4] = 0;
                        KarInput.botInputs[this.botId, 5] = 0;
                        break;
                }
                // Keeps running only while mutator 3 is on, the flag's followTarget equals this
                // bot's kart id, and the bot's stored round matches the global one. On exit
                // columns 0, 1, 4 and 5 are cleared, while steer columns 2 and 3 keep their last
                // values.
                if (!(CamScript.mutators[3] && (this.owner.captureFlagInstance.followTarget == this.owner.BotStates[this.botId].myId && this.owner.BotStates[this.botId].roundNum == CamScript.roundNum))) {
                    KarInput.botInputs[this.botId, 0] = 0;
                    KarInput.botInputs[this.botId, 1] = 0;
                    KarInput.botInputs[this.botId, 5] = 0;
                    KarInput.botInputs[this.botId, 4] = 0;
                    YieldDefault(1);
                    return false;
                }
                if (CamScript.gameMode == 4) // Points capture
                {
                    // The team flag chooses which goal position becomes the target.
                    if (CamScript.kars[this.owner.BotStates[this.botId].myId].teamChill)
                        this.owner.BotStates[this.botId].targetVec = CamScript.chillGoalPos;
                    else
                        this.owner.BotStates[this.botId].targetVec = CamScript.heatGoalPos;
                    // In the kart's local space x is the sideways offset and z the distance ahead.
                    // x is clamped to [-1, 1] as a steer value, so a goal 2.4 units to the right
                    // gives full right steer of 1.
                    this.owner.tempVec = CamScript.kars[this.owner.BotStates[this.botId].myId].transform.InverseTransformPoint(this.owner.BotStates[this.botId].targetVec);
                    this.owner.temp = Mathf.Clamp(this.owner.tempVec.x, -1f, 1f);
                    this.temp = this.owner.temp;
                    // Goal level with or behind the kart (z <= 0): Random.Range(0, 2) with int
                    // arguments returns 0 or 1, so forward or reverse is picked with even odds.
                    // The flag position is stored as targetVec first, and this loop waits until
                    // the nested coroutine completes.
                    if (this.owner.tempVec.z <= 0) {
                        this.owner.BotStates[this.botId].targetVec = this.owner.captureFlagInstance.transform.position;
                        if (UnityEngine.Random.Range(0, 2) == 1) {
                            return Yield(2, this.owner.StartCoroutine_Auto(this.owner.BotForwardToTarget(this.botId, this.owner.temp)));
                        } else {
                            return Yield(3, this.owner.StartCoroutine_Auto(this.owner.BotReverseToTarget(this.botId, this.owner.temp)));
                        }
                    }
                    SteerTowardTemp();
                } else {
                    // Outside mode 4 the bot steers by the safety colour sampled under the kart,
                    // turned into a world direction by ColourToVec and then into the kart's local
                    // space.
                    KarInput.botInputs[this.botId, 4] = 0;
                    KarInput.botInputs[this.botId, 0] = 1f;
                    this.owner.BotStates[this.botId].safetyColour = this.owner.getSafetyColour(CamScript.kars[this.owner.BotStates[this.botId].myId].transform.position);
                    this.owner.BotStates[this.botId].surfaceColour = this.owner.getBoundaryColour(CamScript.kars[this.owner.BotStates[this.botId].myId].transform.position);
                    this.owner.tempVec = this.owner.ColourToVec(this.owner.BotStates[this.botId].safetyColour);
                    this.owner.safetyDir = CamScript.kars[this.owner.BotStates[this.botId].myId].transform.InverseTransformDirection(this.owner.tempVec);
                    // Steer gain is 1.25, capped at 1: a local x of -0.6 gives column 2 = 0.75,
                    // and 0.9 gives column 3 = min(1.125, 1) = 1.
                    if (this.owner.safetyDir.x <= 0) {
                        KarInput.botInputs[this.botId, 3] = 0;
                        KarInput.botInputs[this.botId, 2] = Mathf.Min(-this.owner.safetyDir.x * 1.25f, 1f);
                    } else {
                        KarInput.botInputs[this.botId, 3] = Mathf.Min(this.owner.safetyDir.x * 1.25f, 1f);
                        KarInput.botInputs[this.botId, 2] = 0;
                    }
                    // Logs the local direction on every pass through this branch, once per fixed
                    // update.
                    UnityEngine.Debug.Log(this.owner.safetyDir.ToString());
                    // Triggers when the safe direction points behind the kart and either the
                    // boundary colour has red or the safety alpha exceeds 0.3. The target is then
                    // set 100 units along the world safety direction, and a forward manoeuvre runs
                    // with steer equal to local x plus a random offset in [-0.5, 0.5]. The loop
                    // resumes in state 4.
                    if (this.owner.safetyDir.z < 0 && (this.owner.BotStates[this.botId].surfaceColour.r > 0 || this.owner.BotStates[this.botId].safetyColour.a > 0.3f)) {
                        this.owner.BotStates[this.botId].targetVec = CamScript.kars[this.owner.BotStates[this.botId].myId].transform.position + (100f * this.owner.tempVec);
                        return Yield(4, this.owner.StartCoroutine_Auto(this.owner.BotForwardToTarget(this.botId, this.owner.safetyDir.x + UnityEngine.Random.Range(-0.5f, 0.5f))));
                    }
                }
                return Yield(5, new WaitForFixedUpdate());
            }
        }
    }
    /// <summary>
    /// Generator for the skid-recovery manoeuvre, storing the bot index and owner for each fresh
    /// Enumerator.
    /// </summary>
    [Serializable]
    internal sealed class BotRecoveryGenerator : Boo.Lang.GenericGenerator<Coroutine> {
        internal int botId;
        internal CamScript owner;
        public BotRecoveryGenerator(int adjustedId, CamScript self_) {
            this.botId = adjustedId;
            this.owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator() {
            return new CamScript.BotRecoveryGenerator.Enumerator(botId, owner);
        }
        /// <summary>
        /// Waits 30 fixed updates, then countersteers against the kart's sideways slide every 15
        /// fixed updates until friction reaches 0.8 or the round changes. It taps boost when the
        /// kart is moving mostly backward.
        /// </summary>
        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator {
            internal int botId;
            internal CamScript owner;
            /// <summary>
            /// Copy of owner.tempVec taken before the 15-update wait, because the shared vector can
            /// change during it; state 3 reads y from this copy.
            /// </summary>
            internal Vector3 tempVec;
            public Enumerator(int adjustedId, CamScript self_) {
                this.botId = adjustedId;
                this.owner = self_;
            }
            public override bool MoveNext() {
                switch (_state) {
                    case 1:
                        return false;
                    // After the initial 30-update wait, columns 0, 1 and 4 are cleared before the
                    // first steering pass.
                    case 2:
                        KarInput.botInputs[this.botId, 0] = 0;
                        KarInput.botInputs[this.botId, 1] = 0;
                        KarInput.botInputs[this.botId, 4] = 0;
                        break;
                    // A y below -0.7 means velocity points mostly against the kart's facing; a
                    // boost tap runs, and the loop resumes in state 4 once it ends.
                    case 3:
                        if (this.tempVec.y < -0.7f) {
                            return Yield(4, owner.StartCoroutine_Auto(owner.BotTapBoost(this.botId)));
                        }
                        break;
                    case 4:
                        break;
                    // The first call only waits; nothing is written until the nested 30-update
                    // wait finishes.
                    default:
                        return Yield(2, owner.StartCoroutine_Auto(owner.WaitForFixedUpdates(30)));
                }
                // Stops once friction is at least 0.8 or the round has moved on, clearing columns
                // 0, 1, 4 and 5.
                if (CamScript.kars[this.owner.BotStates[this.botId].myId].friction >= 0.8f || this.owner.BotStates[this.botId].roundNum != CamScript.roundNum) {
                    KarInput.botInputs[this.botId, 0] = 0;
                    KarInput.botInputs[this.botId, 1] = 0;
                    KarInput.botInputs[this.botId, 5] = 0;
                    KarInput.botInputs[this.botId, 4] = 0;
                    YieldDefault(1);
                    return false;
                }
                // x is the sign of sideways velocity. y is forward velocity divided by max(speed,
                // 1): the cosine between facing and motion at speeds of 1 or more, scaled down
                // below that. Unity's Mathf.Sign returns 1 for 0.
                owner.tempVec.x = Mathf.Sign(Vector3.Dot(CamScript.kars[owner.BotStates[this.botId].myId].transform.right, CamScript.kars[owner.BotStates[this.botId].myId].rigidbody.velocity));
                owner.tempVec.y = Vector3.Dot(CamScript.kars[owner.BotStates[this.botId].myId].transform.forward, CamScript.kars[owner.BotStates[this.botId].myId].rigidbody.velocity) / Mathf.Max(CamScript.kars[owner.BotStates[this.botId].myId].rigidbody.velocity.magnitude, 1f);
                this.tempVec = owner.tempVec;
                // x times the sign of y picks the steer column. Sliding right (x = 1) while moving
                // forward (y = 0.5) gives 1 and full column 2; the same slide while moving
                // backward gives -1 and full column 3. A stationary kart has x = 1 and y = 0, and
                // Sign(0) = 1 picks column 2.
                if (owner.tempVec.x * Mathf.Sign(owner.tempVec.y) < 0) {
                    KarInput.botInputs[this.botId, 3] = 1f;
                    KarInput.botInputs[this.botId, 2] = 0;
                } else {
                    KarInput.botInputs[this.botId, 3] = 0;
                    KarInput.botInputs[this.botId, 2] = 1f;
                }
                return Yield(3, owner.StartCoroutine_Auto(owner.WaitForFixedUpdates(15)));
            }
        }
    }
    /// <summary>
    /// Generator for steering back to safe ground, storing the bot index and owner.
    /// </summary>
    [Serializable]
    internal sealed class BotToSafetyGenerator : Boo.Lang.GenericGenerator<YieldInstruction> {
        internal int botId;
        internal CamScript owner;
        public BotToSafetyGenerator(int adjustedId, CamScript self_) {
            this.botId = adjustedId;
            this.owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<YieldInstruction> GetEnumerator() {
            return new CamScript.BotToSafetyGenerator.Enumerator(botId, owner);
        }
        /// <summary>
        /// Steers toward the sampled safe direction each fixed update while the kart is on boundary
        /// red above 0.1 or safety alpha above 0.5. It then brakes until wheelSpeed drops to 0 or
        /// below, or the round changes.
        /// </summary>
        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator {
            internal float steer;
            internal int botId;
            internal CamScript owner;
            public Enumerator(int adjustedId, CamScript self_) {
                this.botId = adjustedId;
                this.owner = self_;
            }
            /// <summary>
            /// Computes steer as Lerp(1, |x|, z*0.5+0.5) of the local safe direction. A target
            /// straight behind (z = -1) gives full lock 1, one ahead (z = 1) gives |x|, and x =
            /// 0.3, z = 0 gives 0.65. Negative x picks column 2, any other value column 3, and the
            /// run resumes in state 3 to resample colours.
            /// </summary>
            private bool SteerToSafety() {
                owner.safetyDir = this.owner.ColourToVec(this.owner.BotStates[botId].safetyColour);
                owner.safetyDir = CamScript.kars[owner.BotStates[botId].myId].transform.InverseTransformDirection(this.owner.safetyDir);
                steer = Mathf.Lerp(1f, Mathf.Abs(this.owner.safetyDir.x), this.owner.safetyDir.z * 0.5f + 0.5f);
                if (this.owner.safetyDir.x < 0) {
                    KarInput.botInputs[botId, 2] = steer;
                    KarInput.botInputs[botId, 3] = 0;
                } else {
                    KarInput.botInputs[botId, 2] = 0;
                    KarInput.botInputs[botId, 3] = steer;
                }
                KarInput.botInputs[botId, 0] = 1f;
                KarInput.botInputs[botId, 1] = 0;
                KarInput.botInputs[botId, 5] = 0;
                KarInput.botInputs[botId, 4] = 0;
                return Yield(3, new UnityEngine.WaitForFixedUpdate());
            }
            /// <summary>
            /// While the round matches and wheelSpeed is positive, holds column 1 at 1 with columns
            /// 0, 2 and 3 cleared, re-entering through state 4 each fixed update. Otherwise it
            /// clears columns 0, 1, 4 and 5 and ends the run.
            /// </summary>
            private bool BrakeOrFinish() {
                if (CamScript.roundNum == this.owner.BotStates[botId].roundNum && CamScript.kars[this.owner.BotStates[botId].myId].wheelSpeed > 0) {
                    KarInput.botInputs[botId, 0] = 0;
                    KarInput.botInputs[botId, 1] = 1f;
                    KarInput.botInputs[botId, 2] = 0;
                    KarInput.botInputs[botId, 3] = 0;
                    return Yield(4, new UnityEngine.WaitForFixedUpdate());
                }
                KarInput.botInputs[botId, 0] = 0;
                KarInput.botInputs[botId, 1] = 0;
                KarInput.botInputs[botId, 5] = 0;
                KarInput.botInputs[botId, 4] = 0;
                YieldDefault(1);
                return false;
            }
            public override bool MoveNext() {
                switch (_state) {
                    case 1:
                        return false;
                    // After a boost tap, steering resumes without resampling; colours are next
                    // resampled in state 3.
                    case 2:
                        return SteerToSafety();
                    // Colours are resampled from the kart's position only here, after a fixed
                    // update; the first pass uses whatever BotStates held when the run began.
                    case 3:
                        owner.BotStates[botId].safetyColour = owner.getSafetyColour(CamScript.kars[owner.BotStates[botId].myId].transform.position);
                        owner.BotStates[botId].surfaceColour = owner.getBoundaryColour(CamScript.kars[owner.BotStates[botId].myId].transform.position);
                        break;
                    case 4:
                        return BrakeOrFinish();
                    default:
                        steer = 0;
                        break;
                }
                // Keeps steering only in the bot's own round and while the kart is still on
                // boundary red or high safety alpha.
                if (CamScript.roundNum == owner.BotStates[botId].roundNum && (this.owner.BotStates[botId].surfaceColour.r > 0.1f || this.owner.BotStates[botId].safetyColour.a > 0.5f)) {
                    // With heatFactor above 0.8 and safety alpha above 0.8, a boost tap runs first
                    // and SteerToSafety follows once it completes.
                    if (CamScript.kars[owner.BotStates[botId].myId].heatFactor > 0.8f && this.owner.BotStates[botId].safetyColour.a > 0.8f) {
                        return Yield(2, this.owner.StartCoroutine_Auto(this.owner.BotTapBoost(botId)));
                    }
                    return SteerToSafety();
                }
                return BrakeOrFinish();
            }
        }
    }
    /// <summary>
    /// Wraps Bot180 with column 0 cleared for the turn, then clears columns 0, 1, 4 and 5 when the
    /// turn finishes.
    /// </summary>
    [Serializable]
    internal sealed class BotSafe180Generator : Boo.Lang.GenericGenerator<Coroutine> {
        internal int botId;
        internal float dir;
        internal CamScript owner;
        public BotSafe180Generator(int adjustedId, float dir, CamScript self_) {
            this.botId = adjustedId;
            this.dir = dir;
            this.owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator() {
            return new CamScript.BotSafe180Generator.Enumerator(botId, dir, owner);
        }
        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator {
            internal int botId;
            internal float dir;
            internal CamScript owner;
            public Enumerator(int adjustedId, float dir, CamScript self_) {
                this.botId = adjustedId;
                this.dir = dir;
                this.owner = self_;
            }
            public override bool MoveNext() {
                switch (_state) {
                    case 1:
                        return false;
                    case 2:
                        KarInput.botInputs[botId, 0] = 0;
                        KarInput.botInputs[botId, 1] = 0;
                        KarInput.botInputs[botId, 5] = 0;
                        KarInput.botInputs[botId, 4] = 0;
                        YieldDefault(1);
                        return false;
                    default:
                        // Column 0 is cleared before the turn; BotFull180 differs only in setting
                        // it to 1.
                        KarInput.botInputs[botId, 0] = 0;
                        return Yield(2, owner.StartCoroutine_Auto(owner.Bot180(botId, dir)));
                }
            }
        }
    }
    /// <summary>
    /// Same as BotSafe180, except column 0 is held at 1 during the turn.
    /// </summary>
    [Serializable]
    internal sealed class BotFull180Generator : Boo.Lang.GenericGenerator<Coroutine> {
        internal int botId;
        internal float dir;
        internal CamScript owner;
        public BotFull180Generator(int adjustedId, float dir, CamScript self_) {
            this.botId = adjustedId;
            this.dir = dir;
            this.owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator() {
            return new CamScript.BotFull180Generator.Enumerator(botId, dir, owner);
        }
        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator {
            internal int botId;
            internal float dir;
            internal CamScript owner;
            public Enumerator(int adjustedId, float dir, CamScript self_) {
                this.botId = adjustedId;
                this.dir = dir;
                this.owner = self_;
            }
            public override bool MoveNext() {
                switch (_state) {
                    case 1:
                        return false;
                    case 2:
                        KarInput.botInputs[botId, 0] = 0;
                        KarInput.botInputs[botId, 1] = 0;
                        KarInput.botInputs[botId, 5] = 0;
                        KarInput.botInputs[botId, 4] = 0;
                        YieldDefault(1);
                        return false;
                    default:
                        KarInput.botInputs[botId, 0] = 1f;
                        return Yield(2, owner.StartCoroutine_Auto(owner.Bot180(botId, dir)));
                }
            }
        }
    }
    /// <summary>
    /// Generator for the timed turn; the sign of dir chooses the steer column.
    /// </summary>
    [Serializable]
    internal sealed class Bot180Generator : Boo.Lang.GenericGenerator<YieldInstruction> {
        internal int botId;
        internal float dir;
        internal CamScript owner;
        public Bot180Generator(int adjustedId, float dir, CamScript self_) {
            this.botId = adjustedId;
            this.dir = dir;
            this.owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<YieldInstruction> GetEnumerator() {
            return new CamScript.Bot180Generator.Enumerator(botId, dir, owner);
        }
        /// <summary>
        /// Timeline: full steer for 24 fixed updates, then column 4 raised for 72 more. Columns 0,
        /// 2 and 3 are then cleared while it waits for friction to reach 0.8, so the turn lasts at
        /// least 96 fixed updates in all.
        /// </summary>
        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator {
            internal int botId;
            internal float dir;
            internal CamScript owner;
            public Enumerator(int adjustedId, float dir, CamScript self_) {
                this.botId = adjustedId;
                this.dir = dir;
                this.owner = self_;
            }
            public override bool MoveNext() {
                switch (_state) {
                    case 1:
                        return false;
                    // Column 4 is raised while the steer set in the first step stays on.
                    case 2:
                        KarInput.botInputs[botId, 4] = 1f;
                        return Yield(3, owner.StartCoroutine_Auto(owner.WaitForFixedUpdates(72)));
                    // Column 4 stays at 1 through the friction wait and is cleared only at the
                    // end.
                    case 3:
                        KarInput.botInputs[botId, 0] = 0;
                        KarInput.botInputs[botId, 2] = KarInput.botInputs[botId, 3] = 0;
                        break;
                    case 4:
                        break;
                    // A dir above 0 sets column 2; any other value, including 0, sets column 3.
                    // Only the chosen column is written.
                    default:
                        if (dir > 0) {
                            KarInput.botInputs[botId, 2] = 1f;
                        } else {
                            KarInput.botInputs[botId, 3] = 1f;
                        }
                        return Yield(2, owner.StartCoroutine_Auto(owner.WaitForFixedUpdates(24)));
                }
                // Polls each fixed update through state 4 until friction is at least 0.8.
                if (CamScript.kars[owner.BotStates[botId].myId].friction < 0.8f) {
                    return Yield(4, new UnityEngine.WaitForFixedUpdate());
                }
                KarInput.botInputs[botId, 0] = 0;
                KarInput.botInputs[botId, 1] = 0;
                KarInput.botInputs[botId, 5] = 0;
                KarInput.botInputs[botId, 4] = 0;
                YieldDefault(1);
                return false;
            }
        }
    }
    /// <summary>
    /// Generator for the run-up-then-turn manoeuvre, storing the bot index and owner.
    /// </summary>
    [Serializable]
    internal sealed class BotForward180Generator : Boo.Lang.GenericGenerator<Coroutine> {
        internal int botId;
        internal CamScript owner;
        public BotForward180Generator(int adjustedId, CamScript self_) {
            this.botId = adjustedId;
            this.owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator() {
            return new CamScript.BotForward180Generator.Enumerator(botId, owner);
        }
        /// <summary>
        /// Accelerates for 60 fixed updates. If the kart is then near top wheel speed with ground
        /// speed matching it, it turns at once; otherwise it taps boost, waits 12, accelerates 24
        /// more and turns. Each turn uses Bot180 with a random direction, and the run ends by
        /// clearing columns 0, 1, 4 and 5.
        /// </summary>
        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator {
            internal int botId;
            internal CamScript owner;
            public Enumerator(int adjustedId, CamScript self_) {
                this.botId = adjustedId;
                this.owner = self_;
            }
            public override bool MoveNext() {
                switch (_state) {
                    case 1:
                        return false;
                    case 2:
                        // Both tests must pass: forward velocity at least 80% of wheelSpeed, and
                        // wheelSpeed at least 95% of maxWheelSpeed. With maxWheelSpeed 20,
                        // wheelSpeed 19 and forward velocity 16, the turn starts now, since 16 >=
                        // 15.2 and 19 >= 19.
                        if (Vector3.Dot(CamScript.kars[owner.BotStates[botId].myId].rigidbody.velocity, CamScript.kars[owner.BotStates[botId].myId].transform.forward) >= CamScript.kars[owner.BotStates[botId].myId].wheelSpeed * 0.8f && CamScript.kars[owner.BotStates[botId].myId].wheelSpeed >= CamScript.kars[owner.BotStates[botId].myId].maxWheelSpeed * 0.95f) {
                            return Yield(6, owner.StartCoroutine_Auto(owner.Bot180(botId, UnityEngine.Random.Range(-1f, 1f))));
                        }

                        // Below friction 0.7, column 0 is released before the boost tap; it is set
                        // again in state 4.
                        if (CamScript.kars[owner.BotStates[botId].myId].friction < 0.7f) KarInput.botInputs[botId, 0] = 0;
                        return Yield(3, owner.StartCoroutine_Auto(owner.BotTapBoost(botId)));
                    case 3:
                        return Yield(4, owner.StartCoroutine_Auto(owner.WaitForFixedUpdates(12)));
                    case 4:
                        KarInput.botInputs[botId, 0] = 1f;
                        return Yield(5, owner.StartCoroutine_Auto(owner.WaitForFixedUpdates(24)));
                    case 5:
                        // Random.Range(-1f, 1f) returns a float in that range, so Bot180 turns
                        // either way with roughly even odds.
                        return Yield(6, owner.StartCoroutine_Auto(owner.Bot180(botId, UnityEngine.Random.Range(-1f, 1f))));
                    case 6:
                        KarInput.botInputs[botId, 0] = 0;
                        KarInput.botInputs[botId, 1] = 0;
                        KarInput.botInputs[botId, 5] = 0;
                        KarInput.botInputs[botId, 4] = 0;
                        YieldDefault(1);
                        return false;
                    default:
                        // First call: column 0 on and every other column cleared before the
                        // 60-update run-up.
                        KarInput.botInputs[botId, 0] = 1f;
                        KarInput.botInputs[botId, 1] = 0;
                        KarInput.botInputs[botId, 2] = 0;
                        KarInput.botInputs[botId, 3] = 0;
                        KarInput.botInputs[botId, 5] = 0;
                        KarInput.botInputs[botId, 4] = 0;
                        return Yield(2, owner.StartCoroutine_Auto(owner.WaitForFixedUpdates(60)));
                }
            }
        }
    }
}

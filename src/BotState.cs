/*
 * Holds per-bot targeting, safety colour, round and boost data as one serializable value type.
 */
using System;
using UnityEngine;
[Serializable]
public struct BotState
{
	public int myId;
	public int adjustedId;
	public Vector3 targetVec;
	public int targetId;
	public Color safetyColour;
	public Color surfaceColour;
	public int roundNum;
	public bool zoneSafe;
	public float targetBoostCharge;
}

using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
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

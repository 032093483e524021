using System;
using UnityEngine;

public class DelayedDingScript : MonoBehaviour
{
	public int deltaScore;
	public int index;
	public bool unDing;
	public bool stopAtZero;
	public bool livesToo;
	public float delay = 0.5f;

	public virtual void Update()
	{
		delay -= Time.deltaTime;
		if (delay > 0)
		{
			return;
		}
		if (!CamScript.roundOver)
		{
			KarScript kar = CamScript.kars[index];
			kar.score = stopAtZero ? Mathf.Max(kar.score + deltaScore, 0) : kar.score + deltaScore;
			if (livesToo)
			{
				kar.lives = stopAtZero ? Mathf.Max(kar.lives + deltaScore, 0) : kar.lives + deltaScore;
			}
			CamScript.karScoreStrings[index] = kar.score.ToString();
			CamScript.karLightUp[index] = deltaScore;
			if (deltaScore > 0)
			{
				CamScript.goodTime[index] = Time.time;
			}
			else
			{
				CamScript.badTime[index] = Time.time;
			}
			if (CamScript.teamEnabled)
			{
				if (kar.teamChill)
				{
					CamScript.chillScore = stopAtZero ? Mathf.Max(CamScript.chillScore + deltaScore, 0) : CamScript.chillScore + deltaScore;
					CamScript.chillLightUp = deltaScore;
					if (deltaScore > 0) { CamScript.chillGoodTime = Time.time; } else { CamScript.chillBadTime = Time.time; }
				}
				else
				{
					CamScript.heatScore = stopAtZero ? Mathf.Max(CamScript.heatScore + deltaScore, 0) : CamScript.heatScore + deltaScore;
					CamScript.heatLightUp = deltaScore;
					if (deltaScore > 0) { CamScript.heatGoodTime = Time.time; } else { CamScript.heatBadTime = Time.time; }
				}
			}
			if (unDing) { CamScript.unDing(kar.score); } else { CamScript.ding(kar.score); }
		}
		Destroy(gameObject);
	}
}

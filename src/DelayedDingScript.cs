/*
 * Applies one delayed score change to the kar at index, then destroys its own GameObject. Update
 * counts delay down by deltaTime until it reaches 0 or below. If the round is not over, it then
 * runs each total through Added: the kar's score, its lives when livesToo is set, and its team
 * total when teams are on. It also refreshes the score text and highlight times and calls
 * CamScript.unDing or ding with the new score.
 */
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

	//the value with deltaScore added, never below 0 with stopAtZero
	public virtual int Added(int value)
	{
		return stopAtZero ? Mathf.Max(value + deltaScore, 0) : value + deltaScore;
	}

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
			kar.score = Added(kar.score);
			if (livesToo)
			{
				kar.lives = Added(kar.lives);
			}
			CamScript.karScoreStrings[index] = kar.score.ToString();
			// The highlight gets the signed change itself, for example -2, and a change of 0 is
			// recorded as a bad time.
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
					CamScript.chillScore = Added(CamScript.chillScore);
					CamScript.chillLightUp = deltaScore;
					if (deltaScore > 0) { CamScript.chillGoodTime = Time.time; } else { CamScript.chillBadTime = Time.time; }
				}
				else
				{
					CamScript.heatScore = Added(CamScript.heatScore);
					CamScript.heatLightUp = deltaScore;
					if (deltaScore > 0) { CamScript.heatGoodTime = Time.time; } else { CamScript.heatBadTime = Time.time; }
				}
			}
			if (unDing) { CamScript.unDing(kar.score); } else { CamScript.ding(kar.score); }
		}
		Destroy(gameObject);
	}
}

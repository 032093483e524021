/*
 * Attaches a flag to the kar that touches it and turns the carrier's flagScoreRate into whole
 * points while play runs. The flag is shown, and can be taken, only while the HoldTheFlag mutator
 * is on, play is running or paused, and the round is not over. Each new CamScript.roundNum clears
 * the carrier and the timer and puts the flag back at zeroFlagVec.
 */
using System;
using UnityEngine;

public class CaptureFlagScript : MonoBehaviour
{
	public int followTarget = -1;
	public Transform myChild;
	public float scoreGiveTimer;
	public int roundNum;

	public virtual void Update()
	{
		if (roundNum != CamScript.roundNum)
		{
			roundNum = CamScript.roundNum;
			followTarget = -1;
			scoreGiveTimer = 0;
			transform.position = CamScript.singletonCam.zeroFlagVec;
		}
		myChild.renderer.enabled = CamScript.mutators[(int)Mutators.HoldTheFlag] && (CamScript.mainMenu == MenuState.Playing || CamScript.mainMenu == MenuState.Paused) && !CamScript.roundOver;
		if (followTarget < 0)
		{
			return;
		}
		KarScript carrier = CamScript.kars[followTarget];
		// A deactivated carrier drops the flag where it last was.
		if (!carrier.gameObject.activeSelf)
		{
			followTarget = -1;
			return;
		}
		transform.position = carrier.transform.position;
		if (CamScript.mainMenu == MenuState.Playing && !CamScript.roundOver && CamScript.gameMode != 4 && CamScript.victory != 1)
		{
			// Example: a rate of 2 at deltaTime 0.02 adds 0.04 a frame, which gives one point
			// every 25 frames; any excess over 1 is discarded by the reset to 0.
			scoreGiveTimer += Time.deltaTime * carrier.flagScoreRate;
			if (scoreGiveTimer >= 1)
			{
				scoreGiveTimer = 0;
				carrier.score++;
				CamScript.karScoreStrings[followTarget] = carrier.score.ToString();
				CamScript.goodTime[followTarget] = Time.time;
				CamScript.karLightUp[followTarget] = 1;
				if (CamScript.teamEnabled)
				{
					if (carrier.teamChill) { CamScript.chillScore++; } else { CamScript.heatScore++; }
				}
				CamScript.ding(carrier.score);
			}
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		KarScript kar = (KarScript)other.gameObject.GetComponent(typeof(KarScript));
		// A flag that already has a carrier is not taken over here, and a hidden flag cannot be
		// picked up.
		if (kar != null && followTarget < 0 && myChild.renderer.enabled)
		{
			followTarget = (int)kar.inputId;
		}
	}
}

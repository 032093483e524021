/*
 * Grows a radius during each round and publishes it to CamScript.overGrowthRadius and the
 * material's _GrassRadius. A change in CamScript.roundNum restarts growth at zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class OvergrowthScript : MonoBehaviour {
    public float overGrowth;
    public int roundNum;

    public OvergrowthScript() {
    }
    
    public void Start() {
        roundNum = CamScript.roundNum;
    }

    public void Update() {
        if(roundNum != CamScript.roundNum) {
            roundNum = CamScript.roundNum;
            overGrowth = 0;
        }

        if(CamScript.startupCountdown < 0)
            overGrowth += 0.0125f * Time.deltaTime;

        // After 40 s of growth overGrowth is 0.5, and the 0.85 exponent gives a radius of about
        // 0.55.
        CamScript.overGrowthRadius = Mathf.Pow(overGrowth, 0.85f);
        renderer.material.SetFloat("_GrassRadius", CamScript.overGrowthRadius);
    }
}

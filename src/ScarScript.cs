/*
 * Fades a randomly rotated scar in two phases. It is removed once faded, when the menu leaves
 * Playing and Paused, or when CamScript.roundNum changes.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ScarScript : MonoBehaviour {
    public Color sourceColour;
    public float intensity;
    public float maxAlpha;
    public int roundNum;

    public ScarScript() {
        intensity = 2;
        maxAlpha = 1;
    }

    public void Start() {
        renderer.material.SetColor("_Color", sourceColour);
        transform.Rotate(new Vector3(0,UnityEngine.Random.Range(0.0f,360.0f),0));
        Color temp = renderer.material.color;
        temp.a = maxAlpha;
        renderer.material.color = temp;
        roundNum = CamScript.roundNum;
    }

    public void Update() {
        // Destroy takes effect at the end of the frame, so the fade code below still runs this
        // frame.
        if(intensity <= 0 || (CamScript.mainMenu != MenuState.Playing && CamScript.mainMenu != MenuState.Paused) || roundNum != CamScript.roundNum)
            Destroy(gameObject);

        // From the default intensity 2, the colour dims to black over 1 s at full alpha. Alpha
        // then falls by 0.05 per second, taking 20 s to go from 1 to 0.
        if(intensity > 1) {
            intensity -= Time.deltaTime;
            renderer.material.SetColor("_Color", sourceColour * (intensity - 1));
            // Multiplying the colour also scaled its alpha, so alpha is set back to maxAlpha.
            Color temp = renderer.material.color;
            temp.a = maxAlpha;
            renderer.material.color = temp;
        } else if(intensity > 0) {
            intensity -= Time.deltaTime * 0.05f;
            float temp = intensity * maxAlpha;
            Color tempColor = renderer.material.color;
            tempColor.a = temp;
            renderer.material.color = tempColor;
        }
    }
}

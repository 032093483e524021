/*
 * Grows this object at scaleRate and lowers its shader _Intensity at alphaRate per second. It is
 * destroyed when intensity reaches 0 or CamScript.roundNum changes; for example, intensity 1 at
 * alphaRate 2 lasts 0.5 s.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShockScript : MonoBehaviour {
    public float scaleRate;
    public float alphaRate;
    
    public float intensity;
    public float scale;
    public int roundNum;
    
    public ShockScript() {
    }

    public void Start() {
        roundNum = CamScript.roundNum;
    }

    public void Update() {
        intensity -= Time.deltaTime * alphaRate;
        scale += Time.deltaTime * scaleRate;

        transform.localScale = new Vector3(scale,scale,scale);

        renderer.material.SetFloat("_Intensity",intensity);

        if(intensity <= 0 || roundNum != CamScript.roundNum)
            Destroy(gameObject);
    }
}

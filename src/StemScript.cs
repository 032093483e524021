/*
 * Aims an object at the camera's position projected to height 0 while its intensity falls each
 * physics step. It scrolls its UVs and raises the shader _Clip value until it is destroyed at
 * zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StemScript : MonoBehaviour {
    public float intensity;
    public float bangOffset;
    public float sideOffset;
    private float startIntensity;

    public StemScript() {
    }
    
    public void Start() {
        bangOffset = UnityEngine.Random.Range(0f,1f);
        sideOffset = UnityEngine.Random.Range(0f,1f);
        renderer.material.SetFloat("_Intensity",intensity);
        renderer.material.SetFloat("_UVOffset", bangOffset);
        renderer.material.SetFloat("_UVOffset2", sideOffset);

        startIntensity = intensity;
    }

    public void FixedUpdate() {
        intensity -= intensity <= 4 ? 0.015f : 0.03f;
        // Scrolls one way while intensity is above 3 and the other way below it.
        bangOffset += (intensity - 3) * 0.0005f;

        renderer.material.SetFloat("_Intensity",intensity);
        renderer.material.SetFloat("_UVOffset", bangOffset);
        // _Clip grows as intensity falls: with a starting intensity of 8 it is 0.375 at first and
        // 1.375 at zero.
        renderer.material.SetFloat("_Clip", (startIntensity - intensity + 3) / startIntensity);
        transform.LookAt(new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z));

        if(intensity <= 0) {
            intensity = 0;
            Destroy(gameObject);
        }
    }
}

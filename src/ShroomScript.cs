/*
 * Animates a camera-facing billboard whose intensity falls each physics step. Intensity drives its
 * height and UV scroll until it is destroyed at zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShroomScript : MonoBehaviour {
    public float intensity;
    public float bangOffset;
    public float sideOffset;

    public ShroomScript() {
    }
    
    public void Start() {
        bangOffset = UnityEngine.Random.Range(0f,1f);
        sideOffset = UnityEngine.Random.Range(0f,1f);
        renderer.material.SetFloat("_Intensity",intensity);
        renderer.material.SetFloat("_UVOffset", bangOffset);
        renderer.material.SetFloat("_UVOffset2", sideOffset);

    }

    public void FixedUpdate() {
        // Decay is per step, not per second: 0.03 above 4 and 0.015 at or below it.
        intensity -= intensity <= 4 ? 0.015f : 0.03f;
        bangOffset -= intensity * 0.0007f;

        Vector3 temp = transform.position;
        // Above 4 the object rises and below 4 it sinks: intensity 6 lifts it 0.2 per step, and
        // intensity 2 lowers it 0.1.
        temp.y = transform.position.y + (intensity <= 4 ? (intensity - 4) * 0.05f : (intensity - 4) * 0.1f);
        transform.position = temp;

        renderer.material.SetFloat("_Intensity",intensity);
        renderer.material.SetFloat("_UVOffset", bangOffset);
        transform.LookAt(Camera.main.transform.position);

        if(intensity <= 0) {
            intensity = 0;
            Destroy(gameObject);
        }
    }
}

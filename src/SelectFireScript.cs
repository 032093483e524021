/*
 * Turns this object toward the main camera every frame, gives it random starting UV offsets and
 * scrolls the first offset by 0.2 per second.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SelectFireScript : MonoBehaviour {
    public float bangOffset;
    public float sideOffset;
    public int roundNum;

    public SelectFireScript() {
    }
    
    public void Start() {
        bangOffset = UnityEngine.Random.Range(0f,1f);
        sideOffset = UnityEngine.Random.Range(0f,1f);
        
        renderer.material.SetFloat("_UVOffset", bangOffset);
        renderer.material.SetFloat("_UVOffset2", sideOffset);

        transform.LookAt(Camera.main.transform.position);
        roundNum = CamScript.roundNum;
    }

    public void Update() {
        // The offset keeps growing and is passed to the shader unwrapped.
        bangOffset += Time.deltaTime * 0.2f;
        renderer.material.SetFloat("_UVOffset", bangOffset);

        transform.LookAt(Camera.main.transform.position);
    }
}

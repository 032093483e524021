/*
 * Puts this object's material in render queue 1991 once, at Start.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LineInitialiserScript : MonoBehaviour {
    public LineInitialiserScript() {
    }
    
    public void Start() {
        renderer.material.renderQueue = 1991;
    }
}

/*
 * Drives a scrolling, shrinking sand storm effect. It gives each scoring kar, and the ball, its
 * own copy of a level collider that turns to face it. Start spawns the copies and records each
 * one's kar in targetIndices. FixedUpdate keeps each copy colliding only with its own target, aims
 * the copies and shrinks the UV scale while playing. Update resets scroll and scale when
 * CamScript.roundNum changes.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SandStormScript : MonoBehaviour {
    public float sandOffset;
    public float scaleFactor;
    public Transform levelCollider;
    public Transform[] colliderInsts;
    public int[] targetIndices;
    public bool[] lastInactive;
    public Transform ballCollider;
    public bool lastBallInactive;
    public int roundNum;
    private int i;
    private int j;
    private float scaleCounter;

    public SandStormScript() {
        scaleFactor = 1.0f;
    }
    
    public void Start() {
        transform.Rotate(new Vector3(270,0,0));
        renderer.material.SetFloat("_Offset", sandOffset);
        renderer.material.SetFloat("_UVScale", scaleFactor);

        roundNum = CamScript.roundNum;

        // length counts the spawned copies, so they fill colliderInsts from index 0 with no gaps.
        // colliderInsts, targetIndices and lastInactive must be preallocated to at least the kar
        // count.
        var length = 0;
        for(i = 0; i < CamScript.kars.Length; ++i) {
            lastInactive[i] = true;
            if(CamScript.kars[i].showScore) {
                colliderInsts[length] = (Transform)UnityEngine.Object.Instantiate(levelCollider,Vector3.zero,Quaternion.identity);
                colliderInsts[length].localScale = new Vector3(285,80,285);
                colliderInsts[length].parent = transform;
                targetIndices[length] = i;
                length++;
            }
        }

        ballCollider = (Transform)Instantiate(levelCollider,Vector3.zero,Quaternion.identity);
        ballCollider.localScale = new Vector3(285,80,285);
        ballCollider.parent = transform;
    }

    public void Update() {
        if(roundNum != CamScript.roundNum) {
            roundNum = CamScript.roundNum;
            sandOffset = 0;
            // A new round restarts the scroll and sets scale 1.05, which FixedUpdate then shrinks.
            scaleFactor = 1.05f;
        } else {
            sandOffset += Time.deltaTime * 0.8f;
        }

        renderer.material.SetFloat("_Offset", sandOffset);
        transform.localScale = new Vector3(scaleFactor,scaleFactor,1);
    }

    public void FixedUpdate() {
        for(i = 0; i < CamScript.kars.Length; ++i) {
            if(CamScript.kars[i].gameObject.activeSelf) {
                for(j = 0; j < colliderInsts.Length; ++j) {
                    // Each kar ignores every copy except its own, so a copy only blocks the kar
                    // named by its targetIndices entry.
                    if(targetIndices[j] != i && colliderInsts[j] != null)
                    Physics.IgnoreCollision(CamScript.kars[i].collider,colliderInsts[j].collider);
                }
                Physics.IgnoreCollision(CamScript.kars[i].collider,ballCollider.collider);
            }
        }

        // The ball ignores every kar copy, leaving ballCollider as the only copy it meets.
        if(CamScript.ballInstance.gameObject.activeSelf) {
            for(j = 0; j < colliderInsts.Length; ++j) {
                if(colliderInsts[j] != null)
                    Physics.IgnoreCollision(CamScript.ballInstance.collider,colliderInsts[j].collider);
            }
        }

        // The loop stops at the first empty slot, which works because Start packs the copies at
        // the front. The copies sit at the world origin, so aiming at a height-0 point turns them
        // about the vertical axis only.
        for(i = 0; i < colliderInsts.Length && colliderInsts[i] != null; ++i)
            colliderInsts[i].LookAt(new Vector3(CamScript.kars[targetIndices[i]].transform.position.x, 0,
                CamScript.kars[targetIndices[i]].transform.position.z));
        ballCollider.transform.LookAt(new Vector3(CamScript.ballInstance.transform.position.x, 0,
            CamScript.ballInstance.transform.position.z));

        // Shrinks by 0.04 per second while playing and stops at 0; starting from 1.05 this takes
        // 26.25 s.
        if(CamScript.mainMenu == MenuState.Playing)
            scaleFactor = Mathf.Max(scaleFactor - Time.fixedDeltaTime * 0.04f, 0);
        renderer.material.SetFloat("_UVScale", scaleFactor);
    }
}

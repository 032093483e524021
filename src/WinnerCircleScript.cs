using System;
using UnityEngine;

/// <summary>
/// Winner circle script.
/// </summary>
[System.Serializable]
public class WinnerCircleScript : MonoBehaviour {
 
    /// <summary>
    /// The start time.
    /// </summary>
    public float startTime;

    public int roundNum;
  
  /// <summary>
  /// Initializes a new instance of the <see cref="WinnerCircleScript"/> class.
  /// </summary>
  
  public WinnerCircleScript() {
  }
  
  /// <summary>
  /// Start this instance.
  /// </summary>
  public void Start () {
      transform.LookAt (Camera.main.transform.position);
      // Real time ignores Time.timeScale, so the circle keeps growing while the game is paused.
      startTime = Time.realtimeSinceStartup;
      roundNum = CamScript.roundNum;
  }

        /// <summary>
  /// Update this instance.
  /// </summary>
  public void Update () {
      transform.LookAt (Camera.main.transform.position);
      // Grows 1500 units per second and reaches the 10000 cap after about 6.7 seconds.
      transform.localScale = Vector3.one*Mathf.Clamp((Time.realtimeSinceStartup - startTime)*1500.0f, 0, 10000);
      // Removed when leaving play or pause, or when a new round begins.
      if((CamScript.mainMenu != MenuState.Playing && CamScript.mainMenu != MenuState.Paused) || roundNum != CamScript.roundNum) {
            Destroy(gameObject);
      }
  }
}

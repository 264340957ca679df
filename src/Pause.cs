/*
 * Stops game time for pausing, then restores it from the aim component's multiplier.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Pause : MonoBehaviour {

    public ShootBall aimline;

    public void PauseGame() {
        Time.timeScale = 0;
    }

    public void UnPause() {
        Time.timeScale = aimline.timeMultiplier;
    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoToScene : MonoBehaviour {
    
    private string scene;
    public GameObject fader;
    
    //Take name of scene from button, then start exitScene method
    public void EnterScene(string sceneName) {
        scene = sceneName;
        fader.SetActive(true);
        StartCoroutine(ExitScene());
    }

    //After 1 second go to that scene
    IEnumerator ExitScene() {
        // Realtime wait, so the one-second fade still finishes when Time.timeScale is 0 from
        // pausing.
        yield return new WaitForSecondsRealtime(1);
        Application.LoadLevel(scene);
    }
}

/*
 * Starts the ads SDK, resets time and frame rate when the scene starts, and opens web pages for
 * buttons.
 */
using UnityEngine;


public class LoadLink : MonoBehaviour {

	void Start() {
		GoogleMobileAds.Api.MobileAds.Initialize ("ca-app-pub-0000000000000000~0000000000");
		// Time scale carries across scene loads, so this clears a pause left from another scene.
		Time.timeScale = 1;
		Application.targetFrameRate = 60;
    }
    
	public void Load(string link) {
		Application.OpenURL(link);
	}

	public void RateApp(){
		Application.OpenURL("http://play.google.com/store/apps/details?id=" + WWW.EscapeURL("com.MellaRen.BallBreakout"));
	}
}

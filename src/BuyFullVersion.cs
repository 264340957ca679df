/*
 * Opens the app's store listing page through Application.OpenURL.
 */
using UnityEngine;

public class BuyFullVersion : MonoBehaviour {
	public void BuyFull() {

		Application.OpenURL(@"http://play.google.com/store/apps/details?id=" + WWW.EscapeURL("com.MellaRen.BallBreakout"));
	}
}

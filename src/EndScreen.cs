/*
 * When shown, displays the level reached, read from the camera's Generator. Share opens a tweet
 * composer with that level in URL-escaped text.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScreen : MonoBehaviour {
    public Text level;
    private int maxLevel;

    void OnEnable()
    {
        maxLevel = Camera.main.GetComponent<Generator>().levelNumber;
        level.text = "You got to level "+maxLevel + "!";
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void Share() {
		

		Application.OpenURL(@"http://twitter.com/intent/tweet?text=" + WWW.EscapeURL("Hey! I just got to level ") + WWW.EscapeURL(maxLevel.ToString()) + WWW.EscapeURL(" on #BallBreakout by @MiroFen"));
	}
}

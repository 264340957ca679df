// The scenes as the editor lays them out (shared/JOBS.md), for the example and the tests.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each construction clears the engine first, so building a scene always starts from an empty one.
/// </summary>
public class MenuScene {
	public LoadLink loadLink;
	public BuyFullVersion buyFullVersion;
	public GoToScene goToScene;

	public MenuScene () {
		Engine.Clear ();
		var menu = new GameObject ("Menu");
		loadLink = menu.AddComponent<LoadLink> ();
		buyFullVersion = menu.AddComponent<BuyFullVersion> ();
		goToScene = GameScene.Changer ();
	}
}

public class GameScene {
	public GameObject mainCamera, aim, deathZone, endPanel, level, box, plusOne, ball;
	public Generator generator;
	public AimLine aimLine;
	public ShootBall shootBall;
	public Pause pause;
	public EndScreen endScreen;
	public GoToScene goToScene;

	public GameScene () {
		Engine.Clear ();
		mainCamera = Make ("Main Camera", "MainCamera");
		// With the camera at (1, 4) and the 500 by 1000 pixel orthographic view, Host.Pointer's
		// mapping lands the pointer exactly on the world point it is given.
		mainCamera.transform.position = new Vector3 (1, 4, -10);
		mainCamera.AddComponent<Camera> ();
		mainCamera.AddComponent<AudioSource> ();
		generator = mainCamera.AddComponent<Generator> ();
		generator.levelText = Make ("Level Text").AddComponent<Text> ();

		level = Make ("Level");
		// A prefab root is never active in the hierarchy, so it and its children get no Start or
		// Update and are not found; Instantiate does not copy the flag, so copies are live.
		level.prefab = true;
		level.transform.position = new Vector3 (0, 8, 0);
		level.AddComponent<CheckLevel> ();
		level.AddComponent<Animator> ();
		generator.level = level;

		// The slot object carries Destroyed, with the box as its child, and Generator is handed
		// the slot.
		box = Make ("Box Slot");
		box.prefab = true;
		box.AddComponent<Destroyed> ();
		box.AddComponent<AudioSource> ();
		var boxInside = Make ("Box", "Box", box);
		var boxDestroy = boxInside.AddComponent<BoxDestroy> ();
		boxInside.AddComponent<BoxCollider2D> ();
		boxInside.AddComponent<AudioSource> ();
		boxInside.AddComponent<Animator> ();
		boxDestroy.countdown = Make ("Countdown", "Untagged", boxInside).AddComponent<Text> ();
		generator.box = box;

		plusOne = Make ("Plus Slot", "Is Ok");
		plusOne.prefab = true;
		plusOne.AddComponent<Destroyed> ();
		var plus = Make ("Plus", "Plus", plusOne);
		// A trigger collider makes every contact with the pickup arrive as OnTriggerEnter2D on
		// both sides.
		plus.AddComponent<CircleCollider2D> ().isTrigger = true;
		plus.AddComponent<AudioSource> ();
		plus.AddComponent<Animator> ();
		plus.AddComponent<DestroyPlus> ();
		generator.plusOne = plusOne;

		ball = Make ("Ball", "Ball");
		ball.prefab = true;
		ball.AddComponent<BallDestroy> ();
		ball.AddComponent<Rigidbody2D> ();
		ball.AddComponent<CircleCollider2D> ();

		// ShootBall comes first, so on release it reads the aim of the last frame held.
		aim = Make ("Aim Line");
		shootBall = aim.AddComponent<ShootBall> ();
		shootBall.ball = ball;
		aimLine = aim.AddComponent<AimLine> ();
		aimLine.smoothTime = 1;
		aimLine.ball1 = Make ("Guide 1", "Untagged", aim);
		aimLine.ball2 = Make ("Guide 2", "Untagged", aim);
		aimLine.ball3 = Make ("Guide 3", "Untagged", aim);
		aimLine.ball4 = Make ("Guide 4", "Untagged", aim);
		aimLine.ball5 = Make ("Guide 5", "Untagged", aim);

		deathZone = Make ("Death Zone", "DeathZone");
		deathZone.transform.position = new Vector3 (1, -1, 0);
		// Contacts with the death zone come as triggers too, since one trigger side is enough for
		// Engine.Contact.
		deathZone.AddComponent<BoxCollider2D> ().isTrigger = true;

		pause = Make ("Pause").AddComponent<Pause> ();
		// The tests expect UnPause to return time scale to this ShootBall's timeMultiplier.
		pause.aimline = shootBall;
		endPanel = Make ("End Screen");
		endScreen = endPanel.AddComponent<EndScreen> ();
		endScreen.level = Make ("End Level", "Untagged", endPanel).AddComponent<Text> ();
		// Hidden before the first Step, so showing it later is a false-to-true SetActive, which
		// sends OnEnable to EndScreen.
		endPanel.SetActive (false);
		goToScene = Changer ();
	}

	internal static GoToScene Changer () {
		var changer = Make ("Scene Changer").AddComponent<GoToScene> ();
		changer.fader = Make ("Fader");
		// Kept hidden until a scene change is asked for; the tests check that EnterScene shows it.
		changer.fader.SetActive (false);
		return changer;
	}

	static GameObject Make (string name, string tag = "Untagged", GameObject parent = null) {
		var o = new GameObject (name) { tag = tag };
		// Every parent here is still at the origin when a child is attached, and setting a parent
		// keeps world position, so each child starts at local position zero.
		o.transform.parent = parent?.transform;
		return o;
	}
}

public static class Host {
	// The player's finger, in world units on the game camera's 500 x 1000 pixel screen.
	public static void Pointer (float x, float y, bool held) {
		Input.mousePosition = new Vector3 (100 * x + 150, 100 * y + 100, 0);
		Input.held = held;
		Engine.Step ();
	}

	public static void Frames (float seconds) {
		for (float t = 0; t < seconds; t += 1 / 60f)
			Engine.Step ();
	}
}

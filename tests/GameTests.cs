/*
 * Xunit tests that build the game scene, drive it with Host's pointer and frame steps and
 * Engine.Contact, and check what the game's scripts did. Game builds a fresh scene and runs one
 * frame, after which every Start has run and the first row exists. Row, Fire and Break use the
 * game field it sets, so they must come after it. The engine keeps its state in statics, so tests
 * run one at a time; each new scene clears objects, but time scale, opened pages and the loaded
 * level carry over.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static Host;

// The stand-in keeps the engine's state in statics.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// Both the rate and the buy button are expected to open this page.
	/// </summary>
	const string Store = "http://play.google.com/store/apps/details?id=com.MellaRen.BallBreakout";
	GameScene game;

	GameScene Game () {
		game = new GameScene ();
		Engine.Step ();
		return game;
	}

	// A row as Generator makes one, with the given prefabs in slots 1, 2, ...
	GameObject Row (params GameObject[] prefabs) {
		// Copies of the level prefab are live, since Instantiate leaves the prefab flag behind,
		// and the row starts at the prefab's y of 8.
		var row = Object.Instantiate (game.level);
		for (int i = 0; i < prefabs.Length; i++) {
			var slot = Object.Instantiate (prefabs [i]);
			// The parent is set before localPosition because setting a parent keeps world
			// position; the other order would leave the slot at its offset from the row, (i - 1,
			// -8). Slot 1 lands at x -1.
			slot.transform.parent = row.transform;
			slot.transform.localPosition = new Vector3 (i - 1, 0, 0);
		}
		// One frame, so the new row and slot scripts get their Start.
		Engine.Step ();
		return row;
	}

	GameObject Fire () {
		// Press at the touch point, drag down and left, release; the release frame fires the first
		// ball, so Fire returns it, or null when nothing fired.
		Pointer (0, 4, true);
		Pointer (-0.5f, 2.5f, true);
		Pointer (-0.5f, 2.5f, false);
		return Object.FindObjectsOfType<BallDestroy> ().Select (b => b.gameObject).FirstOrDefault ();
	}

	/// <summary>
	/// Single throws unless exactly one such component sits in the object and its children.
	/// </summary>
	static T In<T> (GameObject o) => o.transform.GetComponentsInChildren<T> ().Single ();

	static void Break (GameObject ball, BoxDestroy box) {
		// The count is read once from the box's number, so a box at n gets exactly n contacts,
		// which the tests expect to break it.
		for (int hits = box.number; hits > 0; hits--)
			Engine.Contact (ball, box.gameObject);
	}

	[Fact]
	public void MenuStartInitialisesAdsTimeAndFrameRate () {
		new MenuScene ();
		// Time scale is set to 0 before the first Step, so reading 1 afterwards shows that Start
		// set it.
		Time.timeScale = 0;
		Engine.Step ();
		Assert.Equal ("ca-app-pub-0000000000000000~0000000000", GoogleMobileAds.Api.MobileAds.appId);
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (60, Application.targetFrameRate);
	}

	[Fact]
	public void MenuLinksOpenTheirPages () {
		var menu = new MenuScene ();
		menu.loadLink.RateApp ();
		menu.loadLink.Load ("https://example.com/");
		menu.buyFullVersion.BuyFull ();
		// openedURLs is static and never cleared, so only its last three entries belong to this
		// test.
		Assert.Equal (new[] { Store, "https://example.com/", Store }, Application.openedURLs.TakeLast (3));
	}

	[Fact]
	public void SceneChangesOneRealSecondLaterEvenWhilePaused () {
		Game ().pause.PauseGame ();
		Application.loadedLevel = null;
		game.goToScene.EnterScene ("Menu");
		Assert.True (game.goToScene.fader.activeSelf);
		// Pause sets time scale to 0, so Time.time stands still, yet the change comes between 0.95
		// and 1.1 real seconds; it has to be timed by realtimeSinceStartup, which Step always
		// advances.
		Frames (0.95f);
		Assert.Null (Application.loadedLevel);
		Frames (0.15f);
		Assert.Equal ("Menu", Application.loadedLevel);
	}

	[Fact]
	public void NewRowHasBoxesAtTheLevelNumberOrTwiceIt () {
		Game ();
		for (int level = 1; level <= 2; level++) {
			var row = Object.FindObjectsOfType<CheckLevel> ().Last ();
			var slots = row.GetComponentsInChildren<Destroyed> ();
			// No two slots may share a position, and each must hold exactly one collider, a box's
			// or a pickup's.
			Assert.Equal (slots.Length, slots.Select (s => s.transform.localPosition.x).Distinct ().Count ());
			Assert.All (slots, s => Assert.Single (s.GetComponentsInChildren<Collider2D> ()));
			var boxes = row.GetComponentsInChildren<BoxDestroy> ();
			Assert.NotEmpty (boxes);
			Assert.All (boxes, b => Assert.Contains (b.number, new[] { level, 2 * level }));
			Assert.All (boxes, b => Assert.Equal (b.number.ToString (), b.countdown.text));
			// One camera sound and one label update are expected for each row made.
			Assert.Equal (level, game.mainCamera.GetComponent<AudioSource> ().plays);
			Assert.Equal ("Level: " + level, game.generator.levelText.text);
			game.generator.Generate ();
			Engine.Step ();
		}
		// Thirty boxes in one row are expected to show both allowed numbers, which relies on the
		// random draws not all agreeing.
		var many = Row (Enumerable.Repeat (game.box, 30).ToArray ()).transform.GetComponentsInChildren<BoxDestroy> ();
		Assert.Equal (2, many.Select (b => b.number).Distinct ().Count ());
	}

	[Fact]
	public void AimPlacesTheGuidesAndTurnsTheLauncher () {
		Game ();
		Pointer (0, 4, true);
		Pointer (-0.5f, 2.5f, true);
		// The drag from (0, 4) to (-0.5, 2.5) is 1.58 long and doubles to 3.16; clamping at 2.5
		// first caps the distance at 5.
		float distance = 2 * Mathf.Clamp (Vector3.Distance (new Vector3 (0, 4, 0), new Vector3 (-0.5f, 2.5f, 0)), 0, 2.5f);
		Assert.Equal (distance, game.aimLine.distance, 3);
		var guides = new[] { game.aimLine.ball1, game.aimLine.ball2, game.aimLine.ball3, game.aimLine.ball4, game.aimLine.ball5 };
		for (int i = 0; i < 5; i++) {
			Assert.True (guides [i].activeSelf);
			// Guide i sits at i fifths of the distance: 0.63, 1.26, 1.9, 2.53, 3.16.
			Assert.Equal (distance * (i + 1) / 5, guides [i].transform.localPosition.y, 3);
		}
		Assert.Equal (21.8f, game.aim.transform.eulerAngles.z, 1);
		// This drag is 3.54 long, over the 2.5 clamp, so the distance is the cap of 5.
		Pointer (-0.5f, 0.5f, true);
		Assert.Equal (5, game.aimLine.distance);
		game.aimLine.smoothTime = 0.5f;
		// The drag mirrors the first one across x, so after 30 frames of smoothing the launcher
		// should reach 360 - 21.8 = 338.2, with z kept in 0..360.
		for (int frame = 0; frame < 30; frame++)
			Pointer (0.5f, 2.5f, true);
		Assert.Equal (338.2f, game.aim.transform.eulerAngles.z, 1);
	}

	[Fact]
	public void ShootFiresTheTurnsBallsOnceAlongTheLauncher () {
		Game ().shootBall.balls = 2;
		game.shootBall.timeMultiplier = 2;
		var ball = Fire ();
		Vector3 expected = game.aim.transform.up * game.shootBall.speed;
		Assert.Equal (0, Vector3.Distance (expected, ball.GetComponent<Rigidbody2D> ().velocity), 3);
		Assert.Equal (2, Time.timeScale);
		Assert.Single (Object.FindObjectsOfType<BallDestroy> ());
		Frames (0.15f);
		Assert.Equal (2, Object.FindObjectsOfType<BallDestroy> ().Length);
		// ShootBall clears canShoot when it fires, so a second release in the same turn adds no
		// ball.
		Fire ();
		Frames (0.5f);
		Assert.Equal (2, Object.FindObjectsOfType<BallDestroy> ().Length);
	}

	[Fact]
	public void AimWithoutAValidDragFiresNothing () {
		Game ();
		Pointer (0, 4, true);
		Pointer (0, 5, true);
		Assert.False (game.aimLine.ball1.activeSelf);
		Pointer (0, 5, false);
		Pointer (0, 4, true);
		Pointer (0, -1, true);
		Assert.False (game.aimLine.ball1.activeSelf);
		Pointer (0, -1, false);
		Assert.Equal (0, game.aimLine.distance);
		// Press and release without moving leave the distance at 0, and ShootBall fires only when
		// the distance is above zero.
		Pointer (0, 4, true);
		Pointer (0, 4, false);
		Assert.Empty (Object.FindObjectsOfType<BallDestroy> ());
	}

	[Fact]
	public void BoxHitsCountDownThenTheBoxBreaksOnce () {
		Game ();
		var box = Object.FindObjectsOfType<BoxDestroy> ().First ();
		int number = box.number;
		var ball = Fire ();
		Engine.Contact (ball, box.gameObject);
		Assert.Equal (number - 1, box.number);
		Break (ball, box);
		var slot = box.transform.parent;
		// The first hit and all but the last of Break's hits play the box's own sound, number - 1
		// in all; the breaking hit plays the slot's instead, and the contact after it must change
		// nothing.
		Assert.Equal (number - 1, box.GetComponent<AudioSource> ().plays);
		Engine.Contact (ball, box.gameObject);
		Assert.Equal (0, box.number);
		Assert.Equal (1, slot.GetComponent<AudioSource> ().plays);
		Assert.True (slot.GetComponent<Destroyed> ().destroyed);
		Assert.True (box.GetComponent<Animator> ().GetBool ("Destroy"));
		// The broken box must stay past 0.45 s and be gone by 0.6 s.
		Frames (0.45f);
		Assert.Contains (box, Object.FindObjectsOfType<BoxDestroy> ());
		Frames (0.15f);
		Assert.DoesNotContain (box, Object.FindObjectsOfType<BoxDestroy> ());
	}

	[Fact]
	public void PickupAddsABallAndLeavesARowWithABox () {
		Game ();
		var row = Row (game.box, game.plusOne);
		var plus = In<DestroyPlus> (row);
		Engine.Contact (Fire (), plus.gameObject);
		Assert.Equal (1, plus.GetComponent<AudioSource> ().plays);
		Assert.True (plus.transform.parent.GetComponent<Destroyed> ().destroyed);
		Assert.False (plus.GetComponent<CircleCollider2D> ().enabled);
		Assert.True (plus.GetComponent<Animator> ().GetBool ("Destroy"));
		Assert.Equal (1, game.shootBall.ballsToAdd);
		Frames (1);
		// A row that still has a box must survive a full second after its pickup is taken.
		Assert.Contains (row.GetComponent<CheckLevel> (), Object.FindObjectsOfType<CheckLevel> ());
	}

	[Fact]
	public void LastBallBackBringsTheNextTurnOnce () {
		Game ().shootBall.balls = 2;
		game.shootBall.ballsToAdd = 1;
		var first = Fire ();
		Frames (0.15f);
		Engine.Contact (first, game.deathZone);
		// The same ball reaching the zone twice must count once: the level holds at 1 until the
		// other ball is back.
		Engine.Contact (first, game.deathZone);
		Assert.Equal (1, game.generator.levelNumber);
		Engine.Contact (Object.FindObjectsOfType<BallDestroy> ().Last ().gameObject, game.deathZone);
		// One more frame for the balls' removal; 2 balls plus 1 collected gives 3 for the next
		// turn.
		Engine.Step ();
		Assert.Empty (Object.FindObjectsOfType<BallDestroy> ());
		Assert.Equal (2, game.generator.levelNumber);
		Assert.Equal (3, game.shootBall.balls);
		Assert.Equal (0, game.shootBall.ballsToAdd);
		Assert.True (game.shootBall.canShoot);
	}

	[Fact]
	public void ClearedRowSendsLeftoverPickupsAway () {
		Game ();
		var row = Row (game.box, game.plusOne);
		var plusSlot = In<DestroyPlus> (row).transform.parent.gameObject;
		Break (Fire (), In<BoxDestroy> (row));
		// Breaking the row's only box must move the leftover pickup slot under the camera, turn
		// its collider off and set Deactivate; the row must be gone by 0.55 s and the pickup
		// within 10 s more.
		Assert.Same (game.mainCamera.transform, plusSlot.transform.parent);
		Assert.False (In<CircleCollider2D> (plusSlot).enabled);
		Assert.True (In<Animator> (plusSlot).GetBool ("Deactivate"));
		Frames (0.55f);
		Assert.DoesNotContain (row.GetComponent<CheckLevel> (), Object.FindObjectsOfType<CheckLevel> ());
		Frames (10);
		Assert.Empty (game.mainCamera.transform.GetComponentsInChildren<DestroyPlus> ());
	}

	[Fact]
	public void PickupOnABoxRemovesItself () {
		Game ();
		var row = Row (game.box, game.plusOne);
		var plus = In<DestroyPlus> (row);
		// The pickup's trigger collider makes this contact an OnTriggerEnter2D on both sides.
		Engine.Contact (plus.gameObject, In<BoxDestroy> (row).gameObject);
		Engine.Step ();
		Assert.DoesNotContain (plus, Object.FindObjectsOfType<DestroyPlus> ());
		// The row must still clear once its box breaks, with its pickup already gone.
		Break (Fire (), In<BoxDestroy> (row));
		Frames (0.55f);
		Assert.DoesNotContain (row.GetComponent<CheckLevel> (), Object.FindObjectsOfType<CheckLevel> ());
	}

	[Fact]
	public void PauseStopsTimeAndResumesAtTheMultiplier () {
		Game ().shootBall.timeMultiplier = 2;
		game.pause.PauseGame ();
		Assert.Equal (0, Time.timeScale);
		game.pause.UnPause ();
		Assert.Equal (2, Time.timeScale);
	}

	[Fact]
	public void EndScreenShowsAndSharesTheLevel () {
		Game ().generator.Generate ();
		game.endPanel.SetActive (true);
		Assert.Equal ("You got to level 2!", game.endScreen.level.text);
		game.endScreen.Share ();
		Assert.Equal ("http://twitter.com/intent/tweet?text=Hey!+I+just+got+to+level+2+on+%23BallBreakout+by+%40MiroFen", Application.openedURLs.Last ());
	}
}

// The host's part: builds the scenes, steps frames, moves the pointer and delivers contacts as
// the engine, the player's finger and the physics engine would, and reports what the game's own
// code did. The engine's log (print) goes to standard error.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using static Host;

var menu = new MenuScene ();
// One frame runs Start on every new script before anything below reads what the menu set up.
Engine.Step ();
Console.WriteLine ($"Menu: ads {GoogleMobileAds.Api.MobileAds.appId}, time scale {Time.timeScale}, {Application.targetFrameRate} fps");
menu.loadLink.RateApp ();
menu.loadLink.Load ("https://example.com/more-games");
menu.buyFullVersion.BuyFull ();
// Application.openedURLs is static and survives Engine.Clear, so it holds every page asked for
// since the program began, here the three requests above.
foreach (var url in Application.openedURLs)
	Console.WriteLine ("Opened " + url);
menu.goToScene.EnterScene ("Game");
Console.WriteLine ($"Fader shown: {menu.goToScene.fader.activeSelf}");
// Frames steps 1/60 s at a time while its counter is under the time given, so 1.05 gives about 63
// frames, just over the one real second the tests allow a scene change.
Frames (1.05f);
Console.WriteLine ("Loaded scene " + Application.loadedLevel);

// Building the game scene clears the menu's objects, coroutines and pending Destroys, while time
// and time scale carry over.
var game = new GameScene ();
Engine.Step ();
for (int turn = 1; turn <= 6; turn++) {
	Console.WriteLine ($"Turn {turn}: {game.generator.levelText.text}, {game.shootBall.balls} ball(s)");
	// Slots sit at local x -1, 0, 1, ..., so adding 2 below numbers them from 1, and a slot with
	// no BoxDestroy is printed as a pickup.
	foreach (var row in Object.FindObjectsOfType<CheckLevel> ())
		Console.WriteLine ("  row: " + string.Join (", ", row.GetComponentsInChildren<Destroyed> ().Select (slot =>
			$"slot {slot.transform.localPosition.x + 2} " + (slot.GetComponentsInChildren<BoxDestroy> ().Select (b => "box " + b.number).FirstOrDefault () ?? "pickup"))));
	// Host.Pointer takes world units, so this presses at (0, 4), the point the drag is measured
	// from.
	Pointer (0, 4, true);
	if (turn == 1) {
		Pointer (0, 5, true);
		Console.WriteLine ($"  dragged above the touch point: guides shown {game.aimLine.ball1.activeSelf}");
	}
	Pointer (-0.5f, 2.5f, true);
	Console.WriteLine ($"  aim: distance {game.aimLine.distance:0.##}, guides at y " + string.Join (" ", new[] { game.aimLine.ball1, game.aimLine.ball2, game.aimLine.ball3, game.aimLine.ball4, game.aimLine.ball5 }.Select (g => g.transform.localPosition.y.ToString ("0.##"))) + $", launcher at {game.aim.transform.eulerAngles.z:0.#} degrees");
	// Releasing makes GetMouseButtonUp true for this one frame, and ShootBall fires only if the
	// drag left a distance above zero.
	Pointer (-0.5f, 2.5f, false);
	// Shoot waits 0.1 s of game time between balls, so at time scale 1, 0.1 s per ball lets every
	// ball of the turn come out.
	Frames (0.1f * game.shootBall.balls);
	var balls = Object.FindObjectsOfType<BallDestroy> ().Select (b => b.gameObject).ToArray ();
	Console.WriteLine ($"  fired {balls.Length} ball(s) at {balls [0].GetComponent<Rigidbody2D> ().velocity}, time scale {Time.timeScale}");
	var box = Object.FindObjectsOfType<BoxDestroy> ().First ();
	// Engine.Contact does nothing once either collider is off, so the box takes hits until it
	// turns its own collider off.
	while (box.GetComponent<BoxCollider2D> ().enabled) {
		Engine.Contact (balls [0], box.gameObject);
		Console.WriteLine ($"  box hit: {box.number}");
	}
	var plus = LivePickup ();
	if (plus != null) {
		Engine.Contact (balls [0], plus.gameObject);
		Console.WriteLine ($"  pickup collected: {game.shootBall.ballsToAdd} more ball(s) next turn");
	}
	// The tests expect the last ball back to add the collected balls and make the next row.
	foreach (var ball in balls)
		Engine.Contact (ball, game.deathZone);
	Frames (0.6f);
	Console.WriteLine ($"  balls back; pickups left under the camera: {game.mainCamera.transform.GetComponentsInChildren<DestroyPlus> ().Length}");
}
Frames (10);
Console.WriteLine ($"10 s later, pickups under the camera: {game.mainCamera.transform.GetComponentsInChildren<DestroyPlus> ().Length}");

var landing = LivePickup ();
if (landing != null) {
	Engine.Contact (landing.gameObject, Object.FindObjectsOfType<BoxDestroy> ().First ().gameObject);
	Engine.Step ();
	Console.WriteLine ($"A pickup touched a box: pickup gone {!Object.FindObjectsOfType<DestroyPlus> ().Contains (landing)}");
}
game.pause.PauseGame ();
Console.WriteLine ($"Paused: time scale {Time.timeScale}");
game.pause.UnPause ();
Console.WriteLine ($"Resumed: time scale {Time.timeScale}");
// SetActive from false to true sends OnEnable to the panel's scripts, and the end screen's text is
// read after that.
game.endPanel.SetActive (true);
Console.WriteLine ("End screen: " + game.endScreen.level.text);
game.endScreen.Share ();
Console.WriteLine ("Opened " + Application.openedURLs.Last ());
game.goToScene.EnterScene ("Menu");
Frames (1.05f);
Console.WriteLine ("Loaded scene " + Application.loadedLevel);

// A pickup still in a row: collected and leftover ones have their collider off.
DestroyPlus LivePickup () => Object.FindObjectsOfType<DestroyPlus> ().FirstOrDefault (p => p.GetComponent<CircleCollider2D> ().enabled);

/*
 * Draws a five-dot aiming guide from a mouse or touch drag and turns the object toward the
 * pointer. Pressing records the world-space start point, and holding updates the current point.
 * The drag length sets how far the dots spread along the object's local up axis. The dots show
 * only while the pointer is above the object and the drag has not gone upward, and releasing
 * collapses them.
 */
using UnityEngine;

public class AimLine : MonoBehaviour {
	//Touch origin
	private Vector3 mouseOrigin;	
	private Vector3 newPoint;
	//Camera
	private Camera mainCamera;
	public float distance;
	private Vector3 center;
	private float legDistance;

	public float smoothTime;
	//Direction of mouse
	public Transform direction;
	/// <summary>
	/// Reset to true at the start of every Update, so a value set from outside lasts only until
	/// that frame's checks.
	/// </summary>
	public bool canShoot = true;
	private bool isShooting;

	public GameObject ball5;
	public GameObject ball4;
	public GameObject ball3;
	public GameObject ball2;
	public GameObject ball1;


	void Start () {
		mainCamera = Camera.main;
		center = transform.position;
	}
	void Update () {
		canShoot = true;
		if (Input.GetMouseButtonDown (0)) {
			mouseOrigin = mainCamera.ScreenToWorldPoint(Input.mousePosition);
		}

		if (Input.GetMouseButton (0)) {
			newPoint = mainCamera.ScreenToWorldPoint (Input.mousePosition);
			Vector3 mydirection = mainCamera.ScreenToWorldPoint (new Vector3 (center.x, Input.mousePosition.y, center.z));
			legDistance = Vector3.Distance (mouseOrigin, mydirection);
			// Dragging upward past the start point hides the guide for this frame.
			if (newPoint.y > mouseOrigin.y) {
				canShoot = false;
			}

		} else {
			distance = 0;
		}
		// Twice the drag length, clamped to 0..5, so a 1.5-unit drag gives 3.
		distance = Vector3.Distance (mouseOrigin, newPoint) * 2;
		float angle = Vector3.Angle (mouseOrigin, newPoint);
		distance = Mathf.Clamp (distance, 0, 5);


		print ("angle: " + angle);
		// The dots sit at 1, 0.8, 0.6, 0.4 and 0.2 of distance above center, so distance 3 puts
		// them 3, 2.4, 1.8, 1.2 and 0.6 up.
		ball5.transform.localPosition = new Vector3 (center.x, center.y + distance/2 * 2, center.z);
		ball4.transform.localPosition = new Vector3 (center.x, center.y + (distance/2.5f) * 2, center.z);
		ball3.transform.localPosition = new Vector3 (center.x, center.y + (distance * 3/10) * 2, center.z);
		ball2.transform.localPosition = new Vector3 (center.x, center.y + (distance/5) * 2, center.z);
		ball1.transform.localPosition = new Vector3 (center.x, center.y + (distance/10) * 2, center.z);


		Vector2 objectPos = Camera.main.WorldToViewportPoint(transform.position);
		Vector2 mousePosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
		// Both points are in viewport space, and Atan2 of object minus mouse gives degrees in
		// (-180, 180]. Only values strictly between -180 and 0, where the pointer is above the
		// object, keep canShoot. A pointer straight above gives -90.
		float pointerAngle = AngleBetweenTwoPoints (objectPos, mousePosition);

		if (pointerAngle <= -180) {
			canShoot = false;
		} else if (pointerAngle >= 0) {
			canShoot = false;
		}

		// Target z rotation is pointerAngle + 90, so a pointer straight above yields 0. smoothTime
		// is a per-frame blend factor.
		transform.rotation= Quaternion.Euler(new Vector3 (0, 0, Mathf.LerpAngle (transform.eulerAngles.z, pointerAngle + 90, smoothTime)));

		if (canShoot) {
			ball1.SetActive (true);
			ball2.SetActive (true);
			ball3.SetActive (true);
			ball4.SetActive (true);
			ball5.SetActive (true);

		} else {

			ball1.SetActive (false);
			ball2.SetActive (false);
			ball3.SetActive (false);
			ball4.SetActive (false);
			ball5.SetActive (false);
		}

		if (!Input.GetMouseButton (0)) {
			ball1.transform.localPosition = Vector3.zero;
			ball2.transform.localPosition = Vector3.zero;
			ball3.transform.localPosition = Vector3.zero;
			ball4.transform.localPosition = Vector3.zero;
			ball5.transform.localPosition = Vector3.zero;

			// Dropping a blocked drag makes the next frame's distance zero instead of reusing the
			// old end point.
			if (!canShoot) {
				newPoint = mouseOrigin;
				distance = 0;
			}


		}

	}

	float AngleBetweenTwoPoints(Vector3 a, Vector3 b) {
		return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg;
	}

	public void DisableAllBalls() {
		ball1.SetActive (false);
		ball2.SetActive (false);
		ball3.SetActive (false);
		ball4.SetActive (false);
		ball5.SetActive (false);
	}

	public void EnableAllBalls() {
		canShoot = true;
		newPoint = mouseOrigin;
        GetComponent<ShootBall>().canShoot = true;
        distance = 0;
		print ("Enabled Balls");
		ball1.transform.localPosition = Vector3.zero;
		ball2.transform.localPosition = Vector3.zero;
		ball3.transform.localPosition = Vector3.zero;
		ball4.transform.localPosition = Vector3.zero;
		ball5.transform.localPosition = Vector3.zero;
		ball1.SetActive (true);
		ball2.SetActive (true);
		ball3.SetActive (true);
		ball4.SetActive (true);
		ball5.SetActive (true);
	}

}

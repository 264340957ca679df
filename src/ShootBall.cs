using UnityEngine;
using System.Collections;

public class ShootBall : MonoBehaviour {
	public GameObject ball;
	public float speed = 10;
	//Time scale while the balls fly
	public float timeMultiplier = 1;
	//Balls fired each turn
	public int balls = 1;
	public int ballsToAdd;
	public bool canShoot = true;
	private int ballsBack;
	private AimLine aimLine;

	void Start () {
		aimLine = GetComponent<AimLine> ();
	}
	void Update () {
		if (Input.GetMouseButtonUp (0) && canShoot && aimLine.canShoot && aimLine.distance > 0) {
			canShoot = false;
			aimLine.DisableAllBalls ();
			Time.timeScale = timeMultiplier;
			StartCoroutine (Shoot ());
		}
	}

	IEnumerator Shoot () {
		Vector3 direction = transform.up;
		int count = balls;
		for (int i = 0; i < count; i++) {
			GameObject b = Instantiate (ball, transform.position, Quaternion.identity);
			b.GetComponent<Rigidbody2D> ().velocity = direction * speed;
			yield return new WaitForSeconds (0.1f);
		}
	}

	/// <summary>
	/// Counts a ball back; the last one adds the collected balls, makes the next row and frees the aim.
	/// </summary>
	public void RemoveBall () {
		ballsBack++;
		if (ballsBack == balls) {
			ballsBack = 0;
			balls += ballsToAdd;
			ballsToAdd = 0;
			Camera.main.GetComponent<Generator> ().Generate ();
			aimLine.EnableAllBalls ();
		}
	}
}

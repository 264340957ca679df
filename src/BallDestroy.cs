/*
 * Handles a ball's trigger contacts. Entering a death zone reports the loss once and removes the
 * ball. Touching a pickup marks its slot cleared, asks the row to recheck and queues one extra
 * ball.
 */
using UnityEngine;

public class BallDestroy : MonoBehaviour {
	bool done;
	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.gameObject.tag == "DeathZone" && done == false) {
			done = true;
			GameObject.Find ("Aim Line").GetComponent<ShootBall> ().RemoveBall ();
			Destroy (gameObject);

		}

        if (coll.gameObject.tag == "Plus")
        {
            coll.GetComponent<AudioSource>().Play();
            coll.transform.parent.GetComponent<Destroyed>().destroyed = true;
            coll.transform.parent.parent.GetComponent<CheckLevel>().Check();
            // Turning off the collider stops a second ball from collecting the same pickup.
            coll.GetComponent<CircleCollider2D>().enabled = false;
            GameObject.Find("Aim Line").GetComponent<ShootBall>().ballsToAdd++;
            coll.GetComponent<Animator>().SetBool("Destroy", true);
        }
	}
}

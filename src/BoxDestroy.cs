/*
 * Gives each box a hit count shown on a label and counts it down on each ball collision. At zero
 * the box marks its slot cleared, lets the row check for completion, animates, and removes the
 * slot half a second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BoxDestroy : MonoBehaviour {
    public Text countdown;
    

    public int number;
    // Use this for initialization
    void Start () {
        // Random.Range(0, 3) returns 0, 1 or 2, so one box in three gets the level number and the
        // rest get double. At level 4 that is 4 or 8.
        int r = Random.Range(0, 3);
        if (r == 1)
        {
            number = Camera.main.GetComponent<Generator>().levelNumber;
        }
        else {
            number = Camera.main.GetComponent<Generator>().levelNumber * 2;
        }

        
        countdown.text = number.ToString();
	}
	
	void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Ball")
        {
            number--;
            if (number <= 0)
            {
                transform.parent.GetComponent<AudioSource>().Play();
                number = 0;
                StartCoroutine(Die());
            }
            else {
                GetComponent<AudioSource>().Play();
                countdown.text = number.ToString();
                
            }
        }
    }
    IEnumerator Die()
    {
        // Marking the slot before Check lets the row count this box as cleared.
        transform.parent.GetComponent<Destroyed>().destroyed = true;
        transform.parent.parent.GetComponent<CheckLevel>().Check();
        GetComponent<BoxCollider2D>().enabled = false;
        
        GetComponent<Animator>().SetBool("Destroy", true);
        yield return new WaitForSeconds(0.5f);
        Destroy(transform.parent.gameObject);

    }
}

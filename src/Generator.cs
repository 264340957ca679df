/*
 * Builds each new row of boxes and pickups and keeps the level count. Generate instantiates the
 * row prefab and gives each of the five slots an even chance of a box. It then gives each empty
 * slot an even chance of a pickup, and forces a box into slot 1 if no slot got one. Every piece is
 * parented to the row, so CheckLevel on the row can track and remove them together. Start forces
 * normal time scale and builds the first row.
 */
using UnityEngine;
using UnityEngine.UI;

public class Generator : MonoBehaviour {
    public GameObject box;
    public GameObject plusOne;
    public GameObject level;

    /// <summary>
    /// Slot offsets are local to the row, one unit apart from x = -1 to 3.
    /// </summary>
    Vector3 slot1 = new Vector3(-1, 0, 0);
    Vector3 slot2 = new Vector3(0, 0, 0);
    Vector3 slot3 = new Vector3(1, 0, 0);
    Vector3 slot4 = new Vector3(2, 0, 0);
    Vector3 slot5 = new Vector3(3, 0, 0);

    /// <summary>
    /// Incremented once per Generate, after the boxes are created. Their Start runs later, so boxes
    /// reading levelNumber see the new value. Starting from 0, the first row's boxes count 1 or 2.
    /// </summary>
    public int levelNumber;

    bool slot1Used;
    bool slot2Used;
    bool slot3Used;
    bool slot4Used;
    bool slot5Used;

    public Text levelText;



    public void Generate()
    {
        // Seeds from the millisecond part of the current time, a value from 0 to 999.
        Random.InitState(System.DateTime.Now.Millisecond);
        GameObject row =  Instantiate(level);

        // Random.Range(1, 3) returns 1 or 2, so each slot gets a box half the time.
        int r = Random.Range(1, 3);
        if (r == 1)
        {
            slot1Used = true;
            GameObject p = Instantiate(box, slot1, Quaternion.identity);
            // localPosition is set after parenting, so the slot offset is measured from the row.
            p.transform.parent = row.transform;
            p.transform.localPosition = slot1;
            
        }
        else {
            slot1Used = false;
        }


        int r1 = Random.Range(1, 3);
        if (r1 == 1)
        {
            slot2Used = true;
            GameObject p = Instantiate(box, slot2, Quaternion.identity);
            p.transform.parent = row.transform;
            p.transform.localPosition = slot2;
        }
        else {
            slot2Used = false;
        }

        int r2 = Random.Range(1, 3);
        if (r2 == 1)
        {
            slot3Used = true;
            GameObject p = Instantiate(box, slot3, Quaternion.identity);
            p.transform.parent = row.transform;
            p.transform.localPosition = slot3;
        }
        else {
            slot3Used = false;
        }

        int r3 = Random.Range(1, 3);
        if (r3 == 1)
        {
            slot4Used = true;
            GameObject p = Instantiate(box, slot4, Quaternion.identity);
            p.transform.parent = row.transform;
            p.transform.localPosition = slot4;
        }
        else {
            slot4Used = false;
        }
        int r4 = Random.Range(1, 3);
        if (r4 == 1)
        {
            slot5Used = true;
            GameObject p = Instantiate(box, slot5, Quaternion.identity);
            p.transform.parent = row.transform;
            p.transform.localPosition = slot5;
        }
        else {
            slot5Used = false;
        }


        // A slot gets a pickup only if it has no box and a second roll comes up 1, which is one
        // time in four overall.
        if (slot1Used == false)
        {
            int l1 = Random.Range(1, 3);
            if (l1 == 1)
            {
                GameObject p = Instantiate(plusOne, slot1, Quaternion.identity);
                p.transform.parent = row.transform;
                p.transform.localPosition = slot1;
            }
        }
        if (slot2Used == false)
        {
            int l1 = Random.Range(1, 3);
            if (l1 == 1)
            {
                GameObject p = Instantiate(plusOne, slot2, Quaternion.identity);
                p.transform.parent = row.transform;
                p.transform.localPosition = slot2;
            }
        }
        if (slot3Used == false)
        {
            int l1 = Random.Range(1, 3);
            if (l1 == 1)
            {
                GameObject p = Instantiate(plusOne, slot3, Quaternion.identity);
                p.transform.parent = row.transform;
                p.transform.localPosition = slot3;
            }
        }
        if (slot4Used == false)
        {
            int l1 = Random.Range(1, 3);
            if (l1 == 1)
            {
                GameObject p = Instantiate(plusOne, slot4, Quaternion.identity);
                p.transform.parent = row.transform;
                p.transform.localPosition = slot4;
            }
        }
        if (slot5Used == false)
        {
            int l1 = Random.Range(1, 3);
            if (l1 == 1)
            {
                GameObject p = Instantiate(plusOne, slot5, Quaternion.identity);
                p.transform.parent = row.transform;
                p.transform.localPosition = slot5;
            }
        }
        // This happens one time in 32. Slot 1 may already hold a pickup then, leaving both in that
        // slot.
        if (slot1Used == false && slot2Used == false && slot3Used == false && slot4Used == false && slot5Used == false)
        {
            GameObject p = Instantiate(box, slot1, Quaternion.identity);
            p.transform.parent = row.transform;
            p.transform.localPosition = slot1;
        }

		GetComponent<AudioSource> ().Play ();
        levelNumber++;
        levelText.text = "Level: " + levelNumber;
    }
	void Start () {
         // Forces normal speed in case the time scale was changed earlier.
         Time.timeScale = 1;
        Generate();

	}
	
	void Update () {
	    
	}
}

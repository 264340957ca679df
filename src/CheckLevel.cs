/*
 * Decides when a row is finished: every Destroyed child must be marked destroyed or tagged "Is
 * Ok", which also holds when there are none. A finished row detaches its "Is Ok" children and then
 * removes itself.
 */
using UnityEngine;

public class CheckLevel : MonoBehaviour {
    public int level = 1;
	public void Check()
    {
       
        Destroyed[] children = transform.GetComponentsInChildren<Destroyed>();
        bool theEnd =true;
        foreach (Destroyed child in children)
        {
            if (!child.destroyed && child.transform.tag != "Is Ok") {
                theEnd = false;
            }
        }

        if (theEnd == true)
        {
           
            //Destroy
            foreach (Destroyed child in children)
            {
                if (child.transform.tag == "Is Ok")
                {
                    child.transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = false;
                    // Under the camera they outlive the row, play Deactivate and are removed after
                    // 10 seconds.
                    child.transform.parent = Camera.main.transform;
                    child.transform.GetChild(0).GetComponent<Animator>().SetBool("Deactivate", true);
                    
                    Destroy(child.gameObject, 10);
                }
                
            }
            GetComponent<Animator>().enabled = false;
            Destroy(gameObject,  0.5f);
        }
    }

}

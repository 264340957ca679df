using UnityEngine;

public class DestroyPlus : MonoBehaviour {

	/// <summary>
	/// A pickup that touches a box removes its whole slot, so the two never share a slot.
	/// </summary>
	void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Box")
        {
            Destroy(transform.parent.gameObject);
        }
    }
}

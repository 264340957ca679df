/*
 * Cleared flag on a row slot, set by hits and pickups and read by CheckLevel.
 */
using UnityEngine;

public class Destroyed : MonoBehaviour {
	public bool destroyed;
}

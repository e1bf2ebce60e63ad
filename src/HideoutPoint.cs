/*
 * Holds a hideout's Inspector settings: timing, an optional door with its turn direction, and an
 * opening rotation limit.
 */
using UnityEngine;

public class HideoutPoint : MonoBehaviour {

	public float timeToPos;
	public bool hasCorrespondingDoor;
	public Transform correspondingDoor;
	public bool isPositiveTurn;
	//--------------------------------------------------------------------------------------

	public bool isOpening;
	public float limitOpenRotation;
}

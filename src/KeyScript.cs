/*
 * A pickable key: PickUp plays the pickup sound, sets isPickedUp and deactivates the key.
 */
using UnityEngine;

public class KeyScript : MonoBehaviour {
	
	public DoorScript[] pathFromOperatingRoom;
	public DoorScript[] doorWithOneRoomWithKey;
	
	public bool isPickedUp{get; private set;}
	
	public void PickUp()
	{
		PlayerAudio.Instance.PlayKeyPickUp();
		isPickedUp = true;
		gameObject.SetActive(false);
	}
}

using UnityEngine;

/// <summary>
/// On a child of a monster with a trigger collider: keeps the door that the monster stands at and
/// hands the hideouts it walks into to its brain.
/// </summary>
public class MonsterTriggers : MonoBehaviour {

	private DoorScript door;

	/// <summary>
	/// The inside of a room lies behind its door's forward axis; the outside, in front of it.
	/// </summary>
	public bool approachingTheDoorFromInside
	{
		get { return door != null && Vector3.Dot(door.transform.forward, transform.position - door.transform.position) <= 0f; }
	}

	public bool approachingTheDoorFromOutside
	{
		get { return door != null && Vector3.Dot(door.transform.forward, transform.position - door.transform.position) > 0f; }
	}

	public bool isDoorOpened
	{
		get { return door.isOpened; }
	}

	public DoorScript GetTheDoor()
	{
		return door;
	}

	public bool DoorInteract(bool openingMode)
	{
		return door.BotTrigger(openingMode);
	}

	private void OnTriggerEnter(Collider other)
	{
		DoorScript enteredDoor = other.GetComponentInParent<DoorScript>();
		if (enteredDoor != null)
			door = enteredDoor;

		if (other.GetComponentInParent<HideoutScript>() != null)
			GetComponentInParent<MonsterMind>().CheckHideout(other.gameObject);
	}

	private void OnTriggerExit(Collider other)
	{
		if (door != null && other.GetComponentInParent<DoorScript>() == door)
			door = null;
	}
}

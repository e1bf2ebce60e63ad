using UnityEngine;

/// <summary>
/// On a child of the player with a trigger collider: hands on what the player walks into, and
/// keeps whether and where the player hides.
/// </summary>
public class PlayerTriggers : MonoBehaviour {

	private static PlayerTriggers _instance;

	public static PlayerTriggers Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<PlayerTriggers>();
			return _instance;
		}
	}

	public bool isHiding;
	public HideoutScript placeOfHiding;
	/// <summary>
	/// Seconds since hiding began, counted while hiding.
	/// </summary>
	public float timeOfHiding;
	public bool moveToComplete;

	private void Update()
	{
		if (isHiding)
			timeOfHiding += Time.deltaTime;
	}

	private void OnTriggerEnter(Collider other)
	{
		FloorTrigger floor = other.GetComponentInParent<FloorTrigger>();
		DoorScript door = other.GetComponentInParent<DoorScript>();
		KeyScript key = other.GetComponentInParent<KeyScript>();
		HideoutScript hideout = other.GetComponentInParent<HideoutScript>();
		Triggerable triggerable = other.GetComponentInParent<Triggerable>();

		if (floor != null)
			floor.Trigger();
		else if (door != null)
			door.PlayerTrigger();
		else if (key != null)
			key.PickUp();
		else if (hideout != null)
		{
			if (isHiding) return;
			placeOfHiding = hideout;
			timeOfHiding = 0f;
			hideout.StartHiding(() => { isHiding = true; });
		}
		else if (triggerable != null)
			triggerable.Trigger();
	}

	/// <summary>
	/// The reveal button's handler.
	/// </summary>
	public void Reveal()
	{
		isHiding = false;
		placeOfHiding.StartRevealing();
	}
}

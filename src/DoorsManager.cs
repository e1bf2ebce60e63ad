/*
 * Scene-wide hub that holds door sound clips and per-floor door lists, and relays door-opened
 * positions to registered listeners.
 */
using UnityEngine;

public class DoorsManager : MonoBehaviour {

	static DoorsManager _instance;

	/// <summary>
	/// Finds the scene instance on first access and caches it; if none exists it stays null and the
	/// search repeats on the next call.
	/// </summary>
	public static DoorsManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<DoorsManager>();
			return _instance;
		}
	}

	public AudioClip door_open;
	public AudioClip door_close;
	public AudioClip locked_door;
	public AudioClip unlock_door;

	public Transform floor2;
	public Transform floor1;
	public Transform floor0;

	public DoorScript[] doors2;
	public DoorScript[] doors1;
	public DoorScript[] doors0;

	delegate void DoorOpened();

	event DoorOpened DoorOpenedEvent;

    private event System.Action<Transform> DoorOpenAction;

	public void AddListenerDoorOpen(System.Action<Transform> subject) {
		DoorOpenAction += subject;
	}

	/// <summary>
	/// Passes the door transform to every listener added through AddListenerDoorOpen, and does
	/// nothing when there are none.
	/// </summary>
	public void OpenDoorPosition(Transform tr) {
		if (DoorOpenAction != null) {
			DoorOpenAction (tr);
		}
	}

	/// <summary>
	/// Fills each floor's array from the DoorScript components under its root, replacing any
	/// inspector values.
	/// </summary>
	void Awake()
	{
		doors2 = floor2.GetComponentsInChildren<DoorScript>();
		doors1 = floor1.GetComponentsInChildren<DoorScript>();
		doors0 = floor0.GetComponentsInChildren<DoorScript>();
	}
	
	// Update is called once per frame
	void Update () {
	}
}

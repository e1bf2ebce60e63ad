using UnityEngine;



public class RoomScript : MonoBehaviour
{
    public DoorScript[] doorInRoom;
	public KeyScript[] keyInRoom;
    /// <summary>
    /// Set at runtime on the room picked for a floor's first key; such rooms are skipped for the
    /// second key.
    /// </summary>
    public bool canTHaveFirstKey = false;
    /// <summary>
    /// Rooms with this set are never picked for the first key.
    /// </summary>
    public bool canTHaveSecondKey = false;


    // Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * Singleton that, at Start, randomly places two keys per floor and locks doors across floors of
 * rooms collected from three floor transforms. For each floor processed, one room is chosen for
 * the first key and a different room for the second key. The first-key room's doors are set to
 * open with the second key, and that floor's exit door is set to open with the first key. Only the
 * two chosen key spots stay active, and a random prefab is spawned under each. Door and key lists
 * come from the DoorsManager and KeysManager singletons.
 */
using UnityEngine;
using System.Linq;


public class RoomManagger : MonoBehaviour {

    /// <summary>
    /// Found lazily on first access and cached; returns null if no instance exists in the scene.
    /// </summary>
    private static RoomManagger _instance;			
    public static RoomManagger Instance			
    {											
        get										
        {											
            if (_instance == null)					
            {										
                _instance = FindObjectOfType<RoomManagger>();
            }										
            return _instance;						
        }											
    }											

    public Transform floor0;
    public Transform floor1;
    public Transform floor2;
    
    // Use this for initialization
	void Awake () {
		
		// Filled in Awake so the arrays exist before Start runs the placement; any room values set
		// in the inspector are overwritten.
		room2 = floor2.GetComponentsInChildren<RoomScript>();
		room1 = floor1.GetComponentsInChildren<RoomScript>();
		room0 = floor0.GetComponentsInChildren<RoomScript>();
	}

    public RoomScript[] room2;
    public RoomScript[] room1;
    public RoomScript[] room0;
    public RoomScript[] rooms;
    void positionKeysAndLockDoors(int level)
    {
        // Shuffles by sorting on random keys, then takes the first room that has key spots and is
        // not flagged canTHaveSecondKey; First throws if no room qualifies.
        RoomScript RoomFirstKey = room0.OrderBy(random => Random.Range(0f, 1f)).First(k => k.keyInRoom.Length > 0 && k.canTHaveSecondKey == false);
        // Setting the flag makes the next query skip this room, so the two keys land in different
        // rooms.
        RoomFirstKey.canTHaveFirstKey = true;
        RoomScript RoomSecondKey = room0.OrderBy(random => Random.Range(0f, 1f)).First(k => k.keyInRoom.Length > 0 && k.canTHaveFirstKey == false);
        
        KeyScript FirstKey = RoomFirstKey.keyInRoom.OrderBy(random => Random.Range(0f, 1f)).First();
        KeyScript SecondKey = RoomSecondKey.keyInRoom.OrderBy(random => Random.Range(0f, 1f)).First();

        

       

        // The first-key room's doors need the second key, so the player must reach the second key
        // before the first.
        foreach (var door in RoomFirstKey.doorInRoom)
        {
            door.locked = true;
            door.opensMe = SecondKey;
        }

        // The floor exit is the first door in doors2 flagged floorDoor, and it is set to open with
        // the first key.
        DoorScript exitDoor = DoorsManager.Instance.doors2.First(d => d.floorDoor == true); 
        exitDoor.locked = true;
        exitDoor.opensMe = FirstKey;


        // Shows the two chosen spots and hides every other spot on this floor.
        foreach (var keySpot in KeysManager.Instance.keys2)
        {
            if (keySpot == SecondKey || keySpot == FirstKey)
                keySpot.gameObject.SetActive(true);
            else
                keySpot.gameObject.SetActive(false);
        }
        // Parents the spawned prefab to the key spot with worldPositionStays false, so it sits at
        // the spot's local origin.
        Instantiate(KeysManager.Instance.normalKeyPrefabs.OrderBy(random => Random.Range(0f, 1f)).First(),SecondKey.transform, false);
        Instantiate(KeysManager.Instance.floorKeyPrefab.OrderBy(random => Random.Range(0f, 1f)).First(),FirstKey.transform, false);

        

        // level sets how many floors get keys: 1 does floor0 only, 2 adds floor1, and 3, the value
        // passed from Start, does all three.
        if (level == 1) return;

        //poziom     1

        RoomFirstKey = room1.OrderBy(random => Random.Range(0f, 1f)).First(k => k.keyInRoom.Length > 0 && k.canTHaveSecondKey == false);
        RoomFirstKey.canTHaveFirstKey = true;
        RoomSecondKey = room1.OrderBy(random => Random.Range(0f, 1f)).First(k => k.keyInRoom.Length > 0 && k.canTHaveFirstKey == false);
        
        FirstKey = RoomFirstKey.keyInRoom.OrderBy(random => Random.Range(0f, 1f)).First();
        SecondKey = RoomSecondKey.keyInRoom.OrderBy(random => Random.Range(0f, 1f)).First();


        foreach (var door in RoomFirstKey.doorInRoom)
        {
            door.locked = true;
            door.opensMe = SecondKey;
        }

        exitDoor = DoorsManager.Instance.doors1.First(d => d.floorDoor == true); 
        exitDoor.locked = true;
        exitDoor.opensMe = FirstKey;


        foreach (var keySpot in KeysManager.Instance.keys1)
        {
            if (keySpot == SecondKey || keySpot == FirstKey)
                keySpot.gameObject.SetActive(true);
            else
                keySpot.gameObject.SetActive(false);
        }
        Instantiate(KeysManager.Instance.normalKeyPrefabs.OrderBy(random => Random.Range(0f, 1f)).First(),SecondKey.transform, false);
        Instantiate(KeysManager.Instance.floorKeyPrefab.OrderBy(random => Random.Range(0f, 1f)).First(),FirstKey.transform, false);

        if (level == 2) return;
        //poziom 2 

        RoomFirstKey = room2.OrderBy(random => Random.Range(0f, 1f)).First(k => k.keyInRoom.Length > 0 && k.canTHaveSecondKey == false);
        RoomFirstKey.canTHaveFirstKey = true;
        RoomSecondKey = room2.OrderBy(random => Random.Range(0f, 1f)).First(k => k.keyInRoom.Length > 0 && k.canTHaveFirstKey == false);
        
        FirstKey = RoomFirstKey.keyInRoom.OrderBy(random => Random.Range(0f, 1f)).First();
        SecondKey = RoomSecondKey.keyInRoom.OrderBy(random => Random.Range(0f, 1f)).First();


        foreach (var door in RoomFirstKey.doorInRoom)
        {
            door.locked = true;
            door.opensMe = SecondKey;
        }

        // On the last floor, the exit is the doors0 door flagged gameDoor rather than floorDoor.
        exitDoor = DoorsManager.Instance.doors0.First(d => d.gameDoor == true); 
        exitDoor.locked = true;
        exitDoor.opensMe = FirstKey;


        foreach (var keySpot in KeysManager.Instance.keys0)
        {
            if (keySpot == SecondKey || keySpot == FirstKey)
                keySpot.gameObject.SetActive(true);
            else
                keySpot.gameObject.SetActive(false);
        }
        Instantiate(KeysManager.Instance.normalKeyPrefabs.OrderBy(random => Random.Range(0f, 1f)).First(),SecondKey.transform, false);
        Instantiate(KeysManager.Instance.floorKeyPrefab.OrderBy(random => Random.Range(0f, 1f)).First(),FirstKey.transform, false);

    }

	// Use this for initialization
	void Start () {

        // Runs in Start, after this object's Awake has filled the room arrays.
        positionKeysAndLockDoors(3);
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

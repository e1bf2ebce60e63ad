/*
 * A lazily cached singleton that, on Awake, gathers the KeyScript components under each of the
 * three floor roots into keys2, keys1 and keys0, replacing any Inspector values. Only active keys
 * are found, since GetComponentsInChildren without arguments skips inactive children.
 */
using UnityEngine;

public class KeysManager : MonoBehaviour {
	
	private static KeysManager _instance;

	public static KeysManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<KeysManager>();
			}
			
			return _instance;
		}
	}

	//Inspection controls
	public Transform floor2;
	public Transform floor1;
	public Transform floor0;
	
	public GameObject[] normalKeyPrefabs;
	public GameObject[] floorKeyPrefab;
	//--------------------

	public AudioClip key_pickup;	
	
	public KeyScript[] keys2;
	public KeyScript[] keys1;
	public KeyScript[] keys0;

	private void Awake()
	{
		keys2 = floor2.GetComponentsInChildren<KeyScript>();
		keys1 = floor1.GetComponentsInChildren<KeyScript>();
		keys0 = floor0.GetComponentsInChildren<KeyScript>();
	}
	
	void Start()
	{
	}

	
	void Update()
	{
	
	}
}

/*
 * On Awake, collects the transform of each collider under each of the three floor roots into the
 * matching hideouts array. This overwrites whatever the Inspector held. The arrays are reached
 * through a lazily cached Instance.
 */
using UnityEngine;
using System.Linq;

public class HideoutManager : MonoBehaviour 
{
	private static HideoutManager _instance;
	
	public static HideoutManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<HideoutManager>();
			}
			
			return _instance;
		}
	}

	//Inspection controls
	public Transform floor2;
	public Transform floor1;
	public Transform floor0;
	
	public Transform[] hideouts2;
	public Transform[] hideouts1;
	public Transform[] hideouts0;

	private void Awake () {
		hideouts2 = floor2.GetComponentsInChildren<Collider>().Select(h => h.transform).ToArray();
		hideouts1 = floor1.GetComponentsInChildren<Collider>().Select(h => h.transform).ToArray();
		hideouts0 = floor0.GetComponentsInChildren<Collider>().Select(h => h.transform).ToArray();
	}
}

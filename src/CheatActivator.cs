/*
 * Deactivates every assigned cheat object on Awake, skipping empty slots.
 */
using UnityEngine;

public class CheatActivator : MonoBehaviour {
	public GameObject[] cheats;

	void Awake () {
		for(var i = 0; i < cheats.Length; i++) {
			if (cheats [i] != null) {
				cheats[i].SetActive (false);
			}
		}
	}
}

/*
 * Holds the player's three booster flags on one instance, found by type and then cached;
 * PlayerAudio reads silent_on before alerting monsters.
 */
using UnityEngine;

public class PlayerBoosters : MonoBehaviour {

	private static PlayerBoosters _instance;

	public static PlayerBoosters Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<PlayerBoosters>();
			return _instance;
		}
	}

	public bool invincible_on;
	public bool invisible_on;
	public bool silent_on;
}

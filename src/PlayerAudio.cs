using UnityEngine;

public class PlayerAudio : MonoBehaviour {

	private static PlayerAudio _instance;

	public static PlayerAudio Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<PlayerAudio>();
			return _instance;
		}
	}

	public AudioSource music;
	public AudioSource sounds;
	public AudioClip levelComplete;
	public AudioClip hideout;

	/// <summary>
	/// Raised by the player's own sounds, which monsters may hear.
	/// </summary>
	private event System.Action PlayerSound;

	public void SubscribeMonsterEars(MonsterMind monster)
	{
		PlayerSound += monster.NoticeSound;
	}

	public void PlayLevelComplete()
	{
		sounds.PlayOneShot(levelComplete);
	}

	public void PlayHideout()
	{
		sounds.PlayOneShot(hideout);
		MakeSound();
	}

	public void PlayKeyPickUp()
	{
		sounds.PlayOneShot(KeysManager.Instance.key_pickup);
		MakeSound();
	}

	private void MakeSound()
	{
		// The silent booster keeps the player's sounds from the monsters.
		if (PlayerSound != null && !PlayerBoosters.Instance.silent_on)
			PlayerSound();
	}
}

/*
 * A singleton, found by type on first use, that only switches on one of two hint objects; nothing
 * here hides them again.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {

	private static TutorialManager _instance;

	public static TutorialManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<TutorialManager>();
			return _instance;
		}
	}

	public GameObject startGameHint;
	public GameObject doorLockedHint;

	public void ShowStartGame()
	{
		startGameHint.SetActive(true);
	}

	public void ShowDoorLocked()
	{
		doorLockedHint.SetActive(true);
	}
}

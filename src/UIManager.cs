/*
 * A singleton, found by type and cached, that switches the game's screens and HUD objects and sets
 * the two end texts. Game over takes two calls: InitGameOver hides the HUD and the reveal button,
 * and TrueGameOver shows the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	private static UIManager _instance;

	public static UIManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<UIManager>();
			return _instance;
		}
	}

	public GameObject[] hud;
	public GameObject mobileControl;
	public GameObject revealBtn;

	public GameObject loadingScreen;
	public GameObject gameOverScreen;
	public GameObject redEyes;
	public GameObject levelCompleteScreen;
	public Text levelCompleteText;
	public Text causeOfDeathText;

	public void Loading()
	{
		loadingScreen.SetActive(true);
	}

	public void InitGameOver()
	{
		SetActiveAll(false);
	}

	public void TrueGameOver()
	{
		gameOverScreen.SetActive(true);
	}

	public void RedEyesShow()
	{
		redEyes.SetActive(true);
	}

	public void EndLevel(string text)
	{
		levelCompleteText.text = text;
		levelCompleteScreen.SetActive(true);
	}

	public void CauseOfDeath(string text)
	{
		causeOfDeathText.text = text;
	}

	/// <summary>
	/// Shows or hides every HUD object; the reveal button shows only when hiding asks for it.
	/// </summary>
	public void SetActiveAll(bool active)
	{
		foreach (GameObject obj in hud)
			obj.SetActive(active);
		// Forced off even when active is true, so showing the HUD again never brings back the
		// reveal button.
		revealBtn.SetActive(false);
	}
}

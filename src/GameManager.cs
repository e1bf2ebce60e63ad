/*
 * Runs one level. It restores the saved gold and night, puts the player and two randomly chosen
 * bots into shuffled rooms, and drives an on-screen clock that adds income for every displayed
 * minute. Update checks two countdown fields that delay the final lose and win screens. GameOver
 * and PreCompleteLevel set these countdowns; otherwise the level completes when the 180-second
 * default runs out. Money, income and difficulty are written to PlayerPrefs as they change, so the
 * scene loads in ToMenu, ToShop and Restart pick them up.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

public class GameManager : MonoBehaviour {

	private static GameManager _instance;
	
	/// <summary>
	/// Finds the scene's GameManager on first access and caches it; FindObjectOfType returns null
	/// when there is none.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<GameManager>();
			}
			
			return _instance;
		}
	}
	
	private int _money;
	public int money
	{
		get{return _money;}
		// Every assignment saves the value under "Gold" and rewrites every total-money label.
		set
		{
			_money = value;
			PlayerPrefs.SetInt("Gold", value);
			foreach(Text moneyTxt in totalMoneys)
				moneyTxt.text = value.ToString();
		}
	}

	private int _levelIncome;
	public int autoCountingIncome
	{
		get{return _levelIncome;}
		// Assigning adds rather than replaces: the value goes onto both the level income and
		// money, so assigning 0 only refreshes the labels; five per shown minute gives 15 after
		// three minutes.
		set
		{
			_levelIncome += value;
			money += value;
			foreach(Text moneyTxt in incomeMoneys)
				moneyTxt.text = _levelIncome.ToString();
		}
	}

	public GameObject timedMessage;
	public GameObject msgDoorLocked;
	public GameObject msgDoorUnlocked;
	public Text[] totalMoneys;
	public Text[] incomeMoneys;
	public Text[] timers;

	public Text nightNumTxt;
	public Text scerets;

	public bool runTimer;

	private double timeInSeconds = 0;

	private System.TimeSpan currentMissionTime;
	
	private int previousMinutes;


	int[] levelrewards = new int[]{70, 70, 70}; 
	
	private int _difficulty = -1;
	public int Difficulty
	{
		// A value of -1 means the saved night has not been read yet; the first get loads it,
		// defaulting to 0.
		get {
			if(_difficulty < 0) //Read from PlayerPrefs on load
				_difficulty = PlayerPrefs.GetInt("Difficulty", 0);
			return _difficulty;
		}
		private set
		{
			_difficulty = value;
			PlayerPrefs.SetInt("Difficulty", value);
		}
	}

	[SerializeField] private int num;
	private int col;


	void Awake()
	{
		money = PlayerPrefs.GetInt ("Gold", 0);
		_levelIncome = 0;
		
		// Adds 0, which puts 0 on the income labels and saves money again through its setter.
		autoCountingIncome = 0;

		print("Level started with difficulty " + Difficulty);
	}
	
	void Start()
	{
		//Randomly spawn bots
		//-----------------------------------------
		List<RoomScript> rooms = gameRooms.OrderBy(_ => Random.value).ToList();
		List<GameObject> bots = botPrefabs.OrderBy(_ => Random.value).ToList();
		for(int i=0; i<2; i++) Instantiate(bots[i], rooms[i].transform.position, Quaternion.identity);
		PlayerMovement.Instance.transform.position = rooms[2].transform.position;
		//-----------------------------------------
		
		TutorialManager.Instance.ShowStartGame ();

		timeInSeconds = 0;
		previousMinutes = 0;
		runTimer = true;
		
		// The shown night counts from 1 while Difficulty counts from 0.
		nightNumTxt.text = "Night " + (Difficulty+1);
	}
	void Update()
	{
		if (runTimer)
		{
			timeInSeconds += Time.deltaTime;
			
			// The shown clock runs m_presentedTimeScale times faster than real time: at 2, thirty
			// real seconds read 01:00.
			currentMissionTime = System.TimeSpan.FromSeconds(timeInSeconds * m_presentedTimeScale);
			string displayTime = string.Format("{0:D2}:{1:D2}", currentMissionTime.Minutes, currentMissionTime.Seconds);
			
			// Minutes is the 0–59 part, so this fires once per shown minute, including the wrap at
			// the hour, adding 5 income and showing the timed message.
			if(currentMissionTime.Minutes != previousMinutes)
			{
				previousMinutes = currentMissionTime.Minutes;
				autoCountingIncome = 5;
				timedMessage.SetActive(true);
			}
			
			foreach(Text timerTxt in timers)
				timerTxt.text = displayTime;
		}
		
		// These countdowns use scaled time, so they stop once an end screen sets Time.timeScale to
		// 0.
		if(trueGameOverTimer > 0f)
		{
			trueGameOverTimer-= Time.deltaTime;
			if(trueGameOverTimer <= 0f)
				TrueGameOver();
		}
		if(trueLevelCompleteTimer > 0f)
		{
			trueLevelCompleteTimer-= Time.deltaTime;
			if(trueLevelCompleteTimer <= 0f)
				LevelComplete();
		}
	}

	public void ToMenu(bool fromPause = false)
	{
		// Tells the Menu scene which window to open: 1 here and 2 in ToShop. The time scale is
		// reset because pause and end screens leave it at 0.
		PlayerPrefs.SetInt ("MenuWindowN", 1);
		Time.timeScale = 1;
		UIManager.Instance.Loading ();
		if(fromPause) LANRIDORFlurry.Instance.pSetEventStr("Tap Main Menu PW");
		SceneManager.LoadScene ("Menu");
	}

	public void ToShop()
	{

		PlayerPrefs.SetInt ("MenuWindowN", 2);
		Time.timeScale = 1;
		UIManager.Instance.Loading ();
		SceneManager.LoadScene ("Menu");
	}

	public void Restart(bool fromPause = false)
	{
		Time.timeScale = 1;
		UIManager.Instance.Loading ();
		
		if(fromPause) LANRIDORFlurry.Instance.pSetEventStr("Tap Replay PW");
		LANRIDORFlurry.Instance.pSetEventStr("Replay Level " + Difficulty);

		// A restart from the pause window replays the current night; otherwise the saved night
		// returns to 0. The new scene rereads it through Difficulty.
		PlayerPrefs.SetInt("Difficulty", !fromPause ? 0 : Difficulty);
		SceneManager.LoadScene ("game");
	}

	public void GameOver()
	{
		runTimer = false;
		// Clearing the win countdown stops a lost level from completing later; the final lose
		// screen follows 3 seconds after this.
		trueLevelCompleteTimer = 0f;
		UIManager.Instance.InitGameOver ();
		trueGameOverTimer = 3f;
	}

	private float trueGameOverTimer = 0f;
	private void TrueGameOver(){
		GBNHZshow.Show ("finish");
		LANRIDORFlurry.Instance.pSetEventStr("Lose Level " + Difficulty);
		UIManager.Instance.TrueGameOver ();
		Time.timeScale = 0;
	}
	
	public void PreComplete()
	{
		// Disables every active MonsterMind so nothing moves while the win plays out.
		MonsterMind[] monsters = FindObjectsOfType<MonsterMind>();
		foreach(MonsterMind monster in monsters)
			monster.enabled = false;
		
		PlayerAudio.Instance.PlayLevelComplete();
	}
	
	public void PreCompleteLevel()
	{
		UIManager.Instance.RedEyesShow();
		// Cuts the win countdown to 2 seconds.
		trueLevelCompleteTimer = 2f;
	}
	
	/// <summary>
	/// Starts at 180, so the level is won after 180 real seconds (06:00 on the clock at scale 2)
	/// unless GameOver clears it first.
	/// </summary>
	public float trueLevelCompleteTimer = 180f;
	public void LevelComplete()
	{
		GBNHZshow.Show ("finish");
		LANRIDORFlurry.Instance.pSetEventStr("Win Level " + Difficulty);
		Time.timeScale = 0;
		PlayerAudio.Instance.PlayLevelComplete();
		
		// Saves the next night; for example 0 becomes 1, and the text reads "Survived 1 night".
		Difficulty++;
		UIManager.Instance.EndLevel("Survived " + Difficulty + (Difficulty <= 1 ? " night" : " nights"));
		
		PlayerAudio.Instance.music.Stop ();
	}

	public List<GameObject> botPrefabs;
	public List<RoomScript> gameRooms;
	public HidingBar hidingBar;
  
	[SerializeField]
	private float m_presentedTimeScale=2f;	
}

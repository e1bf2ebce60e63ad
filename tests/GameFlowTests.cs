/*
 * Tests a night's lifecycle: the start state, the clock and pay, surviving, being caught, and
 * leaving to the shop, the menu or a replay. Each test sets PlayerPrefs before LoadGame where it
 * matters, runs simulated time through EngineHost, then checks UI objects, PlayerPrefs and the
 * analytics events recorded in LANRIDORFlurry.Instance.Sent. The stored "Difficulty" acts as the
 * night index: value 2 is shown as "Night 3", winning level 0 stores 1, and being caught or a
 * plain Restart stores 0.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class GameFlowTests : SceneTest
{
	[Fact]
	public void G1_NightStart()
	{
		PlayerPrefs.SetInt("Difficulty", 2);
		PlayerPrefs.SetInt("Gold", 40);
		LoadGame();

		GameManager game = GameManager.Instance;
		Assert.NotNull(Object.FindObjectOfType<MonsterMind>());
		Assert.NotNull(Object.FindObjectOfType<AnimatronicMind>());
		// Both bots spawn on distinct room positions, and the player spawns on a room position
		// that holds neither bot.
		Vector3[] bots = { Object.FindObjectOfType<MonsterMind>().transform.position, Object.FindObjectOfType<AnimatronicMind>().transform.position };
		Vector3[] rooms = game.gameRooms.Select(r => r.transform.position).ToArray();
		Assert.All(bots, b => Assert.Contains(b, rooms));
		Assert.NotEqual(bots[0], bots[1]);
		Assert.Contains(Player.position, rooms);
		Assert.DoesNotContain(Player.position, bots);
		Assert.True(TutorialManager.Instance.startGameHint.activeSelf);
		// Difficulty 2 is displayed as night 3, and the 40 gold set above is shown as is.
		Assert.Equal("Night 3", game.nightNumTxt.text);
		Assert.Equal("40", game.totalMoneys[0].text);
	}
}

public class NightTests : SceneTest
{
	public NightTests()
	{
		LoadGame();
		// Invincibility keeps bots from ending the night during the timed checks.
		PlayerBoosters.Instance.invincible_on = true;
	}

	[Fact]
	public void G2_ClockAndPay()
	{
		GameManager game = GameManager.Instance;
		// Between 29.9 and 30.1 seconds the clock rolls from "00:59" to "01:00". At that moment 5
		// gold is paid, saved and shown, and the timed message appears.
		EngineHost.Run(29.9f);
		Assert.Equal("00:59", game.timers[0].text);
		Assert.False(game.timedMessage.activeSelf);

		EngineHost.Run(0.2f);
		Assert.Equal("01:00", game.timers[0].text);
		Assert.Equal("5", game.incomeMoneys[0].text);
		Assert.Equal("5", game.totalMoneys[0].text);
		Assert.Equal(5, PlayerPrefs.GetInt("Gold"));
		Assert.True(game.timedMessage.activeSelf);
	}

	[Fact]
	public void G3_NightSurvived()
	{
		GameManager game = GameManager.Instance;
		// 181 seconds of play are enough to finish the night.
		EngineHost.Run(181f);

		Assert.Contains("Ad: finish", EngineHost.Logs);
		Assert.Contains("Win Level 0", LANRIDORFlurry.Instance.Sent);
		// The end of the night stops time, shows the completion screen and stops the music.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
		Assert.Equal("Survived 1 night", UIManager.Instance.levelCompleteText.text);
		Assert.True(UIManager.Instance.levelCompleteScreen.activeSelf);
		Assert.False(PlayerAudio.Instance.music.isPlaying);
	}

	[Fact]
	public void G3_PreCompleteLevelAndPreComplete()
	{
		GameManager game = GameManager.Instance;
		MonsterMind monster = Object.FindObjectOfType<MonsterMind>();
		monster.enabled = true;
		// PreComplete disables the monster and plays "level complete". PreCompleteLevel then shows
		// the red eyes, and the completion screen appears between 1.9 and 2.1 seconds later.
		game.PreComplete();
		Assert.False(monster.enabled);
		Assert.Equal("level complete", EngineHost.LastPlayed(PlayerAudio.Instance.sounds).name);

		game.PreCompleteLevel();
		Assert.True(UIManager.Instance.redEyes.activeSelf);
		EngineHost.Run(1.9f);
		Assert.False(UIManager.Instance.levelCompleteScreen.activeSelf);
		EngineHost.Run(0.2f);
		Assert.True(UIManager.Instance.levelCompleteScreen.activeSelf);
	}
}

public class CaughtTests : SceneTest
{
	[Fact]
	public void G4_Caught()
	{
		LoadGame();
		Object.DestroyImmediate(Object.FindObjectOfType<MonsterMind>().gameObject);
		AnimatronicMind animatronic = Object.FindObjectOfType<AnimatronicMind>();
		NavMeshAgent agent = animatronic.GetComponent<NavMeshAgent>();
		EngineHost.Run(3f, () => agent.hasPath);
		Player.position = agent.pathEndPosition;
		// Runs until player movement is disabled, which is how being caught shows.
		EngineHost.Run(40f, () => !PlayerMovement.Instance.enabled);

		Transform camera = Camera.main.transform;
		Transform eyes = animatronic.GetComponentInChildren<MonsterVision>().transform;
		Assert.False(PlayerMovement.Instance.enabled);
		// The camera is turned to look at the animatronic's eyes, within 1 degree.
		Assert.True(Vector3.Angle(camera.forward, eyes.position - camera.position) < 1f);
		Assert.False(UIManager.Instance.mobileControl.activeSelf);
		// The game over screen appears between 2.9 and 3.1 seconds after the catch has been
		// detected.
		EngineHost.Run(2.9f);
		Assert.False(UIManager.Instance.gameOverScreen.activeSelf);
		EngineHost.Run(0.2f);
		Assert.True(UIManager.Instance.gameOverScreen.activeSelf);
		Assert.Contains("Ad: finish", EngineHost.Logs);
		Assert.Contains("Lose Level 0", LANRIDORFlurry.Instance.Sent);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void G4_CaughtJustBeforeDawnIsNoWin()
	{
		LoadGame();
		// Even with the completion timer at 1 second, dying ends in a loss: there is no win event
		// and difficulty resets to 0.
		GameManager.Instance.trueLevelCompleteTimer = 1f;
		PlayerMovement.Instance.Die();
		EngineHost.Run(3.1f);
		Assert.True(UIManager.Instance.gameOverScreen.activeSelf);
		Assert.DoesNotContain("Win Level 0", LANRIDORFlurry.Instance.Sent);
		Assert.Equal(0, PlayerPrefs.GetInt("Difficulty"));
	}
}

public class LeaveTests : SceneTest
{
	[Fact]
	public void G5_LeaveOrReplay()
	{
		PlayerPrefs.SetInt("Difficulty", 2);
		LoadGame();
		// ToShop must restore a paused time scale of 0 to 1 and show the loading screen; one step
		// later the menu opens on screen 2 instead of screen 0.
		Time.timeScale = 0;
		GameManager.Instance.ToShop();
		Assert.True(UIManager.Instance.loadingScreen.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		EngineHost.Step();
		Assert.True(MenuManager.Instance.screens[2].activeSelf);
		Assert.False(MenuManager.Instance.screens[0].activeSelf);

		LoadGame();
		// Leaving from pause opens menu screen 1 and sends the pause-menu event.
		GameManager.Instance.ToMenu(fromPause: true);
		EngineHost.Step();
		Assert.True(MenuManager.Instance.screens[1].activeSelf);
		Assert.Contains("Tap Main Menu PW", LANRIDORFlurry.Instance.Sent);

		LoadGame();
		// Replay from pause keeps difficulty 2 and reloads the game at night 3, while a plain
		// Restart resets difficulty to 0.
		GameManager.Instance.Restart(fromPause: true);
		Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));
		Assert.Contains("Tap Replay PW", LANRIDORFlurry.Instance.Sent);
		Assert.Contains("Replay Level 2", LANRIDORFlurry.Instance.Sent);
		EngineHost.Step();
		Assert.NotNull(GameManager.Instance);
		Assert.Equal("Night 3", GameManager.Instance.nightNumTxt.text);

		GameManager.Instance.Restart();
		Assert.Equal(0, PlayerPrefs.GetInt("Difficulty"));
	}
}

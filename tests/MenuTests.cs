/*
 * Drives the menu scene and the UI helpers found in it. The constructor stores 120 gold, loads
 * "Menu" and steps once so MenuManager.Instance and the other components are ready. Tests find
 * components by type, call their handlers, and inspect PlayerPrefs, EngineHost.LastUrl, positions
 * or texts. The event bus, text styles, layout and swipes are covered here as well.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
	readonly MenuManager menu;

	public MenuTests()
	{
		PlayerPrefs.SetInt("Gold", 120);
		EngineHost.LoadScene("Menu");
		// One step runs the new scene's startup, so MenuManager.Instance is set before it is read.
		EngineHost.Step();
		menu = MenuManager.Instance;
	}

	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	[Fact]
	public void M1_Menu()
	{
		// Only the first level is unlocked at the start.
		Assert.Equal(new[] { true, false, false }, menu.levelButtons.Select(b => b.interactable));
		Assert.Equal(new[] { false, true, true }, menu.levelLocks.Select(l => l.activeSelf));
		Assert.Equal("120", menu.totalMoneys[0].text);
		Assert.True(menu.screens[0].activeSelf);
		Assert.All(Find<CheatActivator>().cheats, c => Assert.False(c.activeSelf));

		// The cheat and the reward raise 120 gold to 2170, which is saved and shown, and they send
		// the shop gold event.
		menu.CheatMoney();
		menu.RewardMoney();
		Assert.Equal("2170", menu.totalMoneys[1].text);
		Assert.Equal(2170, PlayerPrefs.GetInt("Gold"));
		Assert.Contains("Gold Earned Shop", LANRIDORFlurry.Instance.Sent);

		menu.SelectLevel(2);
		// StartGame sends the start event; the game scene is loaded on the next step.
		menu.StartGame();
		Assert.Contains("Start Level 2", LANRIDORFlurry.Instance.Sent);
		EngineHost.Step();
		Assert.NotNull(GameManager.Instance);

		EngineHost.LoadScene("Menu");
		// After CheatReset and the reload step, gold reads 0 instead of the default -1, so the key
		// is written as 0.
		MenuManager.Instance.CheatReset();
		EngineHost.Step();
		Assert.Equal(0, PlayerPrefs.GetInt("Gold", -1));
		Assert.Equal("0", MenuManager.Instance.totalMoneys[0].text);
	}

	[Fact]
	public void M2_DailyReward()
	{
		DailyReward daily = Find<DailyReward>();
		Assert.Equal("day 1", daily.todayImage.sprite.name);
	}

	[Fact]
	public void M3_Rate()
	{
		RateAs rate = Find<RateAs>();
		EngineHost.SetApplication("Lanridor", "House", "com.example.house");
		// Rating 3 lights exactly three stars. The URL opened depends on the rating and on the
		// company name set through SetApplication: rating 3 opens a mail and rating 4 opens the
		// store page. Other company names change the mail address or the store.
		rate.RateAsButton(3);
		Assert.Equal(new[] { true, true, true, false, false }, rate.starsOn.Select(s => s.activeSelf));
		Assert.Equal(new[] { false, false, false, true, true }, rate.starsOff.Select(s => s.activeSelf));
		Assert.Equal("mailto:contact10@mail.example?subject=House&body=I rate this game at 3", EngineHost.LastUrl);
		rate.RateAsButton(4);
		Assert.Equal("market://details?id=com.example.house", EngineHost.LastUrl);

		EngineHost.SetApplication("Nobody Known", "House", "com.example.house");
		rate.RateAsButton(1);
		Assert.StartsWith("mailto:?subject=House", EngineHost.LastUrl);
		EngineHost.SetApplication("Amazing Games", "House", "com.example.house");
		rate.RateAsButton(2);
		Assert.Equal("http://www.amazon.com/gp/mas/dl/android?p=com.example.house", EngineHost.LastUrl);

		// Disabling the rater turns every star back to off.
		rate.gameObject.SetActive(false);
		Assert.All(rate.starsOn, s => Assert.False(s.activeSelf));
		Assert.All(rate.starsOff, s => Assert.True(s.activeSelf));
	}

	[Fact]
	public void M4_YouTube()
	{
		Find<ButtonYouTube>().OpenUrlYouTube();
		Assert.Equal("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID?sub_confirmation=1", EngineHost.LastUrl);
	}

	[Fact]
	public void M5_Loading()
	{
		// The loading panel is a direct child of the Resizer's canvas and starts inactive.
		Transform canvas = Find<Resizer>().transform;
		GameObject panel = Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Single(t => t.name == "Loading panel").gameObject;
		Assert.False(panel.activeSelf);
		panel.SetActive(true);
		Text text = panel.GetComponentInChildren<Text>();
		// Time scale is 0, yet the text must still change, and three runs of 0.52 seconds give
		// three distinct texts.
		Time.timeScale = 0;
		EngineHost.Step();
		string first = text.text;
		EngineHost.Run(0.5f);
		Assert.NotEqual(first, text.text);
		string[] seen = Enumerable.Range(0, 3).Select(_ => { EngineHost.Run(0.52f); return text.text; }).ToArray();
		Assert.Equal(3, seen.Distinct().Count());
	}

	[Fact]
	public void U1_EventBus()
	{
		int heard = 0;
		UnityAction listener = () => heard++;
		LANRIDOREventManager.AddEventListener(LANRIDOREvent.BUY, listener);
		LANRIDOREventManager.TriggerEvent(LANRIDOREvent.BUY);
		// Triggering NO_MONEY does not reach BUY's listener, and after removal BUY no longer does
		// either, so the count is exactly one.
		LANRIDOREventManager.TriggerEvent(LANRIDOREvent.NO_MONEY);
		LANRIDOREventManager.RemoveEventListener(LANRIDOREvent.BUY, listener);
		LANRIDOREventManager.TriggerEvent(LANRIDOREvent.BUY);
		Assert.Equal(1, heard);
	}

	[Fact]
	public void U2_TextStyles()
	{
		TextStyle title = Find<TextStyle>();
		TStyle big = Find<TextStylesBase>().styles[0];
		Text text = title.GetComponent<Text>();
		// The title takes the first style: size 60 plus that style's outline and shadow offsets.
		Assert.Equal(60, text.fontSize);
		Assert.Equal(big.outlineOffset, title.GetComponent<Outline>().effectDistance);
		Assert.Equal(big.shadowOffset, title.GetComponent<Shadow>().effectDistance);

		// With isTest set, the next step reapplies the style and removes the Shadow now that
		// useShadow is off.
		big.useShadow = big.useOutline = false;
		title.isTest = true;
		EngineHost.Step();
		Assert.Null(title.GetComponent<Shadow>());

		// A TextStyle added to a new Text leaves its font size of 9 alone.
		EngineHost.Load(() => { var label = new GameObject("Label"); label.AddComponent<Text>().fontSize = 9; label.AddComponent<TextStyle>(); });
		Assert.Equal(9, Find<Text>().fontSize);
	}

	[Fact]
	public void U3_Layout()
	{
		Resizer resizer = Find<Resizer>();
		// Button 1 sits at x 400; after the screen is resized to 1024x768 and U is pressed, it
		// moves to 300.
		Assert.Equal(400f, resizer.btn[1].transform.position.x, 3);
		EngineHost.SetScreen(1024, 768);
		EngineHost.PressKey(KeyCode.U);
		EngineHost.Step();
		Assert.Equal(300f, resizer.btn[1].transform.position.x, 3);

		ShowHide showHide = Find<ShowHide>();
		// ShowHide shows button 0 one step after screen 2 becomes active.
		Assert.False(showHide.btns[0].activeSelf);
		menu.screens[2].SetActive(true);
		EngineHost.Step();
		Assert.True(showHide.btns[0].activeSelf);
	}

	[Fact]
	public void U4_Swipes()
	{
		SimpleSwipe swipe = Find<SimpleSwipe>();
		// Pressing at (100, 100) and moving to (110, 95) gives pixel deltas times 0.02: dx 0.2 and
		// dy -0.1. After release, mouse moves give dx 0.
		EngineHost.Mouse(new Vector3(100, 100), press: true);
		EngineHost.Step();
		EngineHost.Mouse(new Vector3(110, 95));
		EngineHost.Step();
		Assert.Equal(10 * 0.02f, swipe.dx, 4);
		Assert.Equal(-5 * 0.02f, swipe.dy, 4);
		EngineHost.Mouse(new Vector3(110, 95), press: false);
		EngineHost.Step();
		EngineHost.Mouse(new Vector3(150, 95));
		EngineHost.Step();
		Assert.Equal(0f, swipe.dx);

		menu.screens[1].SetActive(true);
		SwipePanelLevel panel = Find<SwipePanelLevel>();
		// With swiping active, the level panel follows the mouse within limits: x 350 leads to 200
		// and x -2000 is clamped at -600.
		panel.SetActiveSwipe(true);
		EngineHost.Mouse(new Vector3(350, 95));
		EngineHost.Run(10f);
		Assert.Equal(200f, panel.transform.position.x, 0);
		EngineHost.Mouse(new Vector3(-2000, 95));
		EngineHost.Run(10f);
		Assert.Equal(-600f, panel.transform.position.x);
	}
}

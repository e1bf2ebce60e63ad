using System;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It loads the menu, presses its start button as a player
/// would, and steps frames of 0.02 s through one night until its end screen.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		EngineHost.LoadScene("Menu");
		EngineHost.Step();
		MenuManager.Instance.StartGame();
		EngineHost.Step();
		EngineHost.Run(200f, () => Time.timeScale == 0f);

		UIManager ui = UIManager.Instance;
		Console.WriteLine(ui.levelCompleteScreen.activeSelf ? "End screen: " + ui.levelCompleteText.text
			: ui.gameOverScreen.activeSelf ? "Game over. " + ui.causeOfDeathText.text : "No end screen");
		Console.WriteLine("Coins: " + PlayerPrefs.GetInt("Gold") + ", saved night: " + (PlayerPrefs.GetInt("Difficulty") + 1));
	}
}

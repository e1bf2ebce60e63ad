/*
 * Checks that after the program's entry point returns, level one was started and an end screen
 * shows with time stopped.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
	[Fact]
	public void S1_MenuToEndScreen()
	{
		Program.Main();

		UIManager ui = UIManager.Instance;
		Assert.NotNull(GameManager.Instance);
		Assert.Contains("Start Level 1", LANRIDORFlurry.Instance.Sent);
		// Either outcome passes, so the test does not depend on winning or losing.
		Assert.True(ui.levelCompleteScreen.activeSelf || ui.gameOverScreen.activeSelf);
		Assert.Equal(0f, Time.timeScale);
	}
}

/*
 * Covers entering and leaving a hideout and the hiding bar's blinking. The constructor loads the
 * game with an invincible player and picks the first floor-2 hideout. Walking near it starts an
 * entry of about 2 seconds, with controls off. PlayerTriggers then reports the hiding state until
 * Reveal starts an exit of about 2 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class HidingTests : SceneTest
{
	readonly HideoutScript hideout;

	public HidingTests()
	{
		LoadGame();
		PlayerBoosters.Instance.invincible_on = true;
		// hideouts2 holds transforms; the script sits on the same object.
		hideout = HideoutManager.Instance.hideouts2[0].GetComponent<HideoutScript>();
	}

	[Fact]
	public void G10_Hiding()
	{
		Assert.Single(HideoutManager.Instance.hideouts1);
		Assert.Single(HideoutManager.Instance.hideouts0);
		UIManager ui = UIManager.Instance;
		GameObject bar = GameManager.Instance.hidingBar.gameObject;
		PlayerTriggers triggers = PlayerTriggers.Instance;

		// The player faces yaw 300, and after entering the hideout the yaw must stay within 300 to
		// 360.
		Player.eulerAngles = new Vector3(0, 300, 0);
		// Standing 1.4 units on the -z side of the hideout triggers it.
		WalkTo(hideout.transform.position + new Vector3(0, 0, -1.4f));
		Assert.InRange(Player.eulerAngles.y, 300f, 360f);
		Assert.False(ui.mobileControl.activeSelf);
		Assert.True(bar.activeSelf);
		Assert.False(PlayerMovement.Instance.enabled);
		// isHiding is still false here because the entry is in progress.
		Assert.False(triggers.isHiding);
		Assert.Equal("hideout", EngineHost.LastPlayed(PlayerAudio.Instance.sounds).name);

		EngineHost.Run(2f);
		Assert.True(triggers.isHiding);
		Assert.Equal(hideout, triggers.placeOfHiding);
		Assert.Equal(hideout.transform.position, Player.position);
		Assert.True(ui.revealBtn.activeSelf);
		Assert.False(ui.mobileControl.activeSelf);
		Assert.True(ui.hud[0].activeSelf);
		EngineHost.Run(1f);
		// timeOfHiding counts the seconds spent hidden.
		Assert.InRange(triggers.timeOfHiding, 0.9f, 1.1f);

		triggers.Reveal();
		Assert.False(triggers.isHiding);
		// Reveal clears isHiding and disables the obstacle at once; the rest of the restore
		// finishes within 2.1 seconds.
		Assert.False(Player.GetComponent<NavMeshObstacle>().enabled);
		EngineHost.Run(2.1f);
		// The player ends 3 units on the -z side of the hideout, with movement, controller and
		// mobile controls back on.
		Assert.Equal(hideout.transform.position + new Vector3(0, 0, -3f), Player.position);
		Assert.True(PlayerMovement.Instance.enabled);
		Assert.True(Player.GetComponent<CharacterController>().enabled);
		Assert.True(triggers.gameObject.activeSelf);
		Assert.True(ui.mobileControl.activeSelf);
		Assert.False(ui.revealBtn.activeSelf);
		Assert.False(bar.activeSelf);
	}

	[Fact]
	public void G10_HidingWithMoveToCompleteEndsTheLevel()
	{
		// With moveToComplete set, entering a hideout starts level completion: red eyes appear
		// instead of the reveal button, and the completion screen follows 2.1 seconds later.
		PlayerTriggers.Instance.moveToComplete = true;
		WalkTo(hideout.transform.position + new Vector3(0, 0, -1.4f));
		EngineHost.Run(2f);
		Assert.True(UIManager.Instance.redEyes.activeSelf);
		Assert.False(UIManager.Instance.revealBtn.activeSelf);
		EngineHost.Run(2.1f);
		Assert.True(UIManager.Instance.levelCompleteScreen.activeSelf);
	}

	[Fact]
	public void G10_HidingBarBlinksUnderItsThreshold()
	{
		HidingBar bar = GameManager.Instance.hidingBar;
		bar.gameObject.SetActive(true);
		// A value of 0.005 makes the bar blink and 0.01 does not, so the threshold lies between
		// them. Blinking swaps to the blinking label and tweens its colour.
		bar.Value = 0.005f;
		Assert.False(bar.defaultLabel.gameObject.activeSelf);
		Assert.True(bar.blinkingLabel.gameObject.activeSelf);
		EngineHost.Run(0.7f);
		Color blinking = bar.blinkingLabel.color;
		// After 0.7 seconds the colour has left blinkColorOne, and it is still changing 0.2
		// seconds later.
		Assert.NotEqual(bar.blinkColorOne.g, blinking.g);
		EngineHost.Run(0.2f);
		Assert.NotEqual(blinking.g, bar.blinkingLabel.color.g);

		bar.Value = 0.01f;
		Assert.True(bar.defaultLabel.gameObject.activeSelf);
		Assert.False(bar.blinkingLabel.gameObject.activeSelf);
		blinking = bar.blinkingLabel.color;
		EngineHost.Run(0.2f);
		// Above the threshold the tween stops, so the colour stays frozen.
		Assert.Equal(blinking.g, bar.blinkingLabel.color.g);

		bar.Value = 0.005f;
		bar.Value = 0.005f;
		// Setting the low value twice must leave exactly one tween, because DOKill returns how
		// many it killed, so repeated sets do not stack tweens.
		Assert.Equal(1, bar.blinkingLabel.DOKill());
	}
}

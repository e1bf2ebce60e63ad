using System.Linq;
using UnityEngine;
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
		Vector3[] bots = { Object.FindObjectOfType<MonsterMind>().transform.position, Object.FindObjectOfType<AnimatronicMind>().transform.position };
		Vector3[] rooms = game.gameRooms.Select(r => r.transform.position).ToArray();
		Assert.All(bots, b => Assert.Contains(b, rooms));
		Assert.NotEqual(bots[0], bots[1]);
		Assert.Contains(Player.position, rooms);
		Assert.DoesNotContain(Player.position, bots);
		Assert.True(TutorialManager.Instance.startGameHint.activeSelf);
		Assert.Equal("Night 3", game.nightNumTxt.text);
		Assert.Equal("40", game.totalMoneys[0].text);
	}
}

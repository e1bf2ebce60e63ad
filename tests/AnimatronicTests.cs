/*
 * Exercises the animatronic bot, the pizza door, the greeting girl and monster audio by driving
 * the scene through EngineHost and asserting on logs, agent paths and component state. The
 * constructor loads the game at difficulty 1, removes the monster so only the animatronic acts,
 * and parks the player at a far point. The animatronic tests then advance simulated time with
 * EngineHost.Run or Step, move Player, and check how the bot reacts. The first child of the
 * animatronic is read as the sign of its aggression throughout.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class AnimatronicTests : SceneTest
{
	readonly AnimatronicMind animatronic;
	readonly NavMeshAgent agent;
	readonly GameObject rage;
	/// <summary>
	/// Far point the player is parked at, out of the animatronic's way; tests move the player back
	/// here to make it lose track of them.
	/// </summary>
	static readonly Vector3 away = new Vector3(0, 9, 40);

	public AnimatronicTests()
	{
		PlayerPrefs.SetInt("Difficulty", 1);
		LoadGame();
		// DestroyImmediate removes the monster at once, so it cannot move or log during the run
		// and only the animatronic's behaviour is observed.
		Object.DestroyImmediate(Object.FindObjectOfType<MonsterMind>().gameObject);
		animatronic = Object.FindObjectOfType<AnimatronicMind>();
		agent = animatronic.GetComponent<NavMeshAgent>();
		// The tests read this child's activeSelf as "the animatronic is aggressive".
		rage = animatronic.transform.GetChild(0).gameObject;
		Player.position = away;
	}

	[Fact]
	public void G12_Animatronic()
	{
		// Expected speed at difficulty 1, compared to three decimal places.
		Assert.Equal(1.32f, agent.speed, 3);
		EngineHost.Run(30f);
		// Each log line "to <room>" names a destination, and Substring(3) strips the "to " prefix.
		// Thirty seconds of roaming must reach every game room; order is ignored and Distinct
		// drops repeats.
		List<string> rooms = EngineHost.Logs.Where(l => l.StartsWith("to ")).Select(l => l.Substring(3)).ToList();
		Assert.Equal(GameManager.Instance.gameRooms.Select(r => r.name).OrderBy(n => n), rooms.Distinct().OrderBy(n => n));

		// Waits up to 3 seconds for a path, then puts the player at its end so the animatronic
		// walks into them.
		EngineHost.Run(3f, () => agent.hasPath);
		Player.position = agent.pathEndPosition;
		EngineHost.Run(30f, () => rage.activeSelf);
		Assert.True(rage.activeSelf);
		Assert.Contains("Animatronic saw player", EngineHost.Logs);
		Assert.Contains("Animatronic become agressive", EngineHost.Logs);
		// Invincibility keeps the chase going without a death, so the test can check that the path
		// end follows the player.
		PlayerBoosters.Instance.invincible_on = true;
		EngineHost.Run(1f);
		Assert.Equal(Player.position, agent.pathEndPosition);

		Player.position = away;
		// Rage still holds 2.5 seconds after the player leaves and is gone by 3.5 seconds, which
		// pins the give-up delay between those two times.
		EngineHost.Run(2.5f);
		Assert.True(rage.activeSelf);
		EngineHost.Run(1f);
		Assert.False(rage.activeSelf);
		Assert.Contains("Animatronic lost player", EngineHost.Logs);
	}

	[Fact]
	public void G12_OpensThePizzaDoorAheadWaitsAndClosesItBehind()
	{
		CubePizzaDoor door = Object.FindObjectOfType<CubePizzaDoor>();
		Animator doorAnim = door.GetComponent<Animator>();
		// Starts 3 units on the -x side and targets 5 units on the +x side, so the route crosses
		// the door.
		animatronic.transform.position = door.transform.position + new Vector3(-3, -0.6f, 0);
		agent.SetDestination(door.transform.position + new Vector3(5, -0.6f, 0));
		// The Animator's "Opened" parameter is set first; door.State only turns true later.
		EngineHost.Run(3f, () => Equals(EngineHost.Parameter(doorAnim, "Opened"), true));
		Assert.False(door.State);
		int held = 0;
		// Over 25 steps this counts frames where the door is not yet open and the animatronic did
		// not move, which shows it waits at the door.
		for (int i = 0; i < 25; i++)
		{
			Vector3 before = animatronic.transform.position;
			EngineHost.Step();
			if (!door.State && animatronic.transform.position == before) held++;
		}
		Assert.True(door.State);
		Assert.True(held > 0);

		// It then has to close the door within 6 seconds and end more than 1.5 units past it on
		// +x.
		EngineHost.Run(6f, () => !door.State);
		Assert.Contains("DOORCLOSE", EngineHost.Logs);
		Assert.False(door.State);
		Assert.True(animatronic.transform.position.x > door.transform.position.x + 1.5f);
	}

	[Fact]
	public void G12_SensorSendsItToThePlayerUnlessInvisible()
	{
		EngineHost.Run(3f, () => agent.hasPath);
		// A point 1.3 units behind the animatronic, so only its rear sensing can notice the player
		// there.
		Vector3 touch = animatronic.transform.position - animatronic.transform.forward * 1.3f;
		PlayerBoosters.Instance.invisible_on = true;
		WalkTo(touch, 0.05f);
		Assert.NotEqual(touch, agent.pathEndPosition);
		// Walking away first makes the second approach start from outside the sensed area again.
		WalkTo(away, 0.05f);

		PlayerBoosters.Instance.invisible_on = false;
		WalkTo(touch, 0.05f);
		// A visible player is sensed, and the path is redirected to the exact spot.
		Assert.Equal(touch, agent.pathEndPosition);
		Assert.Contains("Animatronic sensed player", EngineHost.Logs);
	}

	[Fact]
	public void G12_InvisiblePlayerIsNotChased()
	{
		PlayerBoosters.Instance.invisible_on = true;
		EngineHost.Run(3f, () => agent.hasPath);
		Player.position = agent.pathEndPosition;
		// Fifteen seconds at the path end must not make an invisible player trigger rage.
		EngineHost.Run(15f);
		Assert.False(rage.activeSelf);
		Assert.DoesNotContain("Animatronic become agressive", EngineHost.Logs);
	}

	[Fact]
	public void G13_PizzaDoor()
	{
		CubePizzaDoor door = Object.FindObjectOfType<CubePizzaDoor>();
		// Toggling sets the Animator parameter at once, but State only flips between 0.18 and 0.22
		// seconds later.
		door.SwitchOpened();
		Assert.Equal(true, EngineHost.Parameter(door.GetComponent<Animator>(), "Opened"));
		Assert.False(door.State);
		EngineHost.Run(0.18f);
		Assert.False(door.State);
		EngineHost.Run(0.04f);
		Assert.True(door.State);
	}

	[Fact]
	public void G14_Greeting()
	{
		GirlGreetSpecial girl = Object.FindObjectOfType<GirlGreetSpecial>();
		DoorScript door = DoorsManager.Instance.doors1.First(d => !d.locked);
		// A bot opens the door first, so the greeting has an open door to close.
		door.BotTrigger(true);
		// Stops 1.4 units short of the girl.
		WalkTo(girl.transform.position, 1.4f);
		Assert.False(girl.GetComponent<AudioSource>().isPlaying);
		Assert.True(door.isOpened);
		// Within 0.2 seconds the girl's audio starts and the door closes with its "door close"
		// clip.
		EngineHost.Run(0.2f);
		Assert.True(girl.GetComponent<AudioSource>().isPlaying);
		Assert.False(door.isOpened);
		Assert.Equal("door close", EngineHost.LastPlayed(door.doorNegative.GetComponent<AudioSource>()).name);
		// When the door is reopened, it is still open after 2 seconds, so the greeting does not
		// close it a second time in that span.
		door.BotTrigger(true);
		EngineHost.Run(2f);
		Assert.True(door.isOpened);
	}

	[Fact]
	public void G16_MonsterSounds()
	{
		MonsterAudio audio = GameManager.Instance.botPrefabs[0].GetComponent<MonsterAudio>();
		// A copy of the first bot prefab is made so its audio can be driven directly.
		audio = Object.Instantiate(audio.gameObject, Vector3.zero, Quaternion.identity).GetComponent<MonsterAudio>();
		var moanSteps = new List<int>();
		var moans = new HashSet<string>();
		AudioClip last = null;
		for (int step = 1; step <= 200; step++)
		{
			// Steps 1 to 100 use the normal monster and steps 101 to 200 the big one.
			audio.isBigMonster = step > 100;
			audio.PlayFootStep();
			AudioClip clip = EngineHost.LastPlayed(audio.footstep);
			// Consecutive footsteps never repeat a clip, and each clip comes from the set that
			// matches the current size.
			Assert.NotEqual(last, clip);
			Assert.Contains(clip, audio.isBigMonster ? audio.footstepsBig : audio.footstepsNormal);
			last = clip;
			if (EngineHost.LastPlayed(audio.mouth) == null) continue;
			moanSteps.Add(step);
			moans.Add(EngineHost.LastPlayed(audio.mouth).name);
			// After each moan a new mouth AudioSource is added, so LastPlayed stays null until the
			// next moan; this is how moans are tied to steps.
			audio.mouth = audio.gameObject.AddComponent<AudioSource>();
		}
		// The first moan's step counts as the first gap, then the differences between moans; each
		// must be 12 to 15. Moans at steps 13, 27 and 40 give gaps 13, 14 and 13.
		Assert.All(moanSteps.Zip(moanSteps.Skip(1), (a, b) => b - a).Prepend(moanSteps[0]), n => Assert.InRange(n, 12, 15));
		// Over 200 steps both moan clips must occur, and no other.
		Assert.Equal(new[] { "moan", "moan 2" }, moans.OrderBy(n => n));
	}
}

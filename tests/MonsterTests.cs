/*
 * Tests the patrolling monster alone: the constructor destroys the animatronic and parks the
 * player far away. Greet switches the monster's brain on by approaching it from behind and
 * stepping away. Tests then move the player, play player sounds or trigger doors, and read the
 * NavMeshAgent's speed and path end to tell patrolling at patrolSpeed from chasing at chaseSpeed.
 * The last test sets private nurse state through reflection.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class MonsterTests : SceneTest
{
	readonly MonsterMind brain;
	readonly NavMeshAgent agent;

	public MonsterTests()
	{
		LoadGame();
		Object.DestroyImmediate(Object.FindObjectOfType<AnimatronicMind>().gameObject);
		brain = Object.FindObjectOfType<MonsterMind>();
		agent = brain.GetComponent<NavMeshAgent>();
		Player.position = new Vector3(0, 9, 40);
	}

	/// <summary>The player greets the monster from behind, which turns its brain on.</summary>
	void Greet()
	{
		// Yaw 180 faces -z, so the approach from +z 1.2 comes from behind.
		brain.transform.rotation = Quaternion.Euler(0, 180, 0);
		WalkTo(brain.transform.position + new Vector3(0, 0, 1.2f));
		WalkTo(new Vector3(0, 9, 40));
	}

	[Fact]
	public void G11_Monster()
	{
		MonsterGreet greet = brain.GetComponent<MonsterGreet>();
		// Without inCharge, Trigger leaves the brain disabled.
		greet.inCharge = false;
		greet.Trigger();
		Assert.False(brain.enabled);
		greet.inCharge = true;
		Greet();
		Assert.True(brain.enabled);
		Assert.False(greet.enabled);
		Assert.Equal(brain.patrolSpeed, agent.speed);
		Assert.True(agent.hasPath);
		var points = DoorsManager.Instance.doors2.Select(d => d.transform.position).Concat(KeysManager.Instance.keys2.Select(k => k.transform.position))
			.Concat(HideoutManager.Instance.hideouts2.Select(h => h.position));
		// The first patrol target is a floor-2 door, key or hideout position.
		Assert.Contains(agent.pathEndPosition, points);

		Vector3 way = agent.pathEndPosition - brain.transform.position;
		// The player is put on the way to the target at half the distance, clamped to 2 to 4
		// units: a target 10 away gives 4, and one 3 away gives 2.
		Player.position = brain.transform.position + way.normalized * Mathf.Clamp(way.magnitude / 2, 2f, 4f);
		float chaseSpeed = 0;
		// Records the speed whenever it equals chaseSpeed, until the player is caught.
		EngineHost.Run(20f, () => { if (agent.speed == brain.chaseSpeed) chaseSpeed = agent.speed; return !PlayerMovement.Instance.enabled; });
		Assert.Equal(brain.chaseSpeed, chaseSpeed);
		Assert.False(PlayerMovement.Instance.enabled);
		Assert.True(brain.watchOnMe);
		Assert.Equal("Neighbour reached you", UIManager.Instance.causeOfDeathText.text);
	}

	[Fact]
	public void G11_DoorsOpenBeforeTheMonster()
	{
		Greet();
		DoorScript door = DoorsManager.Instance.doors2.First(d => !d.locked);
		// Placed 1.5 units in front of an unlocked door, the monster has it open one step later,
		// with "door open" on doorPositive.
		brain.transform.position = door.transform.position + door.transform.forward * 1.5f;
		EngineHost.Step();
		Assert.True(door.isOpened);
		Assert.Equal("door open", EngineHost.LastPlayed(door.doorPositive.GetComponent<AudioSource>()).name);
	}

	[Fact]
	public void G11_HearsThePlayersOwnSoundsNearby()
	{
		Greet();
		// A sound 1 unit beyond noticeSoundDistance is not heard. One inside it is not heard with
		// the silent booster on; without the booster the monster chases to the player's position.
		Player.position = brain.transform.position + new Vector3(0, 0, brain.noticeSoundDistance + 1);
		PlayerAudio.Instance.PlayKeyPickUp();
		Assert.Equal(brain.patrolSpeed, agent.speed);

		Player.position = brain.transform.position + new Vector3(0, 0, brain.noticeSoundDistance - 1);
		PlayerBoosters.Instance.silent_on = true;
		PlayerAudio.Instance.PlayHideout();
		Assert.Equal(brain.patrolSpeed, agent.speed);

		PlayerBoosters.Instance.silent_on = false;
		PlayerAudio.Instance.PlayKeyPickUp();
		Assert.Equal(brain.chaseSpeed, agent.speed);
		Assert.Equal(Player.position, agent.pathEndPosition);
	}

	[Fact]
	public void G11_DoorOpenedWhileRestingIsChased()
	{
		brain.chanceToOpenDoorWhilePatroling = 0f;
		Greet();
		Animator anim = brain.GetComponent<Animator>();
		// Waits until, after 120 seconds, the monster stands still (Animator "Walking" false).
		EngineHost.Run(300f, () => Time.timeSinceLevelLoad > 120f && Equals(EngineHost.Parameter(anim, "Walking"), false));
		// The farthest unlocked floor-2 door is closed by a bot and then opened by the player;
		// within 2.1 seconds the monster chases toward that door.
		DoorScript door = DoorsManager.Instance.doors2.Where(d => !d.locked).OrderBy(d => Vector3.Distance(d.transform.position, brain.transform.position)).Last();
		door.BotTrigger(false);
		door.PlayerTrigger();
		EngineHost.Run(2.1f);
		Assert.Equal(brain.chaseSpeed, agent.speed);
		Assert.Equal(door.transform.position, agent.pathEndPosition);
	}

	[Fact]
	public void G11_PatrolFindsOnlyAPlayerHiddenTooLong()
	{
		Greet();
		// A reveal chance of 1 makes discovery certain once the hiding time is exceeded.
		brain.chanceToRevealHidingPlayer = 1f;
		HideoutScript hideout = HideoutManager.Instance.hideouts2[0].GetComponent<HideoutScript>();
		WalkTo(hideout.transform.position + new Vector3(0, 0, -1.4f), 2.1f);
		Assert.True(PlayerTriggers.Instance.isHiding);

		// Placed right next to the hideout early on, the monster leaves the player unharmed.
		brain.transform.position = hideout.transform.position + new Vector3(0, 0, -1.8f);
		EngineHost.Step();
		Assert.Equal("", UIManager.Instance.causeOfDeathText.text);

		// The monster patrols on its own until it walks into the hideout again, the player hidden
		// longer than maxPlayerHidingTime by then.
		Vector3 destination = Vector3.zero;
		float speed = 0;
		EngineHost.Run(600f, () =>
		{
			destination = agent.pathEndPosition;
			speed = agent.speed;
			return UIManager.Instance.causeOfDeathText.text != "";
		});
		// Discovery must happen at patrolSpeed with the hideout as the path end, and only after
		// timeOfHiding exceeds maxPlayerHidingTime.
		Assert.StartsWith("monster discovered your hideout", UIManager.Instance.causeOfDeathText.text);
		Assert.True(PlayerTriggers.Instance.timeOfHiding > brain.maxPlayerHidingTime);
		Assert.Equal(hideout.transform.position, destination);
		Assert.Equal(brain.patrolSpeed, speed);
	}

	[Fact]
	public void G11_NurseReturnsToTheHideout()
	{
		brain.iAmNurse = true;
		brain.chanceToOpenDoorWhilePatroling = 0f;
		Greet();
		Transform hideout = HideoutManager.Instance.hideouts2[0];
		// Writes private MonsterMind fields by name, so these strings must match the field names.
		void Set(string field, object value) { typeof(MonsterMind).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(brain, value); }
		// A state array ending in false, the hideout and a timer near zero make the nurse head
		// back to the hideout within 0.1 seconds.
		Set("nurseStates", new[] { true, true, true, true, false });
		Set("realHideoutInsideThisRoom", hideout);
		Set("tenSecondsTimer", 0.05f);
		EngineHost.Run(0.1f);
		Assert.Equal(hideout.position, agent.pathEndPosition);
	}
}

/*
 * Checks the house: doors, locks and keys per floor, which floors are drawn, flickering lamps, and
 * the minimap and full map. The constructor loads the game with an invincible player. WalkInto
 * goes to a far point first and then one unit in front of the target, so each call touches the
 * target anew. Door outcomes are read from the last clip played on the door's doorNegative
 * AudioSource.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HouseTests : SceneTest
{
	public HouseTests()
	{
		LoadGame();
		PlayerBoosters.Instance.invincible_on = true;
	}

	static void WalkInto(Component target)
	{
		// The detour leaves the target's reach first, so a second WalkInto counts as a new touch.
		WalkTo(new Vector3(40, 0, 40));
		WalkTo(target.transform.position + target.transform.forward);
	}

	static string Sound(DoorScript door) { return EngineHost.LastPlayed(door.doorNegative.GetComponent<AudioSource>()).name; }

	[Fact]
	public void G6_Doors()
	{
		DoorsManager doors = DoorsManager.Instance;
		DoorScript door = doors.doors2.First(d => !d.locked);
		Transform opened = null;
		// The listener records the transform of the last opened door; it must fire on open and not
		// on close.
		doors.AddListenerDoorOpen(t => opened = t);

		WalkInto(door);
		Assert.True(door.isOpened);
		Assert.Equal("door open", Sound(door));
		Assert.Equal(door.transform, opened);
		EngineHost.Run(1f);
		// An open door swings its leaves 85 degrees: the negative leaf to 275 and the positive
		// leaf to 85, within two decimals.
		Assert.Equal(360f - 85f, door.doorNegative.localRotation.eulerAngles.y, 2);
		Assert.Equal(85f, door.doorPositive.localRotation.eulerAngles.y, 2);

		opened = null;
		WalkInto(door);
		Assert.False(door.isOpened);
		Assert.Equal("door close", Sound(door));
		Assert.Null(opened);
		EngineHost.Run(1f);
		Assert.Equal(0f, door.doorPositive.localRotation.eulerAngles.y, 2);

		// lockedForever blocks the player's touch and the bot's too, so BotTrigger returns false.
		door.lockedForever = true;
		WalkInto(door);
		Assert.False(door.isOpened);
		Assert.Equal("locked door", Sound(door));
		Assert.False(door.BotTrigger(true));

		door.lockedForever = false;
		// BotTrigger(true) opens the door, and a Trigger after it still leaves it open.
		// BotTrigger(false) closes it with "door close", and the next Trigger opens it.
		Assert.True(door.BotTrigger(true));
		Assert.True(door.isOpened);
		door.Trigger();
		Assert.True(door.isOpened);
		Assert.True(door.BotTrigger(false));
		Assert.False(door.isOpened);
		Assert.Equal("door close", Sound(door));
		door.Trigger();
		Assert.True(door.isOpened);
	}

	[Fact]
	public void G6_LockedDoorBeforeAndAfterItsKey()
	{
		// The floor door starts locked; touching it plays "locked door" and shows the locked
		// message and hint.
		DoorScript stairs = DoorsManager.Instance.doors2.First(d => d.floorDoor);
		WalkInto(stairs);
		Assert.False(stairs.isOpened);
		Assert.Equal("locked door", Sound(stairs));
		Assert.True(GameManager.Instance.msgDoorLocked.activeSelf);
		Assert.True(TutorialManager.Instance.doorLockedHint.activeSelf);

		// Walking onto its opensMe key picks the key up, and the next touch unlocks and opens the
		// door.
		WalkTo(stairs.opensMe.transform.position);
		WalkInto(stairs);
		Assert.False(stairs.locked);
		Assert.True(stairs.isOpened);
		Assert.True(GameManager.Instance.msgDoorUnlocked.activeSelf);
		Assert.Equal("door open", Sound(stairs));
	}

	[Fact]
	public void G7_KeysAndLocks()
	{
		KeysManager keys = KeysManager.Instance;
		DoorsManager doors = DoorsManager.Instance;
		// Floors 2, 1 and 0 are checked in turn. On each, exactly two keys are active, each with
		// one child. One door is the floor or game door and one other door is locked. They need
		// different placed keys, and the last door's key lies in the locked room's keyInRoom.
		var floors = new[] { (keys.keys2, doors.doors2), (keys.keys1, doors.doors1), (keys.keys0, doors.doors0) };
		foreach (var (floorKeys, floorDoors) in floors)
		{
			KeyScript[] placed = floorKeys.Where(k => k.gameObject.activeSelf).ToArray();
			Assert.Equal(2, placed.Length);
			Assert.All(placed, k => Assert.Equal(1, k.transform.childCount));
			DoorScript last = floorDoors.Single(d => d.floorDoor || d.gameDoor);
			DoorScript room = floorDoors.Single(d => d.locked && d != last);
			Assert.True(last.locked);
			Assert.Contains(last.opensMe, placed);
			Assert.Contains(room.opensMe, placed);
			Assert.NotEqual(last.opensMe, room.opensMe);
			Assert.Contains(last.opensMe, room.transform.parent.GetComponent<RoomScript>().keyInRoom);
		}
		// The game door on floor 0 is locked too.
		Assert.True(doors.doors0.Single(d => d.gameDoor).locked);

		// Picking up the locked room door's key on floor 2 hides it and plays "key pick-up"; the
		// door then opens on touch.
		DoorScript roomDoor = doors.doors2.Single(d => d.locked && !d.floorDoor);
		KeyScript key = roomDoor.opensMe;
		WalkTo(key.transform.position);
		Assert.True(key.isPickedUp);
		Assert.False(key.gameObject.activeSelf);
		Assert.Equal("key pick-up", EngineHost.LastPlayed(PlayerAudio.Instance.sounds).name);
		WalkInto(roomDoor);
		Assert.True(roomDoor.isOpened);
	}

	[Fact]
	public void G8_FloorsShown()
	{
		FloorsManager floors = FloorsManager.Instance;
		// A floor counts as shown when its first renderer is enabled and it has a LampLight; it
		// counts as dark when both are absent.
		bool Shown(int f) { return floors.floors[f].GetComponentInChildren<Renderer>().enabled && floors.floors[f].GetComponentInChildren<LampLight>() != null; }
		bool Dark(int f) { return !floors.floors[f].GetComponentInChildren<Renderer>().enabled && floors.floors[f].GetComponentInChildren<LampLight>() == null; }
		Assert.True(Shown(2) && Shown(1) && Dark(0));

		// Reaching the floor0 trigger shows floors 0 and 1 and darkens floor 2, the reverse of the
		// start.
		WalkTo(Object.FindObjectsOfType<FloorTrigger>().Single(t => t.floor0).transform.position);
		Assert.True(Shown(0) && Shown(1) && Dark(2));
	}

	[Fact]
	public void G9_Lamps()
	{
		LampLight lamp = FloorsManager.Instance.floors[2].GetComponentInChildren<LampLight>();
		float start = Time.unscaledTime;
		// Waits for the light to come on; it must do so between 10 and 40.1 seconds of unscaled
		// time.
		EngineHost.Run(41f, () => lamp.targetLight.enabled);
		float off = Time.unscaledTime - start;
		Assert.InRange(off, 10f, 40.1f);

		int sparkles = 0;
		bool wasOn = false;
		start = Time.unscaledTime;
		// For about 5.1 seconds this counts off-to-on switches and checks at each step that the
		// material matches the light. It expects 3 to 5 sparkles and the lamp off at the end.
		for (; Time.unscaledTime - start < 5.1f; EngineHost.Step())
		{
			bool on = lamp.targetLight.enabled;
			Assert.Equal(on ? lamp.lampOn : lamp.lampOff, lamp.lampRenderer.material);
			if (on && !wasOn) sparkles++;
			wasOn = on;
		}
		Assert.InRange(sparkles, 3, 5);
		Assert.False(lamp.targetLight.enabled);
		Assert.Equal(lamp.lampOff, lamp.lampRenderer.material);
	}

	[Fact]
	public void G15_MinimapAndMap()
	{
		// Loading the scene must not log any line that starts with "Error".
		Assert.DoesNotContain(EngineHost.Logs, l => l.StartsWith("Error"));
		MinimapManager minimap = MinimapManager.Instance;
		MonsterMind monster = Object.FindObjectOfType<MonsterMind>();
		Assert.False(minimap.minimapEnemyImage.gameObject.activeSelf);
		// The greeting shows the enemy marker; ResetPath stops the monster so its position stays
		// fixed for the checks.
		monster.GetComponent<MonsterGreet>().Trigger();
		Assert.True(minimap.minimapEnemyImage.gameObject.activeSelf);
		monster.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
		Assert.True(minimap.mmFloor2.activeSelf && !minimap.mmFloor1.activeSelf && !minimap.mmFloor0.activeSelf);

		WalkTo(new Vector3(16, 9, -6));
		Assert.True(minimap.minimapEnemyImage.enabled);
		MinimapScript layer = minimap.mmFloor2.GetComponent<MinimapScript>();
		Vector3 enemy = monster.transform.position;
		// With the player at x 16, z -6, the floor-2 layer sits at (4, -24). The enemy icon sits
		// at the monster's offset from the player times -4.
		Assert.Equal(new Vector2(1 * 4, -6 * 4), ((RectTransform)layer.transform).anchoredPosition);
		Assert.Equal(new Vector2(-(enemy.x - 16) * 4, -(enemy.z + 6) * 4), layer.enemyRect.anchoredPosition);

		// Going down to y 5 switches the minimap to floor 1 and hides the enemy icon. The
		// monster's route points become floor 1's doors, keys and hideouts, in that order.
		WalkTo(new Vector3(16, 5, -6));
		Assert.True(minimap.mmFloor1.activeSelf && !minimap.mmFloor2.activeSelf);
		Assert.False(minimap.minimapEnemyImage.enabled);
		var floor1 = DoorsManager.Instance.doors1.Select(d => d.transform).Concat(KeysManager.Instance.keys1.Select(k => k.transform))
			.Concat(HideoutManager.Instance.hideouts1);
		Assert.Equal(floor1, monster.allThePossibleRoutePoints);

		GameObject mapObject = mapcontroller.Instance.marksParent.parent.gameObject;
		mapObject.SetActive(true);
		MapManager map = mapObject.GetComponent<MapManager>();
		Assert.Equal(minimap.mmFloor1.GetComponent<Image>().sprite, map.mapImage.sprite);
		// The full map shows the floor-1 image, and the player marker sits at (-4, 24), the
		// negated layer offset.
		Assert.Equal(new Vector2(-1 * 4, 6 * 4), map.mapPlayer.anchoredPosition);

		Image mark = mapcontroller.Instance.marksParent.GetComponentInChildren<Image>();
		Vector3 exit = DoorsManager.Instance.doors2.Single(d => d.floorDoor).transform.position;
		Assert.Equal("exit mark", mark.sprite.name);
		// The exit mark uses the same scale of 4 per unit with an x offset of 15: (-(x-15)*4,
		// -z*4).
		Assert.Equal(new Vector2(-(exit.x - 15) * 4, -exit.z * 4), ((RectTransform)mark.transform).anchoredPosition);
	}
}

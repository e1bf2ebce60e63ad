/*
 * Builds the menu and game scenes as object trees and registers each with EngineHost under the
 * name that LoadScene takes. Small helpers make plain or UI objects, labels, colliders with a
 * radius, and blank named assets. Set writes private fields by reflection where no public field
 * exists. BuildGame lays out three floors, each with three rooms, a lamp, one wardrobe and a floor
 * door, then builds the player, the HUD canvas and the managers, and wires each manager to those
 * objects. The monster and animatronic prefabs are made last and handed to GameManager as bot
 * prefabs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The "Menu" and "game" scenes, built in code with the fields a scene sets, as the engine would
/// load them. Art is blank: clips, materials and sprites are named and hold nothing.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// The key must match the name given to EngineHost.LoadScene exactly, and this one is
		// lowercase.
		EngineHost.Register("Menu", BuildMenu);
		EngineHost.Register("game", BuildGame);
	}

	/// <summary>
	/// Coordinates are local to the parent, since SetParent keeps no world position. For example,
	/// Obj("Lamp", floor, 15, 2, 0) on floor 1, which sits at y 5, lands at world (15, 7, 0). A
	/// null parent leaves the object at the root.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var g = new GameObject(name);
		if (parent) g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, z);
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// Adds RectTransform when the object is made, which is why later lines can cast its transform
	/// to RectTransform; the position is left at its default.
	/// </summary>
	static GameObject Ui(string name, Transform parent, bool active = true)
	{
		var g = new GameObject(name, typeof(RectTransform));
		g.transform.SetParent(parent, false);
		g.SetActive(active);
		return g;
	}

	static Text Label(string name, Transform parent, string text = "", bool active = true)
	{
		var label = Ui(name, parent, active).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Collider Col(GameObject g, float radius, bool trigger = false)
	{
		var c = g.AddComponent<Collider>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	/// <summary>
	/// A blank asset that carries only its name.
	/// </summary>
	static T Asset<T>(string name) where T : Object, new() { return new T { name = name }; }

	/// <summary>A private serialized field, as the scene sets it.</summary>
	static void Set(object target, string field, object value)
	{
		// Looks only at non-public instance fields of the target's runtime type. A misspelled name
		// makes GetField return null, and SetValue then throws.
		target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
	}

	static void BuildMenu()
	{
		var canvas = Obj("Canvas");
		var styles = canvas.AddComponent<TextStylesBase>();
		// Five styles, one for each value 0 to 4 of TextStyleType: sizes fall by 10 from 60 to 20,
		// and only the first has an outline.
		styles.styles = Enumerable.Range(0, 5).Select(i => new TStyle { type = (TextStyleType)i, textSize = 60 - 10 * i, textColor = new Color(1, 1, 1), useOutline = i == 0, outlineOffset = new Vector2(2, -2), shadowOffset = new Vector2(1, -1) }).ToArray();
		Label("Title", canvas.transform, "Night in the house").gameObject.AddComponent<TextStyle>().type = TextStyleType.big;

		// All three screens start hidden. Index 0 is the main screen, 1 the levels and 2 the shop,
		// and the lines below rely on that order.
		GameObject[] screens = new[] { "Main screen", "Levels screen", "Shop screen" }.Select(n => Ui(n, canvas.transform, false)).ToArray();
		var menu = Obj("Menu").AddComponent<MenuManager>();
		menu.screens = screens;
		menu.totalMoneys = new[] { Label("Coins", screens[0].transform), Label("Coins", screens[2].transform) };
		var levels = Ui("Level panel", screens[1].transform);
		levels.AddComponent<SwipePanelLevel>().leftBorderX = -600;
		// Each lock is made under its button, so levelLocks[i] belongs to levelButtons[i] for the
		// three levels.
		menu.levelButtons = Enumerable.Range(1, 3).Select(i => Ui("Level " + i, levels.transform).AddComponent<Button>()).ToArray();
		menu.levelLocks = menu.levelButtons.Select(b => Ui("Lock", b.transform)).ToArray();
		var back = Ui("Back button", canvas.transform);
		var showHide = canvas.AddComponent<ShowHide>();
		// ShowHide is given only the levels and shop screens, together with the single back
		// button.
		showHide.menu = new[] { screens[1], screens[2] };
		showHide.btns = new[] { back };
		var resizer = canvas.AddComponent<Resizer>();
		resizer.btn = new[] { Ui("Start button", screens[0].transform), Ui("Shop button", screens[0].transform) };
		resizer.btn[1].transform.position = new Vector3(300, -100, 0);
		canvas.AddComponent<SimpleSwipe>();

		canvas.AddComponent<CheatActivator>().cheats = new[] { Ui("Cheat money", screens[0].transform), Ui("Cheat reset", screens[0].transform) };
		var daily = Ui("Daily reward", screens[0].transform).AddComponent<DailyReward>();
		daily.dayImages = Enumerable.Range(1, 7).Select(i => Ui("Day " + i, daily.transform).AddComponent<Image>()).ToArray();
		// Image i gets the sprite named day i+1, which matches its object's name.
		for (int i = 0; i < 7; i++) daily.dayImages[i].sprite = Asset<Sprite>("day " + (i + 1));
		daily.todayImage = Ui("Today", daily.transform).AddComponent<Image>();

		var rate = Ui("Rate", screens[0].transform).AddComponent<RateAs>();
		// Stars on start hidden and stars off start shown, so the rating shows zero stars until it
		// is set.
		rate.starsOn = Enumerable.Range(1, 5).Select(i => Ui("Star on " + i, rate.transform, false)).ToArray();
		rate.starsOff = Enumerable.Range(1, 5).Select(i => Ui("Star off " + i, rate.transform)).ToArray();
		Ui("YouTube button", screens[0].transform).AddComponent<ButtonYouTube>();

		var loading = Ui("Loading panel", canvas.transform);
		// The panel is both the holder of the component and the panel it controls.
		loading.AddComponent<LANRIDORLoading>().loadingPanel = loading;
		var anim = Label("Loading text", loading.transform).gameObject.AddComponent<LoadingAnim>();
		anim.texts = new[] { "Loading", "Loading.", "Loading.." };
	}

	static void BuildGame()
	{
		// The layer index is looked up by name, and every door and the pizza door are put on it.
		int doorsLayer = EngineHost.Layer("doors");
		var floors = new GameObject[3];
		var hideouts = new Transform[3];
		var gameRooms = new List<RoomScript>();
		DoorScript exitMarked = null;
		for (int f = 0; f < 3; f++)
		{
			// Floors stack 4 units apart: floor 0 at y 1, floor 1 at y 5 and floor 2 at y 9.
			GameObject floor = floors[f] = Obj("Floor " + f, null, 0, 4 * f + 1, 0);
			Obj("Walls", floor.transform).AddComponent<Renderer>();
			var lamp = Obj("Lamp", floor.transform, 15, 2, 0).AddComponent<LampLight>();
			lamp.targetLight = lamp.gameObject.AddComponent<Light>();
			lamp.lampRenderer = lamp.gameObject.AddComponent<Renderer>();
			lamp.lampOn = Asset<Material>("lamp on");
			lamp.lampOff = Asset<Material>("lamp off");
			hideouts[f] = Obj("Hideouts", floor.transform).transform;
			for (int r = 0; r < 3; r++)
			{
				// Rooms sit at local x 0, 10 and 20, and each room's door is 3 units toward -z
				// from the room.
				var room = Obj("Room " + f + "." + r, floor.transform, 10 * r).AddComponent<RoomScript>();
				DoorScript door = Door("Door " + f + "." + r, room.transform, 0, -3, doorsLayer);
				room.doorInRoom = new[] { door };
				room.keyInRoom = new[] { -2f, 2f }.Select(x =>
				{
					var key = Obj("Key spot", room.transform, x, 0, 2).AddComponent<KeyScript>();
					Col(key.gameObject, 0.4f);
					// Both fields of a key share one array, which holds only its own room's door.
					key.pathFromOperatingRoom = key.doorWithOneRoomWithKey = new[] { door };
					return key;
				}).ToArray();
				// Only the top floor's three rooms are handed to GameManager as game rooms.
				if (f == 2) gameRooms.Add(room);
				// Only the middle room of each floor gets a wardrobe. It sits under the floor's
				// Hideouts holder at x 10, which is that room's own x, and its nearest door is
				// that room's door.
				if (r != 1) continue;
				var hideout = Obj("Wardrobe " + f, hideouts[f], 10, 0, 4).AddComponent<HideoutScript>();
				Col(hideout.gameObject, 1f);
				hideout.nearestDoor = door;
				hideout.routeIn = Route(hideout.transform, "Route in", -1.5f, 0f);
				hideout.routeOut = Route(hideout.transform, "Route out", -1.5f, -3f);
			}
			// Floor 0's door is the exit and has gameDoor set. Floors 1 and 2 get stairs doors
			// with floorDoor set. All three sit at local (30, 0, -6).
			DoorScript floorDoor = Door(f == 0 ? "Exit door" : "Stairs door " + f, floor.transform, 30, -6, doorsLayer, f == 0, f != 0);
			// This is why the map mark added below goes on floor 2's stairs door.
			if (f == 2) exitMarked = floorDoor;
			// Floor triggers stand 4 units past the floor door, on floors 0 and 1 only. Floor 0's
			// trigger sets floor0 and floor1; floor 1's sets floor1 and floor2.
			if (f < 2)
			{
				var floorTrigger = Obj("Floor trigger " + f, floor.transform, 34, 0, -6).AddComponent<FloorTrigger>();
				Col(floorTrigger.gameObject, 0.5f, true);
				floorTrigger.floor0 = f == 0;
				floorTrigger.floor1 = true;
				floorTrigger.floor2 = f == 1;
			}
		}
		// The girl stands on floor 1 at world (15, 5, -6), with a trigger collider of radius 0.5.
		var girl = Obj("Girl", floors[1].transform, 15, 0, -6);
		girl.AddComponent<GirlGreetSpecial>();
		girl.AddComponent<AudioSource>().clip = Asset<AudioClip>("girl greeting");
		Col(girl, 0.5f, true);
		var pizzaDoor = Obj("Pizza door", floors[2].transform, 5, 0.6f, 0);
		pizzaDoor.layer = doorsLayer;
		pizzaDoor.AddComponent<Animator>();
		pizzaDoor.AddComponent<CubePizzaDoor>();
		Col(pizzaDoor, 0.6f);
		exitMarked.gameObject.AddComponent<MapMark>().MarkSprite = Asset<Sprite>("exit mark");

		// The player starts at the root at y 9, the height of floor 2, and at z -6, the same z as
		// the floor doors.
		var player = Obj("Player", null, 0, 9, -6);
		player.tag = "Player";
		player.AddComponent<CharacterController>().radius = 0.4f;
		player.AddComponent<NavMeshObstacle>();
		player.AddComponent<PlayerMovement>();
		player.AddComponent<PlayerBoosters>();
		var playerAudio = player.AddComponent<PlayerAudio>();
		playerAudio.sounds = player.AddComponent<AudioSource>();
		playerAudio.levelComplete = Asset<AudioClip>("level complete");
		playerAudio.hideout = Asset<AudioClip>("hideout");
		playerAudio.music = Obj("Music", player.transform).AddComponent<AudioSource>();
		playerAudio.music.clip = Asset<AudioClip>("night music");
		playerAudio.music.Play();
		// Tagged MainCamera so that Camera.main, which PlayerMovement uses to turn the view, finds
		// it.
		var camera = Obj("Camera", player.transform, 0, 0.6f, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// PlayerTriggers sits beside this trigger collider on a child of the player, so its
		// OnTriggerEnter receives whatever this collider touches.
		var triggers = Obj("Triggers", player.transform);
		Col(triggers, 0.5f, true);
		triggers.AddComponent<PlayerTriggers>();

		var canvas = Obj("Canvas");
		var topBar = Ui("Top bar", canvas.transform);
		var mobileControl = Ui("Mobile control", canvas.transform);
		var minimap = Ui("Minimap", canvas.transform);
		// One enemy icon, hidden at first, is shared by all three floor layers of the minimap.
		var enemyIcon = Ui("Enemy icon", minimap.transform, false);
		var minimapManager = minimap.AddComponent<MinimapManager>();
		minimapManager.minimapEnemyImage = enemyIcon.AddComponent<Image>();
		// Floor 1, at y 5, lies between these two heights.
		minimapManager.topYFloor1 = 7;
		minimapManager.bottomYFloor1 = 3;
		GameObject[] layers = Enumerable.Range(0, 3).Select(f =>
		{
			var layer = Ui("Minimap floor " + f, minimap.transform, false);
			layer.AddComponent<Image>().sprite = Asset<Sprite>("floor " + f + " map");
			var scroll = layer.AddComponent<MinimapScript>();
			// Uses the same scale and centre x as the mapcontroller set below, so the minimap and
			// the map place the same world point alike.
			scroll.pxForUnityMeter = 4;
			scroll.mapCenterX = 15;
			scroll.minimapEnemy = enemyIcon;
			scroll.enemyRect = (RectTransform)enemyIcon.transform;
			return layer;
		}).ToArray();
		minimapManager.mmFloor0 = layers[0];
		minimapManager.mmFloor1 = layers[1];
		minimapManager.mmFloor2 = layers[2];
		var map = Ui("Map", canvas.transform, false);
		var mapManager = map.AddComponent<MapManager>();
		mapManager.mapImage = Ui("Map image", map.transform).AddComponent<Image>();
		mapManager.mapPlayer = (RectTransform)Ui("Map player", map.transform).transform;
		mapManager.mmManager = minimapManager;
		var hidingBar = Ui("Hiding bar", canvas.transform, false).AddComponent<HidingBar>();
		Ui("Slider", hidingBar.transform).AddComponent<Slider>().value = 1;
		hidingBar.defaultLabel = Label("Hiding", hidingBar.transform, "Hiding");
		hidingBar.blinkingLabel = Label("Hiding blink", hidingBar.transform, "Hiding");
		hidingBar.blinkColorOne = new Color(1, 1, 1);
		hidingBar.blinkColorTwo = new Color(1, 0, 0);

		var managers = Obj("Managers");
		var doors = managers.AddComponent<DoorsManager>();
		doors.floor0 = floors[0].transform;
		doors.floor1 = floors[1].transform;
		doors.floor2 = floors[2].transform;
		doors.door_open = Asset<AudioClip>("door open");
		doors.door_close = Asset<AudioClip>("door close");
		doors.locked_door = Asset<AudioClip>("locked door");
		doors.unlock_door = Asset<AudioClip>("unlock door");
		var keys = managers.AddComponent<KeysManager>();
		keys.floor0 = floors[0].transform;
		keys.floor1 = floors[1].transform;
		keys.floor2 = floors[2].transform;
		keys.normalKeyPrefabs = new[] { KeyModel("Key model") };
		keys.floorKeyPrefab = new[] { KeyModel("Floor key model") };
		keys.key_pickup = Asset<AudioClip>("key pick-up");
		// The first level of keys is the top floor, so the room manager's floor0 is floor 2.
		var roomManager = managers.AddComponent<RoomManagger>();
		roomManager.floor0 = floors[2].transform;
		roomManager.floor1 = floors[1].transform;
		roomManager.floor2 = floors[0].transform;
		var hideoutManager = managers.AddComponent<HideoutManager>();
		hideoutManager.floor0 = hideouts[0];
		hideoutManager.floor1 = hideouts[1];
		hideoutManager.floor2 = hideouts[2];
		managers.AddComponent<FloorsManager>().floors = floors;
		var marks = managers.AddComponent<mapcontroller>();
		marks.pxForUnityMeter = 4;
		marks.mapCenterX = 15;
		// The mark prefab is a registered copy holding a RectTransform and an Image. Marks go
		// under the Map object, which starts hidden.
		marks.markPrefab = EngineHost.Prefab(new GameObject("Mark", typeof(RectTransform))).AddComponent<Image>();
		marks.marksParent = Ui("Marks", map.transform).transform;

		var ui = managers.AddComponent<UIManager>();
		ui.mobileControl = mobileControl;
		// SetActiveAll switches these three; mobileControl is also kept in its own field.
		ui.hud = new[] { topBar, mobileControl, minimap };
		ui.revealBtn = Ui("Reveal button", canvas.transform, false);
		// Every screen starts hidden. Program reads the game-over and level-complete screens once
		// the run stops.
		ui.loadingScreen = Ui("Loading screen", canvas.transform, false);
		ui.gameOverScreen = Ui("Game over screen", canvas.transform, false);
		ui.causeOfDeathText = Label("Cause of death", ui.gameOverScreen.transform);
		ui.redEyes = Ui("Red eyes", canvas.transform, false);
		ui.levelCompleteScreen = Ui("Level complete screen", canvas.transform, false);
		ui.levelCompleteText = Label("Level complete text", ui.levelCompleteScreen.transform);
		var tutorial = managers.AddComponent<TutorialManager>();
		tutorial.startGameHint = Ui("Hint: find the keys", canvas.transform, false);
		tutorial.doorLockedHint = Ui("Hint: door locked", canvas.transform, false);

		var game = managers.AddComponent<GameManager>();
		game.timedMessage = Ui("Message: time", canvas.transform, false);
		game.msgDoorLocked = Ui("Message: locked", canvas.transform, false);
		game.msgDoorUnlocked = Ui("Message: unlocked", canvas.transform, false);
		game.timers = new[] { Label("Timer", topBar.transform, "00:00") };
		game.totalMoneys = new[] { Label("Coins", topBar.transform) };
		game.incomeMoneys = new[] { Label("Income", topBar.transform) };
		game.nightNumTxt = Label("Night", topBar.transform);
		game.gameRooms = gameRooms;
		game.hidingBar = hidingBar;
		// The monster comes first and the animatronic second.
		game.botPrefabs = new List<GameObject> { Monster(), Animatronic() };
	}

	static DoorScript Door(string name, Transform parent, float x, float z, int layer, bool gameDoor = false, bool floorDoor = false)
	{
		// A door faces out of its room, toward the corridor.
		var g = Obj(name, parent, x, 0, z);
		// Turned 180 degrees about y, the door's forward points to -z. With a room door at z -3
		// and a monster at z -6, the dot product is positive, which MonsterTriggers counts as
		// approaching from outside.
		g.transform.localRotation = Quaternion.Euler(0, 180, 0);
		g.layer = layer;
		Col(g, 0.8f);
		var door = g.AddComponent<DoorScript>();
		door.gameDoor = gameDoor;
		door.floorDoor = floorDoor;
		// Two leaves sit half a unit to either side, each with its own audio source.
		door.doorPositive = Obj("Leaf +", g.transform, -0.5f).transform;
		door.doorNegative = Obj("Leaf -", g.transform, 0.5f).transform;
		door.doorPositive.gameObject.AddComponent<AudioSource>();
		door.doorNegative.gameObject.AddComponent<AudioSource>();
		return door;
	}

	/// <summary>Points at camera height, z along the hideout's front.</summary>
	static Transform Route(Transform hideout, string name, params float[] zs)
	{
		var route = Obj(name, hideout).transform;
		foreach (float z in zs) Obj("Point", route, 0, 0.6f, z);
		return route;
	}

	static GameObject KeyModel(string name)
	{
		var model = Obj(name);
		model.AddComponent<Renderer>();
		return EngineHost.Prefab(model);
	}

	static GameObject Monster()
	{
		var monster = Obj("Monster");
		monster.tag = "Enemy";
		monster.AddComponent<NavMeshAgent>();
		monster.AddComponent<Animator>();
		Col(monster, 0.5f);
		var audio = monster.AddComponent<MonsterAudio>();
		audio.footstep = monster.AddComponent<AudioSource>();
		audio.mouth = Obj("Mouth", monster.transform, 0, 0.6f, 0).AddComponent<AudioSource>();
		// Each name becomes one blank clip: three normal steps and two big ones.
		audio.footstepsNormal = new[] { "step 1", "step 2", "step 3" }.Select(Asset<AudioClip>).ToArray();
		audio.footstepsBig = new[] { "big step 1", "big step 2" }.Select(Asset<AudioClip>).ToArray();
		audio.moanSound = Asset<AudioClip>("moan");
		audio.moanSoundAlt = Asset<AudioClip>("moan 2");
		var brain = monster.AddComponent<MonsterMind>();
		// The brain is disabled in the prefab, and its main floor is the top floor.
		brain.enabled = false;
		brain.myMainFloor = 2;
		brain.checkPlayerWhileChasingPeriod = 1;
		brain.newRouteSwitchPeriod = 15;
		brain.patrolSpeed = 1.5f;
		brain.chaseSpeed = 3f;
		brain.chanceToRevealHidingPlayer = 0.5f;
		brain.maxPlayerHidingTime = 20;
		brain.opensDoorWhileChasing = true;
		brain.timeToOpenDoorWhileChasing = 1;
		brain.chanceToOpenDoorWhilePatroling = 0.3f;
		brain.noticeSoundDistance = 8;
		var greet = monster.AddComponent<MonsterGreet>();
		greet.brain = brain;
		greet.inCharge = true;
		// The eyes sit 0.6 up and 0.2 forward and keep MonsterVision's defaults of 15 units and
		// 120 degrees.
		Obj("Eyes", monster.transform, 0, 0.6f, 0.2f).AddComponent<MonsterVision>();
		var triggers = Obj("Triggers", monster.transform);
		// MonsterTriggers finds the MonsterMind on this child's parent, the monster root.
		Col(triggers, 1f, true);
		triggers.AddComponent<MonsterTriggers>();
		return EngineHost.Prefab(monster);
	}

	static GameObject Animatronic()
	{
		var animatronic = Obj("Animatronic");
		animatronic.AddComponent<NavMeshAgent>();
		animatronic.AddComponent<Animator>();
		var mind = animatronic.AddComponent<AnimatronicMind>();
		mind.config = ScriptableObject.CreateInstance<AnimatronicConfig>();
		// The two private fields are set by name: one hidden rage indicator, and a trigger sensor
		// of radius 1.
		Set(mind, "m_rageIndicators", new List<GameObject> { Obj("Rage eyes", animatronic.transform, 0, 0.6f, 0.2f, false) });
		Set(mind, "m_sensor", Col(Obj("Sensor", animatronic.transform), 1f, true));
		Obj("Eyes", animatronic.transform, 0, 0.6f, 0.2f).AddComponent<MonsterVision>();
		return EngineHost.Prefab(animatronic);
	}
}

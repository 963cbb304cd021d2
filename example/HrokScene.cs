/*
 * Sets up the isometric room game scene. Hrok pins the two hook scripts first and last in the
 * execution order, adds a camera and the room, and then builds each prefab through Prefab, using
 * Deadly or Falling to set flags on some of them. The prefabs go into Blueprints, and two of them
 * also go to CretinOK. They are never passed to Engine.Wake, so their own scripts never run;
 * Engine.Copy wakes each copy it makes. Last come the hidden crash screen and the game, with its
 * hidden item icons, keys, texts and cheat tables, and Wake then runs Awake on the listed objects
 * in order.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	// Cheat strings and card names in ActivateCheat's numbering; no string is the start of another,
	// and none holds a movement key (q, a, o, p, space).
	static readonly string[] cheatStrings = {
		"zxlives", "zximmune", "zxkey", "zxskull", "zxheels", "zxeverything", "zxwithskull", "zxwithheels", "zxreset",
		"zxlevel0", "zxlevel1", "zxlevel2", "zxlevel3", "zxlevel4", "zxlevel5", "zxlevel6", "zxlevel7", "zxlevel8",
		"zxsluggish", "zxsinglelife", "zxbunny", "zxswift", "zxthecretin", "zxtidy" };
	/// <summary>
	/// Each of the two arrays holds 24 entries, in the same order, so a change to one needs the
	/// matching change to the other.
	/// </summary>
	static readonly string[] cheatNames = {
		"999 lives", "God mode", "Get the key", "Get the head", "Get the heels", "Everything", "Wear the head",
		"Wear the heels", "Crash", "Room 0", "Room 1", "Room 2", "Room 3", "Room 4", "Room 5", "Room 6", "Room 7",
		"Room 8", "Slow motion", "One life", "Springy", "Sprint", "Showdown", "Clear hazards" };

	// A prefab: an Isom with a mesh and a blank material, never woken itself; rooms copy it.
	static Isom Prefab(string item, float radius = 0.5f, float height = 1f) {
		// The object is made with new GameObject rather than Add, so it stays out of the scene's
		// object table. Because it is not live, the components added to it are not woken.
		GameObject go = new GameObject(item);
		Isom isom = go.AddComponent<Isom>();
		go.AddComponent<MeshFilter>();
		Draw(go, item);
		isom.item = item;
		isom.radius = radius;
		isom.rawHeight = height;
		isom.animDelay = 0.15f;
		return isom;
	}

	/// <summary>
	/// Both helpers set flags on the Isom and return its GameObject, so a Blueprints field can take
	/// the result in one line.
	/// </summary>
	static GameObject Deadly(Isom isom) {
		isom.deadly = true;
		return isom.gameObject;
	}

	static GameObject Falling(Isom isom) {
		isom.pushable = true;
		isom.affectedByGravity = true;
		return isom.gameObject;
	}

	// The isometric room game: hooks, camera, room, blueprints with every prefab, crash and game.
	static void Hrok(Dictionary<string, GameObject> objects) {
		// Frame sorts behaviours by this table each frame, and unset types count as 0. Every
		// message to EarlyUpdateHook therefore comes before those to the other scripts here, and
		// every message to LateUpdateHook comes after them.
		Engine.executionOrder[typeof(EarlyUpdateHook)] = -1000;
		Engine.executionOrder[typeof(LateUpdateHook)] = 1000;
		GameObject early = Add(objects, "early hook"), late = Add(objects, "late hook"), camera = Add(objects, "camera");
		early.AddComponent<EarlyUpdateHook>();
		late.AddComponent<LateUpdateHook>();
		camera.AddComponent<Camera>().backgroundColor = Color.black;

		GameObject room = Add(objects, "room");
		Draw(room, "floor");
		room.AddComponent<Room>().startingRoom = 0;

		GameObject blueprints = Add(objects, "blueprints");
		Blueprints b = blueprints.AddComponent<Blueprints>();
		b.roomMats = new Material[9];
		// These placeholders are 640 by 480, as are the crash screens, while every other material
		// uses the 64 by 64 default.
		for (int i = 0; i < 9; i++) b.roomMats[i] = Mat("room " + i, 640, 480);

		Isom henry = Prefab("henry", 0.375f, 1.5f);
		// The chained assignment sets all five flags to true.
		henry.mortal = henry.living = henry.affectedByGravity = henry.canLeaveRoom = henry.pushable = true;
		// Copies get four sources as well, because Engine.Copy recreates every component of the
		// prefab.
		for (int i = 0; i < 4; i++) henry.gameObject.AddComponent<AudioSource>();
		henry.gameObject.AddComponent<HenryOK>();
		b.henryPrefab = henry.gameObject;
		Isom mirror = Prefab("mirror baddie", 0.375f, 1.5f);
		mirror.deadly = mirror.affectedByGravity = true;
		mirror.gameObject.AddComponent<HenryMirrorBaddie>();
		b.henryMirrorBaddiePrefab = mirror.gameObject;
		b.blockPrefab = Prefab("block").gameObject;
		b.pushableBlockPrefab = Falling(Prefab("pushable block"));
		b.deathBlockPrefab = Deadly(Prefab("death block"));
		b.specialBlockPrefab = Prefab("special block").gameObject;
		b.invisibleBlockPrefab = Prefab("invisible block").gameObject;
		b.invisibleBlockPrefab.renderer.enabled = false;
		b.conveyorPrefab = Prefab("conveyor").gameObject;
		b.conveyorPrefab.AddComponent<Conveyor>();
		b.conveyorEndPrefab = Prefab("conveyor end").gameObject;
		b.conveyorEndPrefab.AddComponent<Conveyor>();
		b.dissolveBlockPrefab = Prefab("dissolving block").gameObject;
		b.dissolveBlockPrefab.AddComponent<Dissolver>();
		b.movingBlockPrefab = Prefab("moving block").gameObject;
		b.movingBlockPrefab.AddComponent<FixedMover>();
		b.doorLeftPrefab = Prefab("door left", 0.5f, 2f).gameObject;
		b.doorMiddlePrefab = Prefab("door middle").gameObject;
		b.doorRightPrefab = Prefab("door right", 0.5f, 2f).gameObject;
		Isom burst = Prefab("death burst");
		burst.intangible = true;
		burst.gameObject.AddComponent<Death>();
		b.deathBurstPrefab = burst.gameObject;
		Isom baddie = Prefab("baddie", 0.375f);
		baddie.living = true;
		b.baddiePrefab = Deadly(baddie);
		// The wanderer shares the item name "baddie" with the plain baddie and differs from it
		// only by its BaddieWanderer script.
		Isom wanderer = Prefab("baddie", 0.375f);
		wanderer.living = true;
		wanderer.gameObject.AddComponent<BaddieWanderer>();
		b.baddieWandererPrefab = Deadly(wanderer);
		b.bumperPrefab = Prefab("bumper").gameObject;
		b.bumperPrefab.AddComponent<Bumper>();
		b.keyPrefab = Prefab("key", 0.25f, 0.5f).gameObject;
		b.keyPrefab.AddComponent<Key>();
		b.headPrefab = Prefab("head", 0.375f, 0.75f).gameObject;
		b.headPrefab.AddComponent<Head>();
		b.heelsPrefab = Falling(Prefab("heels", 0.375f, 0.5f));
		b.heelsPrefab.AddComponent<Heels>();
		// The showdown head drops onto Henry once he breaks its platform from below.
		Isom headShowdown = Prefab("head", 0.375f, 0.75f);
		headShowdown.affectedByGravity = true;
		headShowdown.gameObject.AddComponent<HeadShowdown>();
		b.headShowdownPrefab = headShowdown.gameObject;
		// Unlike the showdown head, these heels do not have gravity set.
		b.heelsShowdownPrefab = Prefab("heels", 0.375f, 0.5f).gameObject;
		b.heelsShowdownPrefab.AddComponent<HeelsShowdown>();
		Isom cretin = Prefab("cretin", 0.75f, 2f);
		cretin.living = true;
		CretinOK cretinOK = cretin.gameObject.AddComponent<CretinOK>();
		cretinOK.health = 3;
		b.cretinPrefab = cretin.gameObject;
		Isom debris = Prefab("debris");
		debris.affectedByGravity = true;
		debris.gameObject.AddComponent<Debris>();
		// CopyValue only redirects references that point into the copied object, so any copy of
		// the cretin still points at these two prefabs.
		cretinOK.debrisPrefab = debris.gameObject;
		cretinOK.baddieWandererPrefab = b.baddieWandererPrefab;
		Isom present = Prefab("present", 0.375f, 0.75f);
		present.affectedByGravity = true;
		present.gameObject.AddComponent<Present>();
		b.presentPrefab = present.gameObject;

		GameObject crash = Add(objects, "crash");
		// The crash screen is built with its renderer off, so "show" does not list it.
		Draw(crash, "crash", false);
		crash.AddComponent<AudioSource>();
		ZXCrash z = crash.AddComponent<ZXCrash>();
		z.mat1 = Mat("crash 1", 640, 480);
		z.mat2 = Mat("crash 2", 640, 480);
		z.mat3 = Mat("crash 3", 640, 480);
		z.textPos = new Vector2(0.05f, 0.95f);
		z.style1 = new GUIStyle();
		z.style2 = new GUIStyle();
		z.displayText = string.Empty;

		GameObject game = Add(objects, "game");
		game.AddComponent<AudioSource>();
		game.AddComponent<AudioSource>();
		HROKGame g = game.AddComponent<HROKGame>();
		g.gotHeadGUI = Add(objects, "head icon");
		g.gotHeelsGUI = Add(objects, "heels icon");
		g.gotKeyGUI = Add(objects, "key icon");
		foreach (GameObject icon in new[] { g.gotHeadGUI, g.gotHeelsGUI, g.gotKeyGUI }) Draw(icon, icon.name, false);
		g.startingLives = 5;
		g.bonusLives = 2;
		g.userMoveDelay = 0.04f;
		// jumpKey is the space character itself, the same text the host puts into inputString for
		// its "space" key.
		g.upKey = "q";
		g.downKey = "a";
		g.leftKey = "o";
		g.rightKey = "p";
		g.jumpKey = " ";
		g.splashCards = new[] { "Cylarix presents", "A AldeNex Software experience", "HROK" };
		g.loseMsgs = new[] { "GAME OVER", "OH DEAR", "NOT AGAIN" };
		g.style1 = new GUIStyle(); g.style2 = new GUIStyle(); g.style3 = new GUIStyle();
		g.style4 = new GUIStyle(); g.style5 = new GUIStyle(); g.style6 = new GUIStyle();
		g.cheatStrings = cheatStrings;
		g.cheats = cheatNames;
		g.kbInput = string.Empty;

		// The prefabs are missing from this list on purpose, so only their copies come alive.
		Engine.Wake(early, late, camera, room, blueprints, crash, game, g.gotHeadGUI, g.gotHeelsGUI, g.gotKeyGUI);
	}
}

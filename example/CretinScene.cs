/*
 * Builds the cretin scene: three room objects 8 units apart along x, parented under the rooms
 * object, then Henry, his face, the cretin and the blood, each given a drawn material and its
 * components. All script references are linked through fields before Engine.Wake runs their Awake
 * methods in the listed order, with the game first and the room objects last.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	// The scrolling mini-game: three rooms 8 units apart under CretinRooms, Henry with his face
	// (Flesh), the cretin and the blood.
	static void Cretin(Dictionary<string, GameObject> objects) {
		GameObject game = Add(objects, "game"), rooms = Add(objects, "rooms"), henry = Add(objects, "henry"),
			flesh = Add(objects, "flesh"), cretin = Add(objects, "cretin"), blood = Add(objects, "blood");
		GameObject[] roomObj = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			roomObj[i] = Add(objects, "room " + i);
			Draw(roomObj[i], "room " + i);
			// The position is set before the parent, so moving the rooms object later carries each
			// room along while keeping its 8-unit spacing.
			roomObj[i].transform.position = new Vector3(8 * i, 0, 0);
			roomObj[i].transform.parent = rooms.transform;
		}

		CretinGame g = game.AddComponent<CretinGame>();
		g.style = new GUIStyle();

		CretinRooms r = rooms.AddComponent<CretinRooms>();
		r.roomObj = roomObj;
		r.scrollDelay = 0.1f;

		Draw(henry, "feet 0");
		henry.AddComponent<AudioSource>();
		CretinHenry h = henry.AddComponent<CretinHenry>();
		h.feetMats = new[] { Mat("feet 0"), Mat("feet 1") };
		h.style = new GUIStyle();
		h.sensibleKeys = false;

		Draw(flesh, "face");
		Flesh f = flesh.AddComponent<Flesh>();
		f.henry = henry.transform;
		f.xOff = 0;
		f.yOff = 0;

		Draw(cretin, "cretin up");
		Cretin c = cretin.AddComponent<Cretin>();
		// The up material is the one Draw just gave the cretin, so the cretin starts showing it,
		// and down is a second, separate placeholder.
		c.up = cretin.renderer.material;
		c.down = Mat("cretin down");

		Draw(blood, "blood");
		blood.AddComponent<AudioSource>();
		CretinBlood b = blood.AddComponent<CretinBlood>();

		g.henry = h; g.rooms = r; g.cretin = c; g.blood = b;
		r.henry = h;
		h.flesh = f; h.cretin = c; h.blood = b;
		c.henry = h;
		b.game = g;
		Engine.Wake(game, rooms, henry, flesh, cretin, blood, roomObj[0], roomObj[1], roomObj[2]);
	}
}

using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	// The building: five floors 1 apart from y -2; each floor runs from the lift at x -1.5 to the
	// lift at x 1.5; only the top floor goes on left to its edge at -2, the drop to the ground at y -2.5.
	static readonly float[] floors = { -2f, -1f, 0f, 1f, 2f };

	// The building, Henry with his sounds, and the blood where he lands, in both versions.
	static GameObject[] BuildingObjects(Dictionary<string, GameObject> objects, int henrySounds) {
		GameObject building = Add(objects, "building"), henry = Add(objects, "henry"), blood = Add(objects, "blood");
		Draw(building, "building");
		Draw(henry, "henry");
		for (int i = 0; i < henrySounds; i++) henry.AddComponent<AudioSource>();
		Draw(blood, "blood");
		blood.AddComponent<AudioSource>();
		blood.transform.position = new Vector3(-2.5f, -2.5f, -1.5f);
		return new[] { building, henry, blood };
	}

	// Building, Henry (stepped movement, three sounds) and Blood.
	static void Building(Dictionary<string, GameObject> objects) {
		GameObject[] o = BuildingObjects(objects, 3);
		Building b = o[0].AddComponent<Building>();
		b.style = new GUIStyle();
		Henry h = o[1].AddComponent<Henry>();
		h.startX = 0; h.xMin = -1.5f; h.xMax = 1.5f; h.edgeX = -2f; h.fallX = -2.5f; h.groundY = -2.5f;
		h.moveInc = 0.25f; h.runDelay = 0.1f; h.fallDelay = 0.04f; h.fallPause = 0.5f;
		h.liftL = -1.5f; h.liftR = 1.5f; h.liftRad = 0.25f; h.floorY = floors;
		Blood bl = o[2].AddComponent<Blood>();
		b.henry = h; b.blood = bl; h.blood = bl; bl.building = b;
		Engine.Wake(o);
	}

	// The older version: Building1, Henry1 (smooth movement, one sound) and Blood1.
	static void Building1(Dictionary<string, GameObject> objects) {
		GameObject[] o = BuildingObjects(objects, 1);
		Building1 b = o[0].AddComponent<Building1>();
		b.style = new GUIStyle();
		Henry1 h = o[1].AddComponent<Henry1>();
		h.startX = 0; h.xMin = -1.5f; h.xMax = 1.5f; h.edgeX = -2f; h.fallX = -2.5f; h.groundY = -2.5f;
		h.runSpeed = 2f; h.fallSpeed = 4f; h.fallPause = 0.5f;
		h.liftL = -1.5f; h.liftR = 1.5f; h.liftRad = 0.25f; h.floorY = floors;
		Blood1 bl = o[2].AddComponent<Blood1>();
		b.henry = h; b.blood = bl; h.blood = bl; bl.building = b;
		Engine.Wake(o);
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds each scene as the engine would load it: objects with their field values (materials and
/// textures are blank placeholders with a size), then woken in the scene's order.
/// </summary>
public static partial class Scenes {
	public static readonly List<string> names = new List<string> { "kaprekar", "building", "building1", "cretin", "hrok" };

	/// <summary>Resets the loop, builds the scene, wakes it and returns its objects.</summary>
	public static Dictionary<string, GameObject> Build(string scene, Action<string> onLog = null) {
		Engine.Reset();
		Engine.onLog = onLog;
		Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
		switch (scene) {
			case "kaprekar": Kaprekar(objects); break;
			case "building": Building(objects); break;
			case "building1": Building1(objects); break;
			case "cretin": Cretin(objects); break;
			case "hrok": Hrok(objects); break;
			default: throw new ArgumentException("no scene " + scene);
		}
		return objects;
	}

	static GameObject Add(Dictionary<string, GameObject> objects, string name) {
		GameObject go = new GameObject(name);
		objects[name] = go;
		return go;
	}

	static Material Mat(string name, int width = 64, int height = 64) {
		return new Material(name, new Texture2D(width, height));
	}

	static Renderer Draw(GameObject go, string material, bool on = true) {
		Renderer r = go.AddComponent<Renderer>();
		r.material = Mat(material);
		r.enabled = on;
		return r;
	}

	// An object with Kaprekar: each frame tests the next number, starting after 3523.
	static void Kaprekar(Dictionary<string, GameObject> objects) {
		GameObject go = Add(objects, "kaprekar");
		go.AddComponent<Kaprekar>().number = 3523;
		Engine.Wake(go);
	}
}

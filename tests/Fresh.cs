using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scripts keep their state in statics, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new run of the program would: the scripts' statics back at their first
/// values, an empty preferences file, a fixed random seed. Run drives the example's host.
/// </summary>
public static class Fresh {
	static readonly List<(FieldInfo, object)> firstValues = typeof(Room).Assembly.GetTypes()
		.Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsInitOnly && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType))
		.Select(f => (f, f.GetValue(null))).ToList();

	public static void Start(bool newPrefs = true) {
		foreach ((FieldInfo f, object value) in firstValues) f.SetValue(null, value);
		if (newPrefs) PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		UnityEngine.Random.InitState(1);
	}

	static Host host;
	static StringWriter output;

	/// <summary>Builds the scene through the example's host, runs the commands, returns what it printed.</summary>
	public static List<string> Run(string scene, params string[] commands) {
		return Run(true, scene, commands);
	}

	/// <summary>As Run; with newPrefs false, the next run of the program, reading what the last one saved.</summary>
	public static List<string> Run(bool newPrefs, string scene, params string[] commands) {
		Start(newPrefs);
		output = new StringWriter();
		host = new Host(output);
		host.Run(scene, new StringReader(""));
		return More(commands, 0);
	}

	/// <summary>Runs more commands on the running scene; returns what they printed.</summary>
	public static List<string> More(params string[] commands) {
		return More(commands, output.GetStringBuilder().Length);
	}

	/// <summary>The room game's first object with that item name, or null.</summary>
	public static Isom Find(string item) {
		return Room.AllIsoms.Find(i => i.item == item);
	}

	public static Isom Henry() {
		return Find("henry");
	}

	/// <summary>Equal within the engine's 1e-5, as Vector3's == has it.</summary>
	public static void Near(Vector3 expected, Vector3 actual) {
		Assert.True(expected == actual, expected + " != " + actual);
	}

	/// <summary>The running scene's object of that name.</summary>
	public static GameObject Scene(string name) {
		return host.objects[name];
	}

	/// <summary>The drawn object of that name, or null when none is drawn.</summary>
	public static GameObject Drawn(string name) {
		return Engine.Drawn().Find(go => go.name == name);
	}

	static List<string> More(string[] commands, int from) {
		foreach (string c in commands) Assert.True(host.Do(c), c);
		Assert.Empty(Engine.errors);
		return output.ToString().Substring(from).Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
	}
}

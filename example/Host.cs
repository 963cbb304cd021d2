using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs a scene's frames from commands, one a line: "wait S", "press KEY", "hold KEY [KEY...] S",
/// "type TEXT", "show" and "seed N" (seeds the random numbers). Prints each log line, the GUI
/// labels whenever they change, and on show the drawn objects, each line behind the time. Exits
/// with 1 on an unknown command or when a script threw.
/// </summary>
public class Host {
	readonly TextWriter output;
	List<string> lastLabels = new List<string>();

	/// <summary>The scene's objects by name, as built.</summary>
	public Dictionary<string, GameObject> objects;

	public Host(TextWriter output) { this.output = output; }

	public int Run(string scene, TextReader commands) {
		objects = Scenes.Build(scene, line => Print(line));
		string command;
		while ((command = commands.ReadLine()) != null) {
			if (!Do(command.TrimEnd('\r'))) {
				output.WriteLine("unknown command: " + command);
				return 1;
			}
		}
		return Engine.errors.Count == 0 ? 0 : 1;
	}

	public bool Do(string command) {
		command = command.TrimStart();
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0]) {
			case "wait" when words.Length == 2:
				for (int i = Frames(words[1]); i > 0; i--) Frame(new string[0], new string[0], "");
				return true;
			case "press" when words.Length == 2:
				Frame(new[] { words[1] }, new[] { words[1] }, Typed(words[1]));
				return true;
			case "hold" when words.Length >= 3:
				string[] keys = words.Skip(1).Take(words.Length - 2).ToArray();
				int frames = Math.Max(1, Frames(words[words.Length - 1]));
				Frame(keys, keys, string.Concat(keys.Select(Typed)));
				for (int i = 1; i < frames; i++) Frame(keys, new string[0], "");
				return true;
			case "type" when command.Length > 5: // TEXT is the rest of the line, spaces and all
				foreach (char c in command.Substring(5)) {
					string key = c == ' ' ? "space" : char.ToLowerInvariant(c).ToString();
					Frame(new[] { key }, new[] { key }, c.ToString());
					Frame(new string[0], new string[0], "");
				}
				return true;
			case "seed" when words.Length == 2:
				UnityEngine.Random.InitState(int.Parse(words[1]));
				return true;
			case "show" when words.Length == 1:
				foreach (GameObject go in Engine.Drawn()) {
					Print("show: " + go.name + " at " + go.transform.position + " mat " + go.renderer.material?.name);
				}
				return true;
		}
		return false;
	}

	static int Frames(string seconds) {
		return (int)Math.Round(float.Parse(seconds, System.Globalization.CultureInfo.InvariantCulture) * Engine.framesPerSecond);
	}

	// The characters a key adds to the frame's inputString.
	static string Typed(string key) {
		if (key == "space") return " ";
		if (key == "return") return "\n";
		if (key == "backspace") return "\b";
		return key.Length == 1 ? key : "";
	}

	void Frame(string[] held, string[] down, string typed) {
		Engine.Frame(held, down, typed);
		if (Engine.labels.SequenceEqual(lastLabels)) return;
		lastLabels = new List<string>(Engine.labels);
		if (lastLabels.Count == 0) Print("(no labels)");
		foreach (string label in lastLabels) Print("label: " + label.Replace("\n", "\\n"));
	}

	void Print(string line) {
		output.WriteLine(Time.time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + line);
	}
}

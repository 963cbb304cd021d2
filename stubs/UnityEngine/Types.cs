// Stand-in for the engine (not the engine itself): vectors, maths, random numbers, time, screen,
// GUI labels, logging, input and saved preferences, with only the members that src/ and example/
// call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		// Equal when closer than 1e-5, as in the engine.
		public static bool operator ==(Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
		}
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) {
			this.x = x; this.y = y; this.width = width; this.height = height;
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public static class Mathf {
		// Round and RoundToInt send halves to the even number, as the engine does.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
	}

	public static class Random {
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }
		/// <summary>min included, max excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>Both ends included.</summary>
		public static float Range(float min, float max) {
			return min + (max - min) * (rng.Next(0, (1 << 24) + 1) / (float)(1 << 24));
		}
	}

	public static class Time {
		public static float time { get { return Engine.time; } }
		/// <summary>
		/// Each read gives one fixed frame of 1 / Engine.framesPerSecond, unlike Unity, where
		/// deltaTime is the measured time since the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / Engine.framesPerSecond; } }
	}

	public static class Screen {
		/// <summary>
		/// The screen is fixed at 800 by 600 here, unlike Unity, which reports the real window
		/// size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 600; } }
	}

	public class GUIStyle { }

	public static class GUI {
		/// <summary>
		/// Only the text is recorded, in Engine.labels; position and style are ignored and nothing
		/// is drawn, unlike Unity's GUI.Label.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Engine.labels.Add(text); }
	}

	public static class Debug {
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
	}

	/// <summary>
	/// These members are numbered 0 to 10 in order, unlike Unity's KeyCode, where Space is 32 and
	/// Return is 13.
	/// </summary>
	public enum KeyCode { Space, Return, Backspace, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, L, P, R }

	/// <summary>
	/// Keys are known by their names: "a", "1", "up", "space", "return", "escape", "-". A name that
	/// is no key, such as "~" or " ", throws as the engine's does.
	/// </summary>
	public static class Input {
		static readonly string[] namedKeys = { "space", "return", "backspace", "escape", "up", "down", "left", "right" };
		static string Known(string name) {
			// Only single letters, digits, these punctuation keys and the eight named keys pass;
			// names that Unity accepts, such as "f1" or "left shift", throw here.
			if (name.Length == 1 ? "abcdefghijklmnopqrstuvwxyz0123456789-=[];',./\\`".IndexOf(name[0]) < 0 : Array.IndexOf(namedKeys, name) < 0)
				throw new ArgumentException("Input Key named: " + name + " is unknown");
			return name;
		}
		static string KeyName(KeyCode key) {
			switch (key) {
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				default: return key.ToString().ToLowerInvariant();
			}
		}
		public static bool GetKey(KeyCode key) { return Engine.held.Contains(KeyName(key)); }
		public static bool GetKey(string name) { return Engine.held.Contains(Known(name)); }
		public static bool GetKeyDown(KeyCode key) { return Engine.down.Contains(KeyName(key)); }
		public static bool GetKeyDown(string name) { return Engine.down.Contains(Known(name)); }
		public static bool anyKeyDown { get { return Engine.down.Count > 0; } }
		public static string inputString { get { return Engine.typed; } }
	}

	/// <summary>
	/// Kept in a file, one "key=value" a line, so a later run reads what an earlier run wrote: the
	/// file named by PLAYERPREFS, else PlayerPrefs.txt under the user's local application data.
	/// </summary>
	public static class PlayerPrefs {
		static string _path;
		public static string path {
			get {
				return _path ?? Environment.GetEnvironmentVariable("PLAYERPREFS") ??
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "PlayerPrefs.txt");
			}
			set { _path = value; }
		}

		static Dictionary<string, string> Read() {
			Dictionary<string, string> prefs = new Dictionary<string, string>();
			if (!File.Exists(path)) return prefs;
			foreach (string line in File.ReadAllLines(path)) {
				int eq = line.IndexOf('=');
				if (eq > 0) prefs[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
			return prefs;
		}

		public static string GetString(string key) {
			return Read().TryGetValue(key, out string value) ? value : string.Empty;
		}

		/// <summary>
		/// Each call rewrites the whole file at once, unlike Unity, which keeps changes in memory
		/// until PlayerPrefs.Save or quit.
		/// </summary>
		public static void SetString(string key, string value) {
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}

// Stand-in for the engine (not the engine itself): the frame loop the scripts rely on. The host
// (example/) builds a scene's objects, wakes them with Wake and runs Frame once a frame with that
// frame's keys; what the screen would show is read from labels, onLog and Drawn().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public const int framesPerSecond = 50;
		static int frameCount;
		internal static float time;

		/// <summary>The script execution order setting: lower runs earlier, 0 when unset.</summary>
		public static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
		/// <summary>The labels drawn by the last frame's OnGUI calls.</summary>
		public static readonly List<string> labels = new List<string>();
		/// <summary>Exceptions thrown by scripts; like the engine, the loop logs them and goes on.</summary>
		public static readonly List<Exception> errors = new List<Exception>();
		public static Action<string> onLog;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
		internal static string typed = string.Empty;

		public static void Reset() {
			frameCount = 0;
			time = 0;
			executionOrder.Clear();
			labels.Clear();
			errors.Clear();
			onLog = null;
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			doomed.Clear();
			held = new HashSet<string>();
			down = new HashSet<string>();
			typed = string.Empty;
		}

		/// <summary>Makes scene objects live, in the order given, running each component's Awake.</summary>
		public static void Wake(params GameObject[] scene) {
			foreach (GameObject go in scene) {
				go.live = true;
				objects.Add(go);
				foreach (Component c in go.components.ToArray()) WakeComponent(c);
			}
		}

		/// <summary>Live objects whose renderer is on, in the order they came alive.</summary>
		public static List<GameObject> Drawn() {
			return objects.FindAll(go => go.renderer is not null && go.renderer.enabled);
		}

		internal static T FindLive<T>() where T : Component {
			foreach (GameObject go in objects) {
				T c = go.GetComponent<T>();
				if (c is not null) return c;
			}
			return null;
		}

		/// <summary>
		/// One frame: time advances a step; Start, Update, coroutines on null and elapsed waits,
		/// LateUpdate, OnGUI, end-of-frame coroutines, then destruction. Behaviours created during
		/// the frame take part from the next one.
		/// </summary>
		public static void Frame(IEnumerable<string> keysHeld, IEnumerable<string> keysDown, string inputString) {
			frameCount++;
			time = (float)(frameCount / (double)framesPerSecond);
			held = new HashSet<string>(keysHeld);
			down = new HashSet<string>(keysDown);
			typed = inputString ?? string.Empty;

			List<MonoBehaviour> now = behaviours.OrderBy(b => executionOrder.TryGetValue(b.GetType(), out int o) ? o : 0).ToList();
			foreach (MonoBehaviour b in now) {
				if (!b.started) {
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in now) Send(b, "Update");
			Resume(false);
			foreach (MonoBehaviour b in now) Send(b, "LateUpdate");
			labels.Clear();
			foreach (MonoBehaviour b in now) Send(b, "OnGUI");
			Resume(true);
			Flush();
		}

		internal static void Log(string message) {
			if (onLog != null) onLog(message);
		}

		static void Error(Exception e) {
			errors.Add(e);
			Log(e.GetType().Name + ": " + e.Message);
		}

		internal static void WakeComponent(Component c) {
			if (c is not MonoBehaviour b) return;
			behaviours.Add(b);
			Send(b, "Awake");
		}

		static void Send(MonoBehaviour b, string message) {
			(Type, string) key = (b.GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo m)) {
				m = FindMethod(b.GetType(), message);
				if (m != null && m.GetParameters().Length != 0) m = null;
				messages[key] = m;
			}
			if (m == null) return;
			try {
				if (m.Invoke(b, null) is IEnumerator routine) StartRoutine(b, routine, null);
			} catch (TargetInvocationException e) {
				Error(e.InnerException);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name) return m;
				}
			}
			return null;
		}

		// A routine runs at once up to its first yield.
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine r = new Coroutine { owner = owner, routine = routine, name = name };
			routines.Add(r);
			Step(r);
			return r;
		}

		internal static void StopRoutines(MonoBehaviour owner, string name) {
			foreach (Coroutine r in routines) {
				if (ReferenceEquals(r.owner, owner) && r.name == name) r.done = true;
			}
		}

		static void Step(Coroutine r) {
			r.frame = frameCount;
			try {
				if (!r.routine.MoveNext()) {
					r.done = true;
					return;
				}
			} catch (Exception e) {
				r.done = true;
				Error(e);
				return;
			}
			r.waiting = r.routine.Current;
			if (r.waiting is WaitForSeconds w) r.resumeAt = time + w.seconds;
		}

		// Routines that yielded during this frame wait for the next, but for end-of-frame ones.
		static void Resume(bool endOfFrame) {
			foreach (Coroutine r in routines.ToArray()) {
				if (r.done || (r.waiting is WaitForEndOfFrame) != endOfFrame) continue;
				if (!endOfFrame && r.frame == frameCount) continue;
				if (r.waiting is WaitForSeconds && time < r.resumeAt) continue;
				Step(r);
			}
			routines.RemoveAll(r => r.done);
		}

		internal static void Destroy(Object obj) {
			if (obj is not null && !doomed.Contains(obj)) doomed.Add(obj);
		}

		static void Flush() {
			Object[] now = doomed.ToArray();
			doomed.Clear();
			foreach (Object o in now) {
				if (o is GameObject go) Kill(go);
				else if (o is Component c) {
					c.destroyed = true;
					c.gameObject.components.Remove(c);
					if (c is MonoBehaviour b) Forget(b);
				}
			}
		}

		static void Kill(GameObject go) {
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) {
				if (c is MonoBehaviour b) Forget(b);
			}
			foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
			go.transform.parent = null;
		}

		static void Forget(MonoBehaviour b) {
			behaviours.Remove(b);
			foreach (Coroutine r in routines) {
				if (ReferenceEquals(r.owner, b)) r.done = true;
			}
		}

		/// <summary>
		/// Instantiate's copy: a new GameObject and Transform with the same components, their field
		/// values copied (references into the original point at the copy), then woken in order.
		/// </summary>
		internal static GameObject Copy(GameObject source) {
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.transform.position = source.transform.position;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.eulerAngles = source.transform.eulerAngles;
			for (int i = 1; i < source.components.Count; i++) {
				Component c = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
				c.gameObject = copy;
				copy.components.Add(c);
			}
			for (int i = 1; i < source.components.Count; i++) {
				CopyFields(source.components[i], copy.components[i], source, copy);
			}
			copy.live = true;
			objects.Add(copy);
			foreach (Component c in copy.components.ToArray()) WakeComponent(c);
			return copy;
		}

		// Scripts keep their public fields; the stand-in's own components keep all their state.
		static void CopyFields(Component from, Component to, GameObject source, GameObject copy) {
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType) {
				bool own = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((!own && !f.IsPublic) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), source, copy));
				}
			}
		}

		static object CopyValue(object value, GameObject source, GameObject copy) {
			if (value is GameObject go && ReferenceEquals(go, source)) return copy;
			if (value is Component c && ReferenceEquals(c.gameObject, source)) return copy.components[source.components.IndexOf(c)];
			if (value is Array a) {
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), source, copy), i);
				return n;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				IList n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object o in list) n.Add(CopyValue(o, source, copy));
				return n;
			}
			return value;
		}
	}
}

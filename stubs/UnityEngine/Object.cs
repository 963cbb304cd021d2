// Stand-in for the engine (not the engine itself): objects, components and behaviours, with only
// the members that src/ and example/ call. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		bool gone { get { return destroyed || (this is Component c && c.gameObject is not null && c.gameObject.destroyed); } }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.gone, bNull = b is null || b.gone;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Only the source object is copied, not its children, unlike Unity, which clones the whole
		/// hierarchy under it.
		/// </summary>
		public static Object Instantiate(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Engine.Copy(source);
			if (original is GameObject) return copy;
			return copy.components[source.components.IndexOf((Component)original)];
		}

		public static void DestroyObject(Object obj) { Engine.Destroy(obj); }
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool live;

		/// <summary>
		/// A new object is not live until Engine.Wake, unlike Unity, where a new GameObject is
		/// active at once and each component wakes as it is added.
		/// </summary>
		public GameObject(string name) {
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}
		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) if (c is T t) found.Add(t);
			return found.ToArray();
		}

		// On a live object the new component wakes at once; on one the host is still building it
		// waits for the host's Wake.
		public T AddComponent<T>() where T : Component {
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			components.Add(c);
			if (live) Engine.WakeComponent(c);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
	}

	public class Transform : Component {
		Vector3 _position;
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale = new Vector3(1, 1, 1);
		/// <summary>
		/// eulerAngles is a plain field, so setting it neither rotates nor moves the children,
		/// unlike Unity, where they turn with their parent.
		/// </summary>
		public Vector3 eulerAngles;

		// Positions are world positions; moving a transform moves its children with it.
		public Vector3 position {
			get { return _position; }
			set {
				Vector3 delta = value - _position;
				_position = value;
				foreach (Transform child in children) child.position = child.position + delta;
			}
		}

		public Transform parent {
			get { return _parent; }
			set {
				if (_parent is not null) _parent.children.Remove(this);
				_parent = value;
				if (value is not null) value.children.Add(this);
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			return Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopRoutines(this, methodName); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal object waiting;
		internal float resumeAt;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}

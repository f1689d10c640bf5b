// Stand-in for the Unity engine, which can't run here: the objects, their hierarchy and the frame loop,
// with only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		// every live object in the order made: what Find, FindObjectsOfTypeAll and the frames see
		internal static List<Object> all = new List<Object>();
		string objectName;

		public Object() {
			all.Add(this);
		}

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static T Instantiate<T>(T original) where T : Object {
			// Copies only names, local positions, scales and children, with no components, unlike
			// Unity's Instantiate, which copies the components too.
			return (T)(Object)((GameObject)(Object)original).Clone(null);
		}

		/// <summary>
		/// Takes effect at once and accepts only GameObjects; Unity destroys after the current
		/// frame's updates and also takes components.
		/// </summary>
		public static void Destroy(Object obj) {
			GameObject g = (GameObject)obj;
			g.transform.SetParent(null);
			g.Remove();
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component, new() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component, new() {
			return GetComponentsInChildren<T>()[0];
		}

		// the object itself included; a blank placeholder makes one on itself when none is there
		public T[] GetComponentsInChildren<T>() where T : Component, new() {
			List<T> found = new List<T>();
			gameObject.Collect(found);
			if (found.Count == 0) {
				found.Add(GetComponent<T>());
			}
			return found.ToArray();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class GameObject : Object {
		public Transform transform;
		public bool activeSelf = true;
		List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
		}

		public void SetActive(bool value) {
			// Only the flag changes here: RunFrame still calls Start and Update on the scripts of
			// an inactive object, unlike Unity.
			activeSelf = value;
		}

		// made the first time it is asked for, as a blank placeholder answers
		public T GetComponent<T>() where T : Component, new() {
			// Where no component matches, a new one is added, unlike Unity, which returns null.
			foreach (Component c in components) {
				if (c is T) {
					return (T)c;
				}
			}
			return AddComponent<T>();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour) {
				(c as MonoBehaviour).Call("Awake");
			}
			return c;
		}

		public static GameObject Find(string name) {
			// Finds inactive objects too, unlike Unity's GameObject.Find, which returns only
			// active ones.
			return all.OfType<GameObject>().FirstOrDefault(g => g.name == name);
		}

		// how the Android SDKs' UnitySendMessage answers reach a script
		public void SendMessage(string methodName, string value) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
				// A script without the method is skipped silently; Unity's SendMessage logs an
				// error when no script has it.
				b.Call(methodName, value);
			}
		}

		internal void Collect<T>(List<T> found) where T : Component {
			found.AddRange(components.OfType<T>());
			foreach (Transform child in transform) {
				child.gameObject.Collect(found);
			}
		}

		internal GameObject Clone(Transform parent) {
			GameObject copy = new GameObject(name);
			copy.transform.SetParent(parent);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			foreach (Transform child in transform) {
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}

		internal void Remove() {
			all.Remove(this);
			all.Remove(transform);
			all.RemoveAll(o => components.Contains(o as Component));
			foreach (Transform child in transform) {
				child.gameObject.Remove();
			}
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		Transform parentTransform;
		List<Transform> children = new List<Transform>();

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public void SetParent(Transform p) {
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = p;
			if (p != null) {
				p.children.Add(this);
			}
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public int GetSiblingIndex() {
			return parentTransform.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index) {
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(index, this);
		}

		public Transform Find(string path) {
			Transform t = this;
			foreach (string n in path.Split('/')) {
				t = t == null ? null : t.children.Find(c => c.name == n);
			}
			return t;
		}

		public Transform FindChild(string name) {
			return Find(name);
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}

	public class MonoBehaviour : Behaviour {
		class Routine {
			public IEnumerator steps;
			public float wake;
			public int frame;
		}

		static int frameCount;
		List<Routine> routines = new List<Routine>();
		bool started;

		public static void print(object message) {
			Console.WriteLine(message);
		}

		public void Invoke(string methodName, float time) {
			StartCoroutine(Later(methodName, time));
		}

		IEnumerator Later(string methodName, float time) {
			yield return new WaitForSeconds(time);
			Call(methodName);
		}

		public void StartCoroutine(IEnumerator routine) {
			Routine r = new Routine { steps = routine };
			if (Step(r)) {
				routines.Add(r);
			}
		}

		bool Step(Routine r) {
			if (!r.steps.MoveNext()) {
				return false;
			}
			WaitForSeconds w = r.steps.Current as WaitForSeconds;
			r.wake = w == null ? 0 : Time.time + w.seconds;
			r.frame = frameCount;
			return true;
		}

		internal void Call(string methodName, params object[] args) {
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) {
				m.Invoke(this, args);
			}
		}

		// Stand-in only: one frame of the engine's loop. Physics, Start for new behaviours, Update, then due
		// Invokes and coroutines; the input fed for this frame is cleared after it.
		public static void RunFrame() {
			frameCount++;
			Time.time += Time.deltaTime;
			foreach (Rigidbody2D body in all.OfType<Rigidbody2D>().ToArray()) {
				body.Step();
			}
			MonoBehaviour[] live = all.OfType<MonoBehaviour>().ToArray();
			foreach (MonoBehaviour b in live) {
				if (!b.started && all.Contains(b)) {
					b.started = true;
					b.Call("Start");
				}
			}
			foreach (MonoBehaviour b in live) {
				if (all.Contains(b)) {
					b.Call("Update");
				}
			}
			foreach (MonoBehaviour b in live) {
				foreach (Routine r in b.routines.ToArray()) {
					if (all.Contains(b) && r.frame < frameCount && r.wake <= Time.time && !b.Step(r)) {
						b.routines.Remove(r);
					}
				}
			}
			Input.touchCount = 0;
			Input.keyDown = KeyCode.None;
		}
	}
}

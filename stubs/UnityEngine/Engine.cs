// Stand-in for the Unity engine, which can't run here: values, components, assets, input, prefs and the
// Android bridge, with only the members the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public static Vector2 zero = new Vector2(0, 0);

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Color {
		public float r, g, b, a;
		public static Color grey = new Color(.5f, .5f, .5f, 1);

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Time {
		public static float time;
		/// <summary>
		/// Fixed at 1/60 s here; Unity measures each frame's real duration.
		/// </summary>
		public static float deltaTime = 1 / 60f;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Material : Object { }
	public class Font : Object { }
	public class AudioClip : Object { }

	public class Renderer : Behaviour {
		public Material[] materials = { new Material() };
		/// <summary>
		/// Reading material gives back the stored material itself, unlike Unity, which first gives
		/// the renderer its own copy.
		/// </summary>
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Component {
		public Color color;
	}

	public class ParticleSystem : Component {
		public float emissionRate;
		public bool enableEmission;

		/// <summary>
		/// Empty bodies: nothing is emitted or played here, unlike Unity.
		/// </summary>
		public void Emit(int count) { }
		public void Play() { }
		public void Clear() { }
	}

	public class Animator : Behaviour {
		public float speed = 1;

		public void SetTrigger(string name) { }
		public void SetBool(string name, bool value) { }
	}

	public class Animation : Behaviour {
		public void Play() { }
		public void Play(string animation) { }
		public void Stop() { }
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("[sound] " + clip.name); }
	}

	// each frame the force changes the velocity, drag damps it and the velocity moves the body
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float drag;
		Vector2 force;

		public void AddForce(Vector2 f) { force = force + f; }

		internal void Step() {
			// No gravity is applied here, unlike Unity, where a dynamic Rigidbody2D falls under
			// gravity.
			velocity = (velocity + force * Time.deltaTime) * (1 / (1 + Time.deltaTime * drag));
			force = Vector2.zero;
			transform.position = transform.position + velocity * Time.deltaTime;
		}
	}

	public static class Resources {
		// assets are loaded once, as in Unity
		static Dictionary<string, object> loaded = new Dictionary<string, object>();

		// the blank placeholders shipped under Resources/<path>, in name order
		public static Object[] LoadAll(string path) {
			if (!loaded.ContainsKey(path)) {
				loaded[path] = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path)).OrderBy(f => f, StringComparer.Ordinal)
					.Select(f => new GameObject(Path.GetFileNameWithoutExtension(f))).ToArray();
			}
			return (Object[])loaded[path];
		}

		public static T GetBuiltinResource<T>(string path) where T : Object, new() {
			if (!loaded.ContainsKey(path)) {
				loaded[path] = new T { name = Path.GetFileNameWithoutExtension(path) };
			}
			return (T)loaded[path];
		}

		public static Object[] FindObjectsOfTypeAll(Type type) {
			return Object.all.Where(type.IsInstanceOfType).ToArray();
		}
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Kept in memory only and lost when the program ends, unlike Unity, which keeps prefs
		/// between runs.
		/// </summary>
		static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) { return prefs.ContainsKey(key) ? (int)prefs[key] : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static string GetString(string key, string defaultValue) { return prefs.ContainsKey(key) ? (string)prefs[key] : defaultValue; }
		public static void SetString(string key, string value) { prefs[key] = value; }
	}

	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	// fed by the host for one frame at a time
	public static class Input {
		public static int touchCount;
		public static Touch touch;
		public static KeyCode keyDown;

		public static bool GetKeyDown(KeyCode key) { return key == keyDown; }
		/// <summary>
		/// The index is ignored and the one fed touch is returned, unlike Unity, which returns the
		/// touch at that index.
		/// </summary>
		public static Touch GetTouch(int index) { return touch; }
	}

	// calls the static method of the stand-in class whose full C# name is the Java class name
	public class AndroidJavaClass {
		Type type;

		public AndroidJavaClass(string className) { type = Type.GetType(className); }

		public void CallStatic(string methodName, params object[] args) {
			type.InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, args);
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
		public Font font;
	}

	public class Image : Behaviour {
		public Color color;
	}
}

namespace UnityEngine.Analytics {

	public static class Analytics {
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Console.WriteLine("[analytics] " + customEventName + " " + string.Join(", ", eventData.Select(e => e.Key + "=" + e.Value)));
		}
	}
}

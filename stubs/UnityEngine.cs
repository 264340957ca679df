// Plain stand-in for the parts of the Unity engine that src/ calls, plus Engine, the host's
// handle: frames, time, coroutines, delayed Destroy and contacts. No physics, rendering,
// sound or animation: AudioSource, Animator and Rigidbody2D only record what they are told.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3 (0, 0, 0);
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Angle (Vector3 a, Vector3 b) {
			float m = a.magnitude * b.magnitude;
			return m == 0 ? 0 : MathF.Acos (Mathf.Clamp ((a.x * b.x + a.y * b.y + a.z * b.z) / m, -1, 1)) * Mathf.Rad2Deg;
		}
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public override string ToString () => $"({x:0.##}, {y:0.##})";
	}

	// Kept as Euler angles (z normalised to 0..360 as Unity reports it): the game only turns about z.
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion identity => new Quaternion ();
		public static Quaternion Euler (Vector3 e) => new Quaternion { eulerAngles = new Vector3 (e.x, e.y, (e.z % 360 + 360) % 360) };
	}

	public static class Mathf {
		public const float Rad2Deg = 180 / MathF.PI;
		public static float Clamp (float v, float min, float max) => Math.Clamp (v, min, max);
		public static float Atan2 (float y, float x) => MathF.Atan2 (y, x);
		// Blends along the shorter way round, so 350 to 10 passes through 0.
		public static float LerpAngle (float a, float b, float t) {
			float d = ((b - a) % 360 + 360) % 360;
			return a + (d > 180 ? d - 360 : d) * Clamp (t, 0, 1);
		}
	}

	public static class Random {
		static System.Random state = new System.Random ();
		public static void InitState (int seed) { state = new System.Random (seed); }
		public static int Range (int min, int max) => state.Next (min, max);
	}

	public static class Time {
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Input {
		// Set by the host: where the pointer is and whether it is pressed this frame.
		public static Vector3 mousePosition;
		public static bool held;
		internal static bool wasHeld;
		public static bool GetMouseButton (int button) => held;
		public static bool GetMouseButtonDown (int button) => held && !wasHeld;
		public static bool GetMouseButtonUp (int button) => !held && wasHeld;
	}

	public static class Application {
		public static int targetFrameRate;
		// What was asked for, kept for the host; nothing is opened or loaded.
		public static List<string> openedURLs = new List<string> ();
		public static string loadedLevel;
		public static void OpenURL (string url) { Console.Error.WriteLine ("OpenURL " + url); openedURLs.Add (url); }
		public static void LoadLevel (string name) { Console.Error.WriteLine ("LoadLevel " + name); loadedLevel = name; }
	}

	public static class WWW {
		public static string EscapeURL (string s) => System.Net.WebUtility.UrlEncode (s);
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : WaitForSeconds {
		public WaitForSecondsRealtime (float seconds) : base (seconds) { }
	}

	public class Object {
		public string name;
		public static void Destroy (Object obj, float t = 0) { Engine.destroys.Add ((obj, Time.time + t)); }
		public static T[] FindObjectsOfType<T> () => GameObject.all.Where (g => g.live).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		public static GameObject Instantiate (GameObject original) {
			var copies = new Dictionary<object, object> ();
			var copy = Copy (original, null, copies);
			// Fields that pointed inside the original now point at the copies.
			foreach (var c in copies.Values.OfType<MonoBehaviour> ())
				foreach (var f in c.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.GetValue (c) is object v && copies.TryGetValue (v, out var n))
						f.SetValue (c, n);
			return copy;
		}
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			var copy = Instantiate (original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
		static GameObject Copy (GameObject o, Transform parent, Dictionary<object, object> copies) {
			var g = new GameObject (o.name) { tag = o.tag, activeSelf = o.activeSelf };
			copies [o] = g;
			copies [o.transform] = g.transform;
			g.transform.parent = parent;
			g.transform.localPosition = o.transform.localPosition;
			g.transform.rotation = o.transform.rotation;
			foreach (var c in o.components.Skip (1)) {
				// MemberwiseClone copies every field, private and unserialised ones included, and
				// leaves any list or dictionary a component holds shared by original and copy;
				// Unity copies only serialised fields and gives the copy its own.
				var k = (Component)c.MemberwiseClone ();
				k.gameObject = g;
				g.components.Add (k);
				copies [c] = k;
			}
			foreach (var child in o.transform.children)
				Copy (child.gameObject, g.transform, copies);
			return g;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		internal bool destroyed;
		// Set by the host on a prefab's root: kept out of the scene.
		public bool prefab;
		public string tag = "Untagged";
		public bool activeSelf = true;
		public GameObject (string name) {
			this.name = name;
			components.Add (new Transform { gameObject = this });
			all.Add (this);
		}
		public Transform transform => (Transform)components [0];
		public bool activeInHierarchy => activeSelf && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy);
		internal bool live => !destroyed && activeInHierarchy;
		public T AddComponent<T> () where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add (c);
			return c;
		}
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		/// <summary>
		/// Only OnEnable is sent, and to every script below whatever its enabled flag; Unity sends
		/// OnEnable to enabled scripts only and sends OnDisable on deactivation, which this stub
		/// never does.
		/// </summary>
		public void SetActive (bool value) {
			bool shown = value && !activeSelf;
			activeSelf = value;
			if (shown)
				foreach (var m in transform.GetComponentsInChildren<MonoBehaviour> ())
					Engine.Send (m, "OnEnable");
		}
		public static GameObject Find (string name) => all.FirstOrDefault (g => g.live && g.name == name);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public T[] GetComponentsInChildren<T> () => gameObject.activeInHierarchy
			? gameObject.components.OfType<T> ().Concat (transform.children.SelectMany (c => c.GetComponentsInChildren<T> ())).ToArray ()
			: new T [0];
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion rotation;
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 up {
			get {
				float a = rotation.eulerAngles.z / Mathf.Rad2Deg;
				return new Vector3 (-MathF.Sin (a), MathF.Cos (a), 0);
			}
		}
		/// <summary>
		/// Positions just add up the parents' offsets, so unlike Unity a parent's rotation does not
		/// turn its children's positions.
		/// </summary>
		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}
		// Setting the parent keeps the world position.
		public Transform parent {
			get => parentTransform;
			set {
				var world = position;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = world;
			}
		}
		public Transform GetChild (int index) => children [index];
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public static void print (object message) { Console.Error.WriteLine (message); }
		public void StartCoroutine (IEnumerator routine) { Engine.Run (this, routine); }
	}

	public class Camera : Behaviour {
		/// <summary>
		/// The view is fixed at 500 by 1000 pixels and treated as orthographic, whatever the
		/// display; Unity takes both from the real screen and the camera's projection.
		/// </summary>
		public float orthographicSize = 5, pixelWidth = 500, pixelHeight = 1000;
		public static Camera main => GameObject.all.FirstOrDefault (g => g.live && g.tag == "MainCamera")?.GetComponent<Camera> ();
		float halfWidth => orthographicSize * pixelWidth / pixelHeight;
		public Vector3 ScreenToViewportPoint (Vector3 p) => new Vector3 (p.x / pixelWidth, p.y / pixelHeight, p.z);
		public Vector3 ScreenToWorldPoint (Vector3 p) {
			Vector3 v = ScreenToViewportPoint (p), c = transform.position;
			return new Vector3 (c.x + (v.x * 2 - 1) * halfWidth, c.y + (v.y * 2 - 1) * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToViewportPoint (Vector3 w) {
			Vector3 c = transform.position;
			return new Vector3 ((w.x - c.x) / halfWidth / 2 + 0.5f, (w.y - c.y) / orthographicSize / 2 + 0.5f, w.z - c.z);
		}
	}

	public class AudioSource : Behaviour {
		public int plays;
		public void Play () { plays++; }
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools;
		public void SetBool (string name, bool value) { (bools ??= new Dictionary<string, bool> ()) [name] = value; }
		public bool GetBool (string name) => bools != null && bools.GetValueOrDefault (name);
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D { }

	public class BoxCollider2D : Collider2D { }

	public class Collision2D {
		public GameObject gameObject;
	}

	// The host's side: what the engine's player loop and physics would do.
	public static class Engine {
		internal static List<(Object obj, float due)> destroys = new List<(Object, float)> ();
		static List<(MonoBehaviour owner, IEnumerator routine, bool real, float due)> routines = new List<(MonoBehaviour, IEnumerator, bool, float)> ();

		// A new, empty scene, with the pointer up; time and time scale carry over.
		public static void Clear () {
			Input.held = Input.wasHeld = false;
			GameObject.all.Clear ();
			destroys.Clear ();
			routines.Clear ();
		}

		// One frame of dt real seconds: Start, Update, coroutines, then due Destroys.
		public static void Step (float dt = 1 / 60f) {
			Time.time += dt * Time.timeScale;
			Time.realtimeSinceStartup += dt;
			List<MonoBehaviour> waiting;
			while ((waiting = Scripts ().Where (m => !m.started).ToList ()).Count > 0)
				foreach (var m in waiting) {
					m.started = true;
					Send (m, "Start");
				}
			foreach (var m in Scripts ())
				if (m.gameObject.live)
					Send (m, "Update");
			// Coroutines here stop only when their object is destroyed; Unity also stops them when
			// the object is deactivated.
			foreach (var r in routines.ToList ())
				if (r.due <= (r.real ? Time.realtimeSinceStartup : Time.time) && routines.Remove (r) && !r.owner.gameObject.destroyed)
					Run (r.owner, r.routine);
			foreach (var d in destroys.Where (d => d.due <= Time.time).ToList ()) {
				destroys.Remove (d);
				if (d.obj is GameObject g)
					Remove (g);
				else if (d.obj is Component c)
					c.gameObject.components.Remove (c);
			}
			Input.wasHeld = Input.held;
		}

		// A contact as the physics engine reports it, to the scripts of both objects.
		public static void Contact (GameObject a, GameObject b) {
			// A contact is delivered whether or not either object has a Rigidbody2D, which Unity
			// needs on at least one side before it reports anything.
			Collider2D ca = a.GetComponent<Collider2D> (), cb = b.GetComponent<Collider2D> ();
			bool trigger = ca.isTrigger || cb.isTrigger;
			if (ca.enabled && cb.enabled && a.live && b.live) {
				Tell (a, trigger, cb);
				Tell (b, trigger, ca);
			}
		}

		static void Tell (GameObject g, bool trigger, Collider2D other) {
			foreach (var m in g.components.OfType<MonoBehaviour> ().ToList ())
				Send (m, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? other : new Collision2D { gameObject = other.gameObject });
		}

		static IEnumerable<MonoBehaviour> Scripts () => Object.FindObjectsOfType<MonoBehaviour> ().Where (m => m.enabled);

		/// <summary>
		/// An exception thrown by a script is not caught, so it ends the whole Step; Unity logs it
		/// and carries on with the frame.
		/// </summary>
		internal static void Send (MonoBehaviour m, string method, params object[] args) {
			m.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke (m, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void Run (MonoBehaviour owner, IEnumerator routine) {
			if (!routine.MoveNext ())
				return;
			var wait = routine.Current as WaitForSeconds;
			bool real = wait is WaitForSecondsRealtime;
			routines.Add ((owner, routine, real, (real ? Time.realtimeSinceStartup : Time.time) + (wait?.seconds ?? 0)));
		}

		static void Remove (GameObject g) {
			g.destroyed = true;
			g.transform.parent = null;
			foreach (var c in g.transform.children.ToList ())
				Remove (c.gameObject);
			GameObject.all.Remove (g);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}

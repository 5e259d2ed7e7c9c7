// Stand-in for the Unity engine, which can't be had here: the members that src/ and play/ call, with
// the engine's lifecycle, coroutines, scene loading and frame loop (Engine) in plain C#. There is no
// renderer, sound or device: the start program prints what the screen would show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Bounds {
		public Vector3 center, size;

		public Bounds (Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}
	}

	public enum Space { World, Self }
	public enum KeyCode { Escape = 27 }

	public static class Random {
		static System.Random random = new System.Random();

		public static float Range (float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class Time {
		/// <summary>The frame loop's fixed step: 60 frames a second.</summary>
		public static float deltaTime = 1f / 60;
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}

	public static class Input {
		/// <summary>Set by the host for the one frame in which the screen or Escape is pressed.</summary>
		public static bool mouseDown, escapeDown;

		public static bool GetMouseButtonDown (int button) {
			return button == 0 && mouseDown;
		}

		public static bool GetKeyDown (KeyCode key) {
			return key == KeyCode.Escape && escapeDown;
		}
	}

	public static class Application {
		public static int loadedLevel { get { return Engine.level; } }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel (string name) {
			Engine.pending = Engine.sceneNames.IndexOf(name);
		}

		public static void LoadLevel (int index) {
			Engine.pending = index;
		}

		public static void Quit () {
			Engine.quit = true;
		}
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) { }
	}

	public class AudioClip {
		public string name;
	}

	public class Texture2D { }

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame { }

	public class GameObject {
		public string name;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			activeSelf = true;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get; private set; }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find (string name) {
			return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour && activeInHierarchy) {
				Engine.Enable(component as MonoBehaviour);
			}
			return component;
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>Calls the method of that name, private ones too, on every component that has it.</summary>
		public void SendMessage (string methodName, object value = null) {
			foreach (Component component in components.ToArray()) {
				Engine.Call(component, methodName, value);
			}
		}

		/// <summary>Enables or disables the behaviours of this object and of its children whose
		/// activeInHierarchy changes.</summary>
		public void SetActive (bool value) {
			List<GameObject> below = Engine.objects.FindAll(o => o.IsBelow(this));
			List<bool> was = below.ConvertAll(o => o.activeInHierarchy);
			activeSelf = value;
			for (int i = 0; i < below.Count; i++) {
				if (was[i] == below[i].activeInHierarchy) {
					continue;
				}
				foreach (MonoBehaviour behaviour in below[i].components.OfType<MonoBehaviour>().ToList()) {
					if (was[i]) {
						Engine.Disable(behaviour);
					}
					else {
						Engine.Enable(behaviour);
					}
				}
			}
		}

		bool IsBelow (GameObject other) {
			return this == other || (transform.parent != null && transform.parent.gameObject.IsBelow(other));
		}
	}

	public class Component {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		/// <summary>The only renderers here are the 2D toolkit's sprite meshes: a unit square sized by
		/// the sprite's scale, then by the transform's localScale, centred on the position.</summary>
		public Renderer renderer {
			get {
				Vector3 s = GetComponent<tk2dBaseSprite>().scale;
				Vector3 l = transform.localScale;
				return new Renderer { bounds = new Bounds(transform.position, new Vector3(s.x * l.x, s.y * l.y, s.z * l.z)) };
			}
		}

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Renderer {
		public Bounds bounds;
	}

	/// <summary>A child keeps its offset from its parent and moves with it. Only the up axis turns, and
	/// no turned object moves, so Translate does not rotate its vector.</summary>
	public class Transform : Component {
		Transform parentTransform;
		Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 keep = position;
				parentTransform = value;
				position = keep;
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public void Translate (Vector3 translation, Space relativeTo = Space.Self) {
			position += translation;
		}

		public void Rotate (Vector3 axis, float angle) {
			eulerAngles += axis * angle;
		}
	}

	public class MonoBehaviour : Component {
		internal bool awake, enabled, started;

		public void StartCoroutine (string methodName) {
			Engine.Step(new Engine.Routine { owner = this, body = (IEnumerator)Engine.Call(this, methodName, null) });
		}
	}

	public class Animation : Component {
		public void Play (string animation) {
			Console.WriteLine(gameObject.name + " plays " + animation);
		}
	}

	/// <summary>The device's speaker: prints the clip it sounds.</summary>
	public class AudioSource : Component {
		public void PlayOneShot (AudioClip clip) {
			Console.WriteLine("sound: " + clip.name);
		}
	}

	/// <summary>The engine's part that the host drives: the scenes it can load and one frame of the
	/// loop. Statics keep their values across loads, as in the engine.</summary>
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static bool quit;
		internal static List<string> sceneNames = new List<string>();
		internal static int level, pending = -1;
		static List<Action> builders = new List<Action>();
		static List<Routine> routines = new List<Routine>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool loading;
		static double time;

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public double until;
			public bool endOfFrame;
		}

		public static void AddScene (string name, Action build) {
			sceneNames.Add(name);
			builders.Add(build);
		}

		/// <summary>Unloads every object of the scene, then builds the new one and wakes and enables
		/// its active behaviours, with their fields already joined.</summary>
		public static void Load (string name) {
			Load(sceneNames.IndexOf(name));
		}

		static void Load (int index) {
			foreach (MonoBehaviour behaviour in Behaviours()) {
				Disable(behaviour);
			}
			objects.Clear();
			routines.Clear();
			level = index;
			loading = true;
			builders[index]();
			loading = false;
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (behaviour.gameObject.activeInHierarchy) {
					Enable(behaviour);
				}
			}
		}

		/// <summary>One frame: Start of the behaviours that have not started, Update of every
		/// running behaviour, then the UI's touch, the coroutines that are due, the end of the frame
		/// and a pending scene load.</summary>
		public static void Frame (Action touch = null) {
			time += Time.deltaTime;
			List<MonoBehaviour> running = Behaviours().Where(b => b.enabled).ToList();
			foreach (MonoBehaviour behaviour in running) {
				if (behaviour.enabled && !behaviour.started) {
					behaviour.started = true;
					Call(behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in running) {
				if (behaviour.enabled) {
					Call(behaviour, "Update", null);
				}
			}
			if (touch != null) {
				touch();
			}
			Resume(false);
			Resume(true);
			Input.mouseDown = Input.escapeDown = false;
			if (pending >= 0) {
				int index = pending;
				pending = -1;
				Load(index);
			}
		}

		static List<MonoBehaviour> Behaviours () {
			return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		static void Resume (bool endOfFrame) {
			foreach (Routine routine in routines.ToArray()) {
				if (routine.endOfFrame == endOfFrame && time >= routine.until && routines.Remove(routine)) {
					Step(routine);
				}
			}
		}

		/// <summary>Runs a coroutine up to its next yield, and keeps it while its behaviour is
		/// enabled.</summary>
		internal static void Step (Routine routine) {
			if (!routine.body.MoveNext() || !routine.owner.enabled) {
				return;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.endOfFrame = routine.body.Current is WaitForEndOfFrame;
			routine.until = wait != null ? time + wait.seconds - 0.0001 : time + 0.0001;
			routines.Add(routine);
		}

		internal static void Enable (MonoBehaviour behaviour) {
			if (loading) {
				return;
			}
			if (!behaviour.awake) {
				behaviour.awake = true;
				Call(behaviour, "Awake", null);
			}
			behaviour.enabled = true;
			Call(behaviour, "OnEnable", null);
		}

		/// <summary>Also stops the behaviour's coroutines.</summary>
		internal static void Disable (MonoBehaviour behaviour) {
			if (loading || !behaviour.enabled) {
				return;
			}
			behaviour.enabled = false;
			routines.RemoveAll(r => r.owner == behaviour);
			Call(behaviour, "OnDisable", null);
		}

		internal static object Call (object target, string name, object value) {
			string key = target.GetType().FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				method = methods[key] = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			if (method == null) {
				return null;
			}
			return method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { value });
		}
	}
}

// Stand-in for the Unity engine: only what src/ and the other stand-ins call. There is no window, sound
// device or asset pipeline; the host (example/Program.cs) builds each level and plays it frame by frame
// through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(Live(a), Live(b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		static Object Live(Object o) { return o is null || o.destroyed ? null : o; }

		/// <summary>
		/// Unlike Unity, which destroys at the end of the frame, this takes effect at once: a
		/// component leaves its object's list, or an object leaves the scene with its components
		/// marked destroyed, before the caller's next line.
		/// </summary>
		public static void Destroy(Object o)
		{
			var c = o as Component;
			if (c != null) c.gameObject.components.Remove(c);
			else
			{
				foreach (Component k in ((GameObject)o).components) k.destroyed = true;
				Engine.objects.Remove((GameObject)o);
			}
			o.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o) { (o as GameObject ?? ((Component)o).gameObject).kept = true; }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.Live().Where(type.IsInstanceOfType).ToArray(); }

		/// <summary>
		/// Components are copied field by field with MemberwiseClone, so reference fields are
		/// shared with the source, and no child objects are copied; Unity copies serialized values
		/// and the whole hierarchy.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var copy = new GameObject(source.name + "(Clone)") { active = source.active };
			copy.transform.position = source.transform.position;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform)) copy.Add((Component)c.MemberwiseClone());
			return (T)(original is GameObject ? copy : (Object)copy.GetComponent(original.GetType()));
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, kept;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.active && g.name == name); }
		public T AddComponent<T>() where T : Component { return (T)Add((Component)Activator.CreateInstance(typeof(T))); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		internal Component Add(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			var m = c as MonoBehaviour;
			if (m != null)
			{
				m.routines = new List<Coroutine>();
				m.awake = m.started = false;
				if (active) m.Wake();
			}
			return c;
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
				if (value) m.Wake(); else m.Sleep();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value)
		{
			object[] args = value == null ? new object[0] : new[] { value };
			bool received = false;
			foreach (Component c in components.ToList()) received |= Engine.Call(c, methodName, args);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	/// <summary>
	/// Setting enabled here is a plain field write; unlike Unity, a change calls neither OnEnable
	/// nor OnDisable.
	/// </summary>
	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> routines;
		internal bool awake, started;

		internal void Wake()
		{
			if (!awake) { awake = true; Engine.Call(this, "Awake"); }
			if (enabled && !destroyed) Engine.Call(this, "OnEnable");
		}

		internal void Sleep()
		{
			if (enabled) Engine.Call(this, "OnDisable");
			StopAllCoroutines();
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Run((IEnumerator)Engine.Find(this, methodName, 1).Invoke(this, new[] { value }), methodName);
		}

		Coroutine Run(IEnumerator routine, string name)
		{
			var c = new Coroutine { routine = routine, name = name };
			routines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName) { foreach (Coroutine c in routines) if (c.name == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in routines) c.done = true; }
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal int frame = -1;
		internal float until;
		internal Coroutine inner;

		// Runs the routine to its next yield, unless it waits or has already run this frame.
		internal void Step()
		{
			if (done || frame == Engine.frame || Time.time < until || (inner != null && !inner.done)) return;
			frame = Engine.frame;
			try
			{
				if (!routine.MoveNext()) { done = true; return; }
				inner = routine.Current as Coroutine;
				var wait = routine.Current as WaitForSeconds;
				if (wait != null) until = Time.time + wait.seconds;
			}
			catch (Exception e) { done = true; Debug.LogError(e); }
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// What Unity does around the scripts: the frame loop, input, level loads.
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static int frame, pending = -1;
		public static Action[] Levels;

		internal static Component[] Live() { return objects.Where(g => g.active).SelectMany(g => g.components).ToArray(); }

		// One frame: Starts, Updates, then coroutines, then a level load if one was asked for.
		public static void Frame(float delta)
		{
			frame++;
			Time.deltaTime = delta;
			Time.time += delta;
			MonoBehaviour[] live = Live().OfType<MonoBehaviour>().ToArray();
			foreach (MonoBehaviour m in live)
				if (Runs(m) && !m.started) { m.started = true; Call(m, "Start"); }
			foreach (MonoBehaviour m in live)
				if (Runs(m)) Call(m, "Update");
			foreach (MonoBehaviour m in live)
			{
				foreach (Coroutine c in m.routines.ToArray()) if (!m.destroyed) c.Step();
				m.routines.RemoveAll(c => c.done);
			}
			Input.down = Input.up = false;
			if (pending >= 0) Load(pending);
		}

		static bool Runs(MonoBehaviour m) { return m.enabled && !m.destroyed && m.gameObject.active; }

		// Puts the mouse button down or up at a position for the next frame.
		public static void Mouse(bool down, Vector3 position)
		{
			Input.mousePosition = position;
			if (down) Input.down = true; else Input.up = true;
		}

		public static void Load(int level)
		{
			pending = -1;
			foreach (GameObject g in objects.Where(g => !g.kept).ToList()) Object.Destroy(g);
			Application.loadedLevel = level;
			Levels[level]();
		}

		public static void Clear()
		{
			pending = -1;
			foreach (GameObject g in objects.ToList()) Object.Destroy(g);
		}

		internal static MethodInfo Find(object target, string method, int parameters)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == method && m.GetParameters().Length == parameters) return m;
			return null;
		}

		// Calls a script's message; what it throws is logged and the game goes on.
		internal static bool Call(object target, string method, params object[] args)
		{
			MethodInfo m = Find(target, method, args.Length);
			if (m == null) return false;
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			return true;
		}
	}

	public static class Application
	{
		/// <summary>
		/// Unity gives a per-application folder; here it is the process's current directory, which
		/// the tests repoint.
		/// </summary>
		public static string persistentDataPath = Directory.GetCurrentDirectory();
		public static int loadedLevel;
		public static void LoadLevel(int index) { Engine.pending = index; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y) : this(x, y, 0) { }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return a + b * -1; }
		public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public static class Mathf { public static float Abs(float f) { return Math.Abs(f); } }

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Time { public static float deltaTime, time; }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool down, up;
		/// <summary>
		/// Only button 0 is modelled; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
	}

	/// <summary>
	/// Settable here so the host can choose a size; in Unity these are read-only.
	/// </summary>
	public static class Screen { public static int width, height; }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		/// <summary>
		/// Unlike Unity, which returns the first enabled camera tagged MainCamera, this returns any
		/// camera on an active object, enabled or not.
		/// </summary>
		public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }
	}

	public class Renderer : Component
	{
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer { public Sprite sprite; }

	public struct Bounds { public Vector3 size; }

	// A blank placeholder picture, at 100 pixels a world unit.
	public class Sprite : Object
	{
		public Bounds bounds;
		public Sprite(int width, int height) { bounds.size = new Vector3(width / 100f, height / 100f); }
	}

	// A blank placeholder clip that plays for its length.
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		float end;
		public bool isPlaying { get { return clip != null && Time.time < end; } }
		public void Play() { end = Time.time + clip.length; Debug.Log("play " + clip.name); }
		public void Stop() { end = 0; }
	}

	public class AudioListener : Behaviour { public static bool pause; }

	// Kept in playerprefs.txt in persistentDataPath, read on first use.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string Path { get { return System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return prefs;
			}
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string value;
			return Prefs.TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static int GetInt(string key, int defaultValue) { return (int)GetFloat(key, defaultValue); }
		public static void SetFloat(string key, float value) { Prefs[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetInt(string key, int value) { Prefs[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void Save() { File.WriteAllLines(Path, Prefs.Select(p => p.Key + "=" + p.Value)); }
	}

	public enum TextAnchor { LowerCenter }

	public class GUIStyle { }

	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

// A plain stand-in for the Unity engine: the frame loop, time, input, level loading, random numbers and PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's handle on the engine: it builds scenes through builder and drives them with Step.</summary>
	public static class Engine
	{
		public const float step = 0.02f;
		public static Action<string> builder;
		public static string scene;
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> destroying = new List<GameObject>();
		internal static string levelToLoad;
		static List<Routine> routines = new List<Routine>();
		static int frame;

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int nextFrame;
			public double until;
		}

		/// <summary>Clears the scene and has the host build the named one.</summary>
		public static void Load(string name)
		{
			foreach (GameObject go in objects.ToList())
				Send(go, "OnDestroy");
			objects.Clear();
			routines.Clear();
			destroying.Clear();
			scene = name;
			builder(name);
		}

		/// <summary>Keeps an object out of the scene, as a prefab that Instantiate copies.</summary>
		public static GameObject Prefab(GameObject go)
		{
			objects.Remove(go);
			return go;
		}

		/// <summary>Sends a message to every script on the object that has a method of that name.</summary>
		public static void Send(GameObject target, string message, object argument = null)
		{
			foreach (Component c in target.components.ToList())
				Send(c, message, argument);
		}

		/// <summary>One frame of a fixed 0.02 s; physics is where the host delivers collisions and triggers.</summary>
		public static void Step(Action physics = null)
		{
			frame++;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += step;
			foreach (Component c in Live())
				if (!c.awoken && c.gameObject.activeSelf) { c.awoken = true; Send(c, "Awake"); }
			foreach (Component c in Live())
				if (!c.started && c.gameObject.activeSelf) { c.started = true; Send(c, "Start"); }
			if (Time.timeScale != 0)
				foreach (Component c in Live())
					Send(c, "FixedUpdate");
			physics?.Invoke();
			if (Time.timeScale != 0)
				foreach (Component c in Live())
					if (c is Rigidbody body && !body.isKinematic)
						c.transform.position += body.velocity * Time.deltaTime;
			foreach (Component c in Live())
				Send(c, "Update");
			foreach (Routine r in routines.ToList())
				if (r.nextFrame <= frame && Time.time >= r.until)
					Resume(r);
			foreach (GameObject go in destroying)
				objects.Remove(go);
			routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
			destroying.Clear();
			Input.before = new HashSet<KeyCode>(Input.keysHeld);
			Input.mouseBefore = Input.mouseButtonHeld;
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				Load(name);
			}
		}

		static IEnumerable<Component> Live()
		{
			return objects.ToList().SelectMany(o => o.components.ToList());
		}

		/// <summary>Reaches private methods by name, as the engine's messages do; inactive objects get none.</summary>
		static void Send(Component c, string message, object argument = null)
		{
			MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && c is MonoBehaviour && c.gameObject.activeSelf)
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
		}

		internal static void Resume(Routine r)
		{
			routines.Remove(r);
			if (!r.body.MoveNext())
				return;
			r.nextFrame = frame + 1;
			r.until = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			routines.Add(r);
		}
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float realtimeSinceStartup;
		internal static double time;

		public static float deltaTime { get { return Engine.step * timeScale; } }
	}

	public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, R, Escape }

	/// <summary>The host sets keysHeld, mouseButtonHeld and mousePosition before each frame.</summary>
	public static class Input
	{
		public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		public static bool mouseButtonHeld;
		public static Vector3 mousePosition;
		internal static HashSet<KeyCode> before = new HashSet<KeyCode>();
		internal static bool mouseBefore;

		public static bool GetKey(KeyCode key)
		{
			return keysHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysHeld.Contains(key) && !before.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return mouseButtonHeld && !mouseBefore;
		}
	}

	public static class Application
	{
		/// <summary>The level is loaded at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.levelToLoad = name;
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)generator.NextDouble();
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.magnitude > 1);
				return v;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	/// <summary>Kept in a plain file in the working directory, read at the first use and written by Save.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values()
		{
			if (values == null)
				values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
			return values;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Values().TryGetValue(key, out int v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
		}

		public static void DeleteAll()
		{
			Values().Clear();
		}

		public static void Save()
		{
			File.WriteAllLines(file, Values().Select(p => p.Key + "=" + p.Value));
		}
	}
}

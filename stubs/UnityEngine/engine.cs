// Stand-in for the Unity engine: time, input, the raycast, saving, logging, coroutines and the frame
// loop that the start drives. Time is simulated: it moves only when a frame runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		public static Vector3 mousePosition;

		/// <summary>
		/// Set by the start for one frame: buttons 0 (left) and 1 (right), and named buttons.
		/// </summary>
		public static bool[] mouse_down = new bool[2];

		public static bool[] mouse_up = new bool[2];

		public static HashSet<string> buttons_down = new HashSet<string>();

		public static bool GetMouseButtonDown(int button) { return mouse_down[button]; }

		public static bool GetMouseButtonUp(int button) { return mouse_up[button]; }

		public static bool GetButtonDown(string buttonName) { return buttons_down.Contains(buttonName); }
	}

	public static class Application
	{
		public static int targetFrameRate;

		public static bool runInBackground;

		/// <summary>
		/// Ends the run after the current frame.
		/// </summary>
		public static void Quit() { engine.quit = true; }

		/// <summary>
		/// Opens nothing: the address is printed.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>
	/// Kept as "key&lt;tab&gt;value" lines in a plain text file, so a save outlives the run. The file is
	/// PLAYERPREFS_PATH, or playerprefs.txt in the user's application data folder.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values;

		private static string values_path;

		public static string path
		{
			get
			{
				return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "match3", "playerprefs.txt");
			}
		}

		private static Dictionary<string, int> load()
		{
			if(values != null && values_path == path) return values;
			values_path = path;
			values = new Dictionary<string, int>();
			if(File.Exists(values_path))
			{
				foreach(string line in File.ReadAllLines(values_path))
				{
					string[] parts = line.Split('\t');
					if(parts.Length == 2) values[parts[0]] = int.Parse(parts[1]);
				}
			}
			return values;
		}

		private static void save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(values_path)));
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, int> pair in values) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(values_path, lines);
		}

		public static void SetInt(string key, int value) { load()[key] = value; save(); }

		public static int GetInt(string key) { int value; load().TryGetValue(key, out value); return value; }

		public static bool HasKey(string key) { return load().ContainsKey(key); }

		public static void DeleteAll() { load().Clear(); save(); }
	}

	public struct Ray
	{
		public Vector3 origin;

		public Ray(Vector3 origin) { this.origin = origin; }
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public class Camera : Behaviour
	{
		private static Camera main_camera = new Camera();

		public static Camera main { get { return main_camera; } }

		/// <summary>
		/// The screen is the board's plane: a mouse position is a point (x, y) of it.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position); }
	}

	public static class Physics
	{
		/// <summary>
		/// Hits the front-most (lowest z) active tagged object whose unit square holds the ray's point.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			foreach(GameObject candidate in engine.scene)
			{
				Vector3 at = candidate.transform.position;
				if(!candidate.active || candidate.tag == "Untagged" || Math.Abs(at.x - ray.origin.x) > 0.5f ||
					Math.Abs(at.y - ray.origin.y) > 0.5f) continue;
				if(!hitInfo.transform || at.z <= hitInfo.transform.position.z) hitInfo.transform = candidate.transform;
			}
			return hitInfo.transform;
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;

		internal IEnumerator routine;

		internal bool done;

		internal float resume_at;

		internal Coroutine waiting_for;
	}

	/// <summary>
	/// The frame loop: begin() runs Awake of every component, then Start of every component; each
	/// frame() then runs FixedUpdate, Update and the coroutines, as Unity orders them, and destroys
	/// what was destroyed during the frame. An exception is printed and the game goes on, as in Unity.
	/// </summary>
	public static class engine
	{
		public const float frame_time = 0.02f;

		public static List<GameObject> scene = new List<GameObject>();

		public static List<Exception> errors = new List<Exception>();

		public static bool quit;

		internal static List<Object> doomed = new List<Object>();

		private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		private static List<Coroutine> coroutines = new List<Coroutine>();

		private static bool running;

		private static long frames;

		public static void reset()
		{
			scene.Clear();
			errors.Clear();
			doomed.Clear();
			behaviours.Clear();
			started.Clear();
			coroutines.Clear();
			running = false;
			quit = false;
			frames = 0;
			Time.time = 0;
			clear_input();
		}

		/// <summary>
		/// Takes an object and its children out of the scene: like a prefab, it is only there to be
		/// cloned.
		/// </summary>
		public static void prefab(GameObject original)
		{
			scene.Remove(original);
			foreach(Component component in original.components)
				if(component is MonoBehaviour) behaviours.Remove((MonoBehaviour)component);
			foreach(Transform child in original.transform.children) prefab(child.gameObject);
		}

		internal static void add(MonoBehaviour behaviour)
		{
			behaviours.Add(behaviour);
			if(running) call(behaviour, "Awake");
		}

		public static void begin()
		{
			running = true;
			foreach(MonoBehaviour behaviour in behaviours.ToArray()) call(behaviour, "Awake");
			start_new();
		}

		public static void frame()
		{
			frames += 1;
			Time.deltaTime = frame_time;
			Time.time = (float)(frames * (double)frame_time);
			start_new();
			foreach(MonoBehaviour behaviour in behaviours.ToArray())
				if(behaviour && behaviour.gameObject.active) call(behaviour, "FixedUpdate");
			foreach(MonoBehaviour behaviour in behaviours.ToArray())
				if(behaviour && behaviour.gameObject.active) call(behaviour, "Update");
			foreach(Coroutine coroutine in coroutines.ToArray())
			{
				if(coroutine.done || !coroutine.owner) coroutine.done = true;
				else if(coroutine.waiting_for != null ? coroutine.waiting_for.done : Time.time >= coroutine.resume_at) step(coroutine);
			}
			coroutines.RemoveAll(c => c.done);
			foreach(Object o in doomed.ToArray()) destroy(o);
			doomed.Clear();
			clear_input();
		}

		public static void run(float seconds)
		{
			for(int i = 0; i < Math.Round(seconds / frame_time) && !quit; i++) frame();
		}

		private static void clear_input()
		{
			Input.mouse_down = new bool[2];
			Input.mouse_up = new bool[2];
			Input.buttons_down.Clear();
		}

		private static void start_new()
		{
			foreach(MonoBehaviour behaviour in behaviours.ToArray())
				if(started.Add(behaviour)) call(behaviour, "Start");
		}

		private static void call(MonoBehaviour behaviour, string method)
		{
			MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if(info == null) return;
			try { info.Invoke(behaviour, null); }
			catch(TargetInvocationException e) { log(e.InnerException); }
		}

		private static void log(Exception e)
		{
			errors.Add(e);
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static Coroutine start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine();
			coroutine.owner = owner;
			coroutine.routine = routine;
			step(coroutine);
			if(!coroutine.done) coroutines.Add(coroutine);
			return coroutine;
		}

		private static void step(Coroutine coroutine)
		{
			try { coroutine.done = !coroutine.routine.MoveNext(); }
			catch(Exception e) { coroutine.done = true; log(e); }
			if(coroutine.done) return;
			object current = coroutine.routine.Current;
			coroutine.waiting_for = current as Coroutine;
			coroutine.resume_at = current is WaitForSeconds ? Time.time + ((WaitForSeconds)current).seconds : 0;
		}

		private static void destroy(Object o)
		{
			o.destroyed = true;
			if(o is Component)
			{
				((Component)o).gameObject.components.Remove((Component)o);
				return;
			}
			GameObject gone = (GameObject)o;
			scene.Remove(gone);
			foreach(Component component in gone.components) component.destroyed = true;
			gone.transform.parent = null;
			foreach(Transform child in gone.transform.children.ToArray()) destroy(child.gameObject);
		}
	}
}

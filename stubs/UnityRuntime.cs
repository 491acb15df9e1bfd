// Stand-in for part of the Unity engine (UnityEngine), which cannot be had here: the scene and
// frame loop that calls the scripts (Engine, which the player drives), and Application, Time,
// Screen, Input, GUI, Physics, PlayerPrefs, Resources and Debug, with only the members that the
// game's scripts, the other stand-ins and the player call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// What one GUI.Button or GUI.Label drew in the last frame.
	/// </summary>
	public record GUIDrawn(string Kind, Rect Rect, string Text, GUIStyle Style);

	/// <summary>
	/// The engine's loop: the scenes by name, the objects of the loaded one, and the frame that
	/// calls their scripts.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static string pendingScene;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Each scene's builder makes its objects and sets their inspector values.
		/// </summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static string SceneName { get; private set; }
		public static bool Quitting { get; set; }
		public static float FrameTime = 1 / 30f;
		public static Action<string> Print = Console.WriteLine;
		public static readonly List<GUIDrawn> Drawn = new List<GUIDrawn>();

		public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

		/// <summary>
		/// The old scene's objects go, the new scene's are made, then their scripts wake.
		/// </summary>
		public static void LoadScene(string name)
		{
			if (!Scenes.TryGetValue(name, out Action build))
			{
				Print("error: scene " + name + " is not in the build");
				return;
			}
			foreach (GameObject o in objects) o.destroyed = true;
			pendingScene = null;
			objects.Clear();
			destroyQueue.Clear();
			Drawn.Clear();
			SceneName = name;
			Print("scene: " + name);
			build();
			foreach (GameObject root in objects.Where(o => o.transform.parent is null).ToList())
				Awaken(root);
		}

		/// <summary>
		/// Start for scripts that have not started, then Update and OnGUI for the scripts of active
		/// objects; at the end, destroyed objects go and a requested scene loads.
		/// </summary>
		public static void Frame()
		{
			List<MonoBehaviour> scripts = objects.Where(o => o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour s in scripts)
				if (!s.started && Live(s)) { s.started = true; Call(s, "Start"); }
			foreach (MonoBehaviour s in scripts)
				if (Live(s)) Call(s, "Update");
			Drawn.Clear();
			foreach (MonoBehaviour s in scripts)
				if (Live(s)) Call(s, "OnGUI");
			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			Time.time += FrameTime;
			Input.EndFrame();
			if (pendingScene != null)
			{
				string next = pendingScene;
				pendingScene = null;
				LoadScene(next);
			}
		}

		static bool Live(MonoBehaviour s) => !s.gameObject.destroyed && s.gameObject.activeInHierarchy;

		static void DestroyNow(Object o)
		{
			if (!(o is GameObject go) || go.destroyed) return;
			foreach (Transform t in go.transform.SelfAndDescendants().ToList())
			{
				t.gameObject.destroyed = true;
				objects.Remove(t.gameObject);
			}
			go.transform.parent?.children.Remove(go.transform);
		}

		/// <summary>
		/// Awake, once, for the scripts of the active objects in this hierarchy.
		/// </summary>
		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Transform t in go.transform.SelfAndDescendants().ToList())
				foreach (MonoBehaviour s in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (!s.awoken && t.gameObject.activeInHierarchy) { s.awoken = true; Call(s, "Awake"); }
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		static void Call(MonoBehaviour s, string name)
		{
			MethodInfo m = FindMethod(s.GetType(), name);
			if (m != null) Call(s, m, null);
		}

		/// <summary>
		/// As in Unity, an exception in a script is reported and the frame goes on.
		/// </summary>
		internal static void Call(MonoBehaviour s, MethodInfo m, object[] args)
		{
			try { m.Invoke(s, args); }
			catch (TargetInvocationException e)
			{
				Exception x = e.InnerException;
				Print("error: " + x.GetType().Name + ": " + x.Message + " in " + s.GetType().Name + "." + m.Name
					+ " " + x.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
			}
		}
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability => NetworkReachability.NotReachable;

		/// <summary>
		/// The scene loads at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name) => Engine.pendingScene = name;

		public static void Quit()
		{
			if (!Engine.Quitting) Engine.Print("quit");
			Engine.Quitting = true;
		}

		public static void OpenURL(string url) => Engine.Print("url: " + url);
	}

	public static class Time
	{
		public static float deltaTime => Engine.FrameTime;
		public static float time { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// What the player feeds for the next frame: the mouse, keys, axes and touches.
	/// </summary>
	public static class Input
	{
		static bool wasHeld;
		public static bool MouseHeld;
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];

		public static bool GetMouseButtonDown(int button) => button == 0 && MouseHeld && !wasHeld;
		public static bool GetMouseButtonUp(int button) => button == 0 && !MouseHeld && wasHeld;
		public static bool GetKey(KeyCode key) => KeysDown.Contains(key);
		public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
		public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0;

		internal static void EndFrame()
		{
			wasHeld = MouseHeld;
			KeysDown.Clear();
			Axes.Clear();
			touches = new Touch[0];
		}
	}

	/// <summary>
	/// Rects run down from the top of the screen; a button answers true when the mouse went down
	/// inside it in this frame.
	/// </summary>
	public static class GUI
	{
		public static GUISkin skin { get; set; }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Engine.Drawn.Add(new GUIDrawn("button", position, text, style));
			Vector3 m = Input.mousePosition;
			return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}

		public static void Label(Rect position, string text, GUIStyle style) =>
			Engine.Drawn.Add(new GUIDrawn("label", position, text, style));
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest box collider of an active object along the ray.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			foreach (BoxCollider c in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()))
			{
				float t = c.Hit(ray);
				if (t >= 0 && t <= maxDistance && (hitInfo.collider is null || t < hitInfo.distance))
					hitInfo = new RaycastHit { collider = c, distance = t };
			}
			return !(hitInfo.collider is null);
		}
	}

	/// <summary>
	/// Kept in a file (FilePath) so that values last from one run to the next.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, int> ints = new SortedDictionary<string, int>();
		static readonly SortedDictionary<string, float> floats = new SortedDictionary<string, float>();
		static string filePath;

		public static string FilePath
		{
			get => filePath;
			set
			{
				filePath = value;
				ints.Clear();
				floats.Clear();
				if (!File.Exists(value)) return;
				foreach (string[] p in File.ReadAllLines(value).Select(l => l.Split('\t')).Where(p => p.Length == 3))
				{
					if (p[0] == "int") ints[p[1]] = int.Parse(p[2], CultureInfo.InvariantCulture);
					else floats[p[1]] = float.Parse(p[2], CultureInfo.InvariantCulture);
				}
			}
		}

		public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;
		public static float GetFloat(string key) => floats.TryGetValue(key, out float v) ? v : 0;
		public static void SetInt(string key, int value) { ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { floats[key] = value; Save(); }

		public static IEnumerable<string> Entries =>
			ints.Select(p => p.Key + " " + p.Value).Concat(floats.Select(p => p.Key + " " + p.Value.ToString(CultureInfo.InvariantCulture)));

		static void Save()
		{
			if (filePath == null) return;
			File.WriteAllLines(filePath, ints.Select(p => "int\t" + p.Key + "\t" + p.Value)
				.Concat(floats.Select(p => "float\t" + p.Key + "\t" + p.Value.ToString("R", CultureInfo.InvariantCulture))));
		}
	}

	/// <summary>
	/// Loads the placeholder at Resources/PATH: a .png gives a blank texture, a .prefab a template
	/// object with the components that its lines name (Renderer, BoxCollider [sx sy sz], TextMesh),
	/// whose renderer's material carries the resource's name. A missing resource gives null.
	/// </summary>
	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object o)) return o;
			string file = Path.Combine(Root, path), name = Path.GetFileName(path);
			if (File.Exists(file + ".png")) o = new Texture2D(64, 64) { name = name };
			else if (File.Exists(file + ".prefab")) o = Prefab(name, File.ReadAllLines(file + ".prefab"));
			return loaded[path] = o;
		}

		static GameObject Prefab(string name, string[] lines)
		{
			var go = new GameObject(name, false);
			foreach (string[] p in lines.Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(p => p.Length > 0))
			{
				if (p[0] == "Renderer") go.AddComponent<Renderer>().material.name = name;
				if (p[0] == "TextMesh") go.AddComponent<TextMesh>();
				if (p[0] != "BoxCollider") continue;
				BoxCollider c = go.AddComponent<BoxCollider>();
				if (p.Length == 4)
					c.size = new Vector3(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture), float.Parse(p[3], CultureInfo.InvariantCulture));
			}
			return go;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Print("log: " + message);
	}
}

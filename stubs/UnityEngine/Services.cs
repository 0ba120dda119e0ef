// Stand-in for the Unity engine's static services (UnityEngine): Time, Debug, Screen, Application,
// PlayerPrefs (a file under persistentDataPath), Resources (prefabs registered by the host, blank
// placeholders for missing art), Input (driven by the host), SceneManager and Physics2D.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return Runtime.frame; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Trace("log: " + message); }
		public static void LogWarning(object message) { Host.Trace("warning: " + message); }
		public static void LogError(object message) { Host.Trace("error: " + message); }
		public static void LogException(Exception e) { Host.Errors.Add(e); Host.Trace("exception: " + e); }
	}

	public static class Screen
	{
		/// <summary>
		/// The size starts at a fixed 768 by 1136 and changes only through the internal setters.
		/// Unity reports the real display or window size.
		/// </summary>
		public static int width { get; internal set; } = 768;
		public static int height { get; internal set; } = 1136;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>
		/// Platform, editor flag and reachability are fixed values here. Unity reports the device
		/// actually running the game and its current network state.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>
		/// Defaults to a folder in the system temp directory. Unity's path is a per-application
		/// folder chosen by the platform.
		/// </summary>
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "game-data");
		/// <summary>
		/// Unity's dataPath is the game's own data folder, not a folder under persistentDataPath as
		/// here.
		/// </summary>
		public static string dataPath { get { return Path.Combine(persistentDataPath, "Data"); } }
		/// <summary>The game's shipped data files, beside the program.</summary>
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// Only records and traces the link, while Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Host.Trace("url opened: " + url); }
	}

	/// <summary>Kept in a file under Application.persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int i = line.IndexOf('=');
						if (i > 0) s_values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
					}
				return s_values;
			}
		}
		internal static void Reload() { s_values = null; }

		static void Set(string key, string value)
		{
			Values[key] = value;
			Host.Trace("prefs: " + key + " = " + value);
			Save();
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			string v; int r;
			return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v; float r;
			return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Func<GameObject>> s_builders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Object> s_blanks = new Dictionary<string, Object>();

		internal static void Reset() { s_builders.Clear(); s_prefabs.Clear(); s_blanks.Clear(); }

		internal static GameObject Prefab(string path)
		{
			GameObject go;
			if (s_prefabs.TryGetValue(path, out go)) return go;
			Func<GameObject> build;
			if (!s_builders.TryGetValue(path, out build)) return null;
			bool was = Runtime.buildingAsset;
			Runtime.buildingAsset = true;
			try { go = build(); }
			finally { Runtime.buildingAsset = was; }
			go.name = path.Substring(path.LastIndexOf('/') + 1);
			return s_prefabs[path] = go;
		}

		/// <summary>
		/// A registered prefab (or its component), else null for prefabs as in Unity; art that is not
		/// in the repository (clips, sprites, textures, materials) is a blank placeholder named after its path.
		/// </summary>
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Prefab(path);
				if (go == null) { Host.Trace("resource missing: " + path); return null; }
				return type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
			}
			Object blank;
			string key = type.Name + ":" + path;
			if (!s_blanks.TryGetValue(key, out blank))
			{
				if (type == typeof(Sprite)) blank = Sprite.Create(Texture2D.Blank(path), new Rect(0, 0, 4, 4), Vector2.one * 0.5f);
				else if (type == typeof(Texture) || type == typeof(Texture2D)) blank = Texture2D.Blank(path);
				else blank = (Object)Activator.CreateInstance(type, true);
				blank.name = path.Substring(path.LastIndexOf('/') + 1);
				s_blanks[key] = blank;
			}
			return blank;
		}
		/// <summary>
		/// Frees nothing and returns an operation that is already done. Unity unloads unreferenced
		/// assets and finishes over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>The pointer is driven by the host: a press, moves and a release, one frame each.</summary>
	public static class Input
	{
		internal static bool s_held, s_down, s_up;
		internal static Vector2 s_lastPos;
		internal static TouchPhase s_phase;
		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
		public static bool GetMouseButton(int button) { return button == 0 && (s_held || s_down); }
		public static int touchCount { get { return s_held || s_down || s_up ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
			return new Touch { position = mousePosition, deltaPosition = (Vector2)mousePosition - s_lastPos, phase = s_phase };
		}
	}

	public struct LayerMask
	{
		/// <summary>Layers are not kept: every name is layer 0.</summary>
		public static int NameToLayer(string layerName) { return 0; }
	}

	/// <summary>Immediate-mode GUI: the host draws nothing; a button is pressed only in the frame the host presses it (Host.PressGUIButton).</summary>
	public static class GUILayout
	{
		internal static string s_pressed;
		public static bool Button(string text) { return text == s_pressed; }
	}

	public static class Physics2D
	{
		/// <summary>Colliders whose box the ray meets, nearest first; a ray starting inside a box hits it.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
		{
			var hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled || c.Shrunk) continue;
				float t;
				if (Meets(c.bounds, origin, direction.normalized, out t) && t <= distance)
					hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + direction.normalized * t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		/// <summary>Layers are not kept: every collider is on a layer the mask takes.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return RaycastAll(origin, direction, distance); }
		public static Collider2D OverlapPoint(Vector2 point) { return RaycastAll(point, Vector2.zero, 0).Select(h => h.collider).FirstOrDefault(); }
		public static Collider2D[] OverlapPointAll(Vector2 point) { return RaycastAll(point, Vector2.zero, 0).Select(h => h.collider).ToArray(); }

		static bool Meets(Bounds b, Vector2 o, Vector2 d, out float t)
		{
			float tmin = 0, tmax = float.PositiveInfinity;
			for (int i = 0; i < 2; i++)
			{
				float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, lo = b.min[i], hi = b.max[i];
				if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) { t = 0; return false; } continue; }
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			t = tmin;
			return tmin <= tmax;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool OverlapPoint(Vector2 p) { return !Shrunk && bounds.Contains(p); }
		/// <summary>Scaled to nothing: no ray or point meets it.</summary>
		internal bool Shrunk { get { Vector3 s = bounds.size; return s.x * s.y < 1e-8f; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 c = transform.TransformPoint(offset);
				// The box ignores the transform's rotation, while Unity's bounds enclose the
				// rotated box.
				return new Bounds(c, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 1));
			}
		}
	}

}

namespace UnityEngine.SceneManagement
{
	/// <summary>Loads a scene by name through the builder the host registered for it.</summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation { isDone = false };
			Host.RequestScene(sceneName, op);
			return op;
		}
	}
}

// NOT Unity's API: the host's side of the engine stand-in. The player (example/) and the tests use
// it to reset the engine, register scene builders and prefabs, run frames, drive the pointer and
// read back the trace of what the game did.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static string s_pendingScene;
		static AsyncOperation s_pendingOp;
		static GameObject s_pressed, s_dragging;
		static Vector2 s_pressPos;

		public static readonly List<string> TraceLines = new List<string>();
		public static readonly List<Exception> Errors = new List<Exception>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> ScenesLoaded = new List<string>();
		/// <summary>Print each trace line as it happens.</summary>
		public static bool Echo;
		public static string CurrentScene { get; private set; }
		public static float FrameTime = 1f / 30f;

		/// <summary>A fresh engine: no objects, prefabs or scenes, time 0, PlayerPrefs read from the given folder.</summary>
		public static void Reset(string persistentDataPath)
		{
			Runtime.Reset();
			Resources.Reset();
			s_scenes.Clear();
			TraceLines.Clear(); Errors.Clear(); OpenedUrls.Clear(); ScenesLoaded.Clear();
			s_pendingScene = null; s_pendingOp = null; s_pressed = s_dragging = null; CurrentScene = null;
			Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Reload();
			Time.time = Time.unscaledTime = 0; Time.timeScale = 1;
			Input.s_held = Input.s_down = Input.s_up = false;
			AudioListener.s_volume = 1;
			EventSystem.current.m_over = null;
		}

		public static void Trace(string line)
		{
			string stamped = string.Format("[{0,6:F2}] {1}", Time.time, line);
			TraceLines.Add(line);
			if (Echo) Console.WriteLine(stamped);
		}

		/// <summary>A text on screen that changes prints one line: the player draws nothing, so the trace is the screen.</summary>
		internal static void TraceText(string name, string was, string text)
		{
			if (text != was) Trace("text: " + name + " = " + (text ?? "").Replace("\n", "\\n"));
		}

		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

		/// <summary>Wires an event to a method of an object, as a scene file does: copies of the object keep it, pointed at the copy.</summary>
		public static void AddPersistentListener(Events.UnityEvent e, Action call) { e.m_persistent.Add(Delegate.CreateDelegate(typeof(Events.UnityAction), call.Target, call.Method)); }
		public static void RegisterPrefab(string path, Func<GameObject> build) { Resources.s_builders[path] = build; }

		/// <summary>Builds objects whose Awake waits until the build is done, as a scene's objects are deserialized first.</summary>
		public static void Build(Action build)
		{
			bool was = Runtime.suspendWake;
			Runtime.suspendWake = true;
			var before = new HashSet<GameObject>(Runtime.LiveObjects());
			try { build(); }
			finally { Runtime.suspendWake = was; }
			if (!was)
				foreach (GameObject g in Runtime.LiveObjects())
					if (!before.Contains(g) && g.transform.parent == null) Runtime.WakeTree(g);
		}

		/// <summary>Destroys the scene (but DontDestroyOnLoad objects) and builds the named one.</summary>
		public static void LoadScene(string name)
		{
			Runtime.ClearScene();
			CurrentScene = name;
			ScenesLoaded.Add(name);
			Action build;
			if (!s_scenes.TryGetValue(name, out build)) { Trace("scene asked for, with no builder: " + name); return; }
			Trace("scene loaded: " + name);
			Build(build);
		}

		internal static void RequestScene(string name, AsyncOperation op = null)
		{
			Trace("scene requested: " + name);
			s_pendingScene = name;
			s_pendingOp = op;
		}

		public static void Frame()
		{
			Time.unscaledDeltaTime = FrameTime;
			Time.unscaledTime += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Runtime.Frame();
			if (s_pendingScene != null)
			{
				string name = s_pendingScene;
				AsyncOperation op = s_pendingOp;
				s_pendingScene = null; s_pendingOp = null;
				LoadScene(name);
				if (op != null) op.isDone = true;
			}
			Input.s_down = Input.s_up = false;
			if (Input.s_held) Input.s_phase = TouchPhase.Stationary;
			Input.s_lastPos = Input.mousePosition;
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / FrameTime - 1e-3f);
			for (int i = 0; i < frames; i++) Frame();
		}

		#region finding
		/// <summary>The newest active object with this name (or path), inactive ones last.</summary>
		public static GameObject Find(string name)
		{
			List<GameObject> all = Runtime.LiveObjects();
			all.Reverse();
			Func<GameObject, bool> match = g => g.name == name || (name.Contains("/") && PathOf(g).EndsWith("/" + name));
			return all.FirstOrDefault(g => g.activeInHierarchy && match(g)) ?? all.FirstOrDefault(match);
		}
		static string PathOf(GameObject g)
		{
			return g.transform.parent == null ? "/" + g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
		}
		#endregion

		#region pointer
		static bool IsUI(GameObject g) { return g.transform is RectTransform; }

		/// <summary>Where an object is on screen, through the main camera (the canvases are rendered by it).</summary>
		public static Vector2 ScreenPointOf(GameObject g)
		{
			if (IsUI(g)) return WorldToScreen(g.transform.position);
			Collider2D col = g.GetComponent<Collider2D>();
			Vector3 world = col != null ? col.bounds.center : g.transform.position;
			return Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(world) : (Vector2)world;
		}
		public static Vector2 WorldToScreen(Vector3 world) { return Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(world) : (Vector2)world; }

		/// <summary>
		/// Presses at a screen point: the topmost UI graphic there takes it (its pointer-down event)
		/// and the pointer is over UI; elsewhere the sprites under it may take it. Off the screen
		/// nothing is pressed.
		/// </summary>
		public static void Press(Vector2 screen)
		{
			if (screen.x < 0 || screen.y < 0 || screen.x >= Screen.width || screen.y >= Screen.height)
			{
				Trace("press: " + screen + " is off the screen");
				Frame();
				return;
			}
			GameObject uiTarget = UIAt(screen);
			Trace("press: " + (uiTarget != null ? uiTarget.name : screen.ToString()));
			Input.mousePosition = screen;
			Input.s_lastPos = screen;
			Input.s_down = Input.s_held = true;
			Input.s_phase = TouchPhase.Began;
			s_pressed = uiTarget; s_dragging = null; s_pressPos = screen;
			EventSystem.current.m_over = uiTarget;
			if (uiTarget != null) Send<IPointerDownHandler>(uiTarget, h => h.OnPointerDown(Data(screen)));
			Frame();
		}

		/// <summary>
		/// The UI graphic a press at this point meets, as Unity's graphic raycaster finds it: of the
		/// active raycast targets whose rect holds the point, the last drawn (canvas sorting order,
		/// then hierarchy order). One hidden or shrunk to nothing is not met.
		/// </summary>
		static GameObject UIAt(Vector2 screen)
		{
			var drawn = Runtime.LiveObjects().Where(g => g.transform.parent == null).SelectMany(g => Drawn(g.transform)).ToList();
			return drawn.Where(g => Meets(g, screen)).OrderBy(g => SortingOrder(g.transform)).ThenBy(g => drawn.IndexOf(g)).LastOrDefault();
		}

		static IEnumerable<GameObject> Drawn(Transform t)
		{
			if (!t.gameObject.activeSelf) return Enumerable.Empty<GameObject>();
			return new[] { t.gameObject }.Concat(t.m_children.ToList().SelectMany(Drawn));
		}

		static bool Meets(GameObject g, Vector2 screen)
		{
			Graphic graphic = g.GetComponent<Graphic>();
			if (graphic == null || !graphic.enabled || !graphic.raycastTarget || Shrunk(g.transform)) return false;
			for (Transform t = g.transform; t != null; t = t.parent)
			{
				RectMask2D clip = t.GetComponent<RectMask2D>();
				if ((t == g.transform || (clip != null && clip.enabled)) && !Contains((RectTransform)t, screen)) return false;
			}
			return true;
		}

		static bool Contains(RectTransform rect, Vector2 screen)
		{
			Vector2 local;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screen, Camera.main, out local);
			return rect.rect.Contains(local);
		}

		static int SortingOrder(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				Canvas c = t.GetComponent<Canvas>();
				if (c != null && c.sortingOrder != 0) return c.sortingOrder;
			}
			return 0;
		}

		static bool Shrunk(Transform t)
		{
			for (; t != null; t = t.parent)
				if (Mathf.Abs(t.localScale.x) < 1e-3f || Mathf.Abs(t.localScale.y) < 1e-3f) return true;
			return false;
		}

		/// <summary>Moves the held pointer; a pressed UI element gets its drag events.</summary>
		public static void Move(Vector2 screen)
		{
			if (!Input.s_held) { Frame(); return; }
			Vector2 last = Input.mousePosition;
			Input.s_lastPos = last;
			Input.mousePosition = screen;
			Input.s_phase = TouchPhase.Moved;
			if (s_pressed != null)
			{
				if (s_dragging == null)
				{
					s_dragging = Send<IBeginDragHandler>(s_pressed, h => h.OnBeginDrag(Data(screen, screen - last)));
					if (s_dragging == null) s_dragging = s_pressed;
				}
				Send<IDragHandler>(s_dragging, h => h.OnDrag(Data(screen, screen - last)));
			}
			Frame();
		}

		public static void Release()
		{
			if (!Input.s_held) { Frame(); return; }
			Vector2 screen = Input.mousePosition;
			Input.s_held = false; Input.s_up = true;
			Input.s_phase = TouchPhase.Ended;
			GameObject pressed = s_pressed, dragged = s_dragging;
			s_pressed = s_dragging = null;
			if (pressed != null)
			{
				Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(Data(screen)));
				if (dragged != null) Send<IEndDragHandler>(dragged, h => h.OnEndDrag(Data(screen)));
				else Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(Data(screen)));
			}
			Frame();
			EventSystem.current.m_over = null;
		}

		/// <summary>Presses the immediate-mode GUI button with this label: GUILayout.Button(label) is true in the next frame's OnGUI.</summary>
		public static void PressGUIButton(string label)
		{
			Trace("gui button: " + label);
			GUILayout.s_pressed = label;
			try { Frame(); }
			finally { GUILayout.s_pressed = null; }
		}

		/// <summary>Taps an object: a UI element through its pointer events, a sprite at its place on screen.</summary>
		public static void Tap(GameObject g)
		{
			Trace("tap: " + g.name);
			Press(ScreenPointOf(g));
			Release();
		}

		/// <summary>Drags an object to a screen point in some steps, then lets go.</summary>
		public static void Drag(GameObject g, Vector2 toScreen, int steps = 10)
		{
			Trace("drag: " + g.name + " to " + toScreen);
			Vector2 from = ScreenPointOf(g);
			Press(from);
			for (int i = 1; i <= steps; i++) Move(Vector2.Lerp(from, toScreen, i / (float)steps));
			Release();
		}

		static PointerEventData Data(Vector2 pos, Vector2 delta = default(Vector2))
		{
			return new PointerEventData { position = pos, delta = delta, pressPosition = s_pressPos, pointerPress = s_pressed, pointerDrag = s_dragging, pointerEnter = s_pressed };
		}

		/// <summary>Sends to the nearest object up the hierarchy that has a live handler, as Unity's event system does.</summary>
		static GameObject Send<T>(GameObject target, Action<T> call) where T : class
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToList();
				if (handlers.Count == 0) continue;
				foreach (T h in handlers)
				{
					try { call(h); }
					catch (Exception e) { Debug.LogException(e); }
				}
				return t.gameObject;
			}
			return null;
		}
		#endregion
	}
}

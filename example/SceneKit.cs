// The player's building kit: small helpers that make the objects a scene's code looks up (by name,
// tag and component) and fill the serialized references the code only moves, fades or toggles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Kit
	{
		public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
		{
			var g = new GameObject(name);
			if (parent != null) g.transform.SetParent(parent, false);
			g.transform.localPosition = new Vector3(x, y, 0);
			return g;
		}

		public static T Go<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
		{
			return Go(name, parent, x, y).AddComponent<T>();
		}

		/// <summary>A UI object (RectTransform), at an anchored position (screen pixels on the canvas) from its parent.</summary>
		public static RectTransform UI(string name, Transform parent, float x = 0, float y = 0)
		{
			GameObject g = Go(name, parent, x, y);
			g.AddComponent<RectTransform>();
			return (RectTransform)g.transform;
		}

		/// <summary>A UI object that starts hidden.</summary>
		public static GameObject Hidden(string name, Transform parent, float x = 0, float y = 0)
		{
			GameObject g = UI(name, parent, x, y).gameObject;
			g.SetActive(false);
			return g;
		}

		/// <summary>A pop-up's full-screen mask image, of the given colour (black unless said).</summary>
		public static Image Mask(RectTransform root, Color? color = null)
		{
			RectTransform mask = UI("Mask", root);
			mask.sizeDelta = new Vector2(Screen.width, Screen.height);
			Image image = mask.gameObject.AddComponent<Image>();
			image.color = color ?? Color.black;
			return image;
		}

		/// <summary>A UI button (size by size) whose click calls the given method, as the scene's inspector wiring does.</summary>
		public static Button Button(string name, Transform parent, float x, float y, Action onClick = null, float size = 100)
		{
			Button b = UI(name, parent, x, y).gameObject.AddComponent<Button>();
			((RectTransform)b.transform).sizeDelta = new Vector2(size, size);
			b.gameObject.AddComponent<Image>();
			if (onClick != null) Host.AddPersistentListener(b.onClick, onClick);
			return b;
		}

		/// <summary>
		/// A level's right-side menus (CommonUIManager's): a clip over the screen's right part, in
		/// which the first menu shows at x 465 and the second at 485; tucked at 0 or less, both lie
		/// left of it, clipped and out of reach, as in the scene's masked scroll views.
		/// </summary>
		public static void Menus(CommonUIManager ui)
		{
			RectTransform clip = UI("Menus", ui.transform, Screen.width / 2 - 100, 0);
			clip.sizeDelta = new Vector2(200, Screen.height);
			clip.gameObject.AddComponent<RectMask2D>();
			RectTransform track = UI("Track", clip, -465, 0);
			ui.firSelectTrans = UI("FirSelect", track);
			ui.firstContent = UI("FirstContent", ui.firSelectTrans);
			ui.secSelectTrans = UI("SecSelect", track);
			ui.secondContent = UI("SecondContent", ui.secSelectTrans);
			ui.secondContent.gameObject.AddComponent<ContentLayout>();
		}

		/// <summary>A sprite with a box collider of the given size (world units), as the sprite layer taps it.</summary>
		public static SpriteRenderer Sprite(string name, Transform parent, float x, float y, float w = 0, float h = 0)
		{
			SpriteRenderer sr = Go<SpriteRenderer>(name, parent, x, y);
			if (w > 0) sr.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
			return sr;
		}

		/// <summary>
		/// The scene's "Canvas"-tagged canvas, rendered by the main camera as the game's canvases are
		/// (Screen Space - Camera): centred on the camera and scaled so one UI unit is one screen pixel.
		/// </summary>
		public static Transform Canvas()
		{
			RectTransform c = UI("Canvas", null);
			c.gameObject.tag = "Canvas";
			Canvas canvas = c.gameObject.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			canvas.worldCamera = UnityEngine.Camera.main;
			c.localScale = Vector3.one * (2 * 5.68f / Screen.height);
			c.sizeDelta = new Vector2(Screen.width, Screen.height);
			return c;
		}

		/// <summary>
		/// The dialog template a UI clones for each speaker (CommonUIManager.CloneShowDialog): the
		/// character's place and the bubble, closed, with its tails and text.
		/// </summary>
		public static RectTransform DialogTemplate(Transform parent, float x = 0, float y = 0)
		{
			RectTransform template = UI("ShowObj", parent, x, y);
			template.sizeDelta = new Vector2(400, 300);
			UI("Caracter", template);
			RectTransform dialog = UI("Dialog", template);
			dialog.localScale = Vector3.zero;
			foreach (string part in new[] { "Up", "Down", "Left", "Right" }) UI(part, dialog);
			RectTransform txt = UI("Txt", dialog);
			txt.gameObject.AddComponent<TextMesh>();
			txt.gameObject.AddComponent<MeshRenderer>();
			return template;
		}

		/// <summary>The main camera and the sprite layer's input manager.</summary>
		public static Camera Camera()
		{
			Camera cam = Go<Camera>("Main Camera", null, 0, 0);
			cam.transform.localPosition = new Vector3(0, 0, -10);
			cam.gameObject.tag = "MainCamera";
			Go<SpriteLayerInputManager>("InputManager");
			return cam;
		}

		/// <summary>
		/// Fills every serialized reference of the component that is still empty with a blank child
		/// named after the field (UI children under a UI object), so code that moves, fades or
		/// toggles it has something to act on.
		/// </summary>
		public static T Fill<T>(T c) where T : Component
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) as UnityEngine.Object) continue;
					object blank = Blank(f.FieldType, f.Name, c.transform);
					if (blank != null) f.SetValue(c, blank);
				}
			return c;
		}

		static object Blank(Type type, string name, Transform parent)
		{
			bool ui = parent is RectTransform || typeof(Graphic).IsAssignableFrom(type) || type == typeof(RectTransform);
			if (type == typeof(GameObject)) return (ui ? UI(name, parent).gameObject : Go(name, parent));
			if (type == typeof(Transform) || type == typeof(RectTransform)) return ui ? UI(name, parent) : Go(name, parent).transform;
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type.Assembly == typeof(MonoBehaviour).Assembly)
			{
				GameObject g = ui ? UI(name, parent).gameObject : Go(name, parent);
				return g.GetComponent(type) ?? g.AddComponent(type);
			}
			if (type == typeof(Material)) return new Material(Shader.Find(name));
			return null;
		}
	}

	/// <summary>The layout group of the scene's scroll content: a bar moved into it sits at its origin.</summary>
	class ContentLayout : MonoBehaviour
	{
		void LateUpdate()
		{
			foreach (Transform child in transform) child.localPosition = Vector3.zero;
		}
	}

	/// <summary>Objects whose place, size and activity the player prints after each step, when they change.</summary>
	public static class Watch
	{
		static readonly List<KeyValuePair<string, Transform>> s_watched = new List<KeyValuePair<string, Transform>>();
		static readonly Dictionary<string, string> s_last = new Dictionary<string, string>();

		public static void Add(string label, Transform t) { s_watched.Add(new KeyValuePair<string, Transform>(label, t)); }

		public static void Print()
		{
			s_watched.RemoveAll(p => p.Value == null);
			foreach (var p in s_watched)
			{
				Transform t = p.Value;
				string state = (t is RectTransform ? "at " + ((RectTransform)t).anchoredPosition : "at " + t.localPosition) +
					" scale " + t.localScale + (t.gameObject.activeInHierarchy ? "" : " (hidden)");
				string last;
				if (s_last.TryGetValue(p.Key, out last) && last == state) continue;
				s_last[p.Key] = state;
				Console.WriteLine("  " + p.Key + ": " + state);
			}
		}
	}
}

// Stand-in for Unity's UI, event system and events (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): components keep the state the game sets; pointer events arrive from the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// Listeners added by the scene's wiring (the host's AddPersistentListener) are copied with the
	/// object, pointed at the copy's components; listeners added at run time are not.
	/// </summary>
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> m_persistent = new List<Delegate>();

		internal UnityEventBase ClonePersistent(Func<object, object> remap)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (Delegate d in m_persistent)
				copy.m_persistent.Add(Delegate.CreateDelegate(d.GetType(), remap(d.Target), d.Method));
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
		public void RemoveAllListeners() { m_calls.Clear(); }
		public void Invoke()
		{
			foreach (UnityAction a in m_persistent.Cast<UnityAction>().Concat(m_calls).ToArray()) a();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }
		public void RemoveAllListeners() { m_calls.Clear(); }
		public void Invoke(T0 arg)
		{
			foreach (UnityAction<T0> a in m_persistent.Cast<UnityAction<T0>>().Concat(m_calls).ToArray()) a(arg);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject selectedObject { get; set; }
		public int pointerId { get; set; }
		public bool dragging { get; set; }
		/// <summary>The camera that renders the canvases (they are Screen Space - Camera here).</summary>
		public Camera pressEventCamera { get { return Camera.main; } }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	/// <summary>Knows whether the pointer is over a UI element (the host's press on one).</summary>
	public class EventSystem : Behaviour
	{
		static readonly EventSystem s_current = new EventSystem();
		internal GameObject m_over;
		public static EventSystem current { get { return s_current; } }
		public bool IsPointerOverGameObject() { return m_over != null && m_over.activeInHierarchy; }
		/// <summary>
		/// The pointer id is ignored here; Unity answers for that one pointer alone.
		/// </summary>
		public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }
	}

	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public Material material { get; set; }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public void SetNativeSize()
		{
			Image img = this as Image;
			if (img != null && img.sprite != null) rectTransform.sizeDelta = img.sprite.rect.size;
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Text : MaskableGraphic
	{
		string m_text = "";
		public string text { get { return m_text; } set { Host.TraceText(name, m_text, value); m_text = value; } }
		public int fontSize { get; set; } = 14;
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Image image { get { return GetComponent<Image>(); } }
		internal bool Live { get { return interactable && isActiveAndEnabled; } }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public void OnPointerClick(PointerEventData eventData)
		{
			if (Live) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool m_isOn;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn
		{
			get { return m_isOn; }
			set { if (m_isOn == value) return; m_isOn = value; onValueChanged.Invoke(value); }
		}
		public void OnPointerClick(PointerEventData eventData) { if (Live) isOn = !isOn; }
	}


	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; } = 1f;
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		string m_text = "";
		public SubmitEvent onValueChanged { get; set; } = new SubmitEvent();
		public string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; onValueChanged.Invoke(m_text); }
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Camera worldCamera { get; set; }
	}

	/// <summary>Clips its children to its rect: a press outside it meets none of them.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class RectMask2D : UIBehaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
	}

}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>Screen point to the rect's local space: through the camera, or as world pixels with none (an overlay canvas).</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint);
			// Always true in this stub; Unity returns false when the screen ray misses the rect's
			// plane.
			return true;
		}
	}
}

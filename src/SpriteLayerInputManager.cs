using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer input for the sprite layer: finds the 2D collider under the pointer (the one drawn on
/// top) and sends OnDown, OnUp and OnClick (a press and release on the same object) with a
/// TouchEvent to the scene's views. A pointer over the UI is left to the UI.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        /// <summary>The object under the pointer now.</summary>
        public GameObject pointerOnObject;
        /// <summary>The object under the pointer when it was pressed.</summary>
        public GameObject pressObject;
    }

    private GameObject m_pressObject;
    private bool m_pressed;

    void Update()
    {
        if (Camera.main == null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            m_pressed = true;
            m_pressObject = ObjectUnderPointer();
            Send("OnDown", new TouchEvent { pointerOnObject = m_pressObject, pressObject = m_pressObject });
        }
        else if (Input.GetMouseButtonUp(0) && m_pressed)
        {
            m_pressed = false;
            GameObject on = ObjectUnderPointer();
            var evt = new TouchEvent { pointerOnObject = on, pressObject = m_pressObject };
            Send("OnUp", evt);
            if (on != null && on == m_pressObject)
            {
                Send("OnClick", evt);
            }
            m_pressObject = null;
        }
    }

    GameObject ObjectUnderPointer()
    {
        Vector2 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D[] hits = Physics2D.RaycastAll(p, Vector2.zero);
        RaycastHit2D top = hits.OrderByDescending(h => SortingOrder(h.collider)).FirstOrDefault();
        return top.collider != null ? top.collider.gameObject : null;
    }

    static int SortingOrder(Collider2D c)
    {
        Renderer r = c.GetComponent<Renderer>();
        return r != null ? r.sortingOrder : int.MinValue;
    }

    void Send(string message, TouchEvent evt)
    {
        foreach (CommonViewManager view in FindObjectsOfType<CommonViewManager>())
        {
            view.SendMessage(message, evt, SendMessageOptions.DontRequireReceiver);
        }
    }
}

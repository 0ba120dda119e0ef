using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drags a UI element with the pointer: dragTarget (this transform unless set) follows the pointer
/// from where it was grabbed and, on release, tweens back to where it started. triggerPos is the
/// point tools work at (a brush tip). With sendHoverEvent set, each drag step sends
/// onHoverMethodName, with the 2D colliders under the trigger point, to this object's behaviours.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool canDrag = true;
    public Transform triggerPos;
    public Transform dragTarget;
    public bool isTweenBack = true;
    public float tweenBackTime = 0.3f;
    public bool sendHoverEvent;
    public string onHoverMethodName;

    public Action<UGUIDrag, PointerEventData> onBeginDrag;
    public Action<UGUIDrag, PointerEventData> onDrag;
    public Action<UGUIDrag, PointerEventData> onEndDrag;
    /// <summary>After the tween back ends, or at once after the drag when there is none.</summary>
    public Action<UGUIDrag> onTweenOver;

    bool m_isDragging;
    Vector3 m_startPos;
    Vector2 m_offset;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canDrag)
        {
            return;
        }
        m_isDragging = true;
        dragTarget.DOKill();
        m_startPos = dragTarget.localPosition;
        // Measured from where the press was, so the grabbed point stays under the pointer.
        m_offset = (Vector2)dragTarget.localPosition - PointerLocal(eventData.pressPosition, eventData);
        if (onBeginDrag != null)
        {
            onBeginDrag(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_isDragging || !canDrag)
        {
            return;
        }
        Vector2 p = PointerLocal(eventData.position, eventData) + m_offset;
        dragTarget.localPosition = new Vector3(p.x, p.y, dragTarget.localPosition.z);
        if (onDrag != null)
        {
            onDrag(this, eventData);
        }
        if (sendHoverEvent && !string.IsNullOrEmpty(onHoverMethodName))
        {
            Collider2D[] hovers = Physics2D.OverlapPointAll(TriggerWorldPoint());
            if (hovers.Length > 0)
            {
                gameObject.SendMessage(onHoverMethodName, hovers, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        m_isDragging = false;
        if (onEndDrag != null)
        {
            onEndDrag(this, eventData);
        }
        if (isTweenBack)
        {
            dragTarget.DOKill();
            dragTarget.DOLocalMove(m_startPos, tweenBackTime).OnComplete(TweenOver);
        }
        else
        {
            TweenOver();
        }
    }

    void TweenOver()
    {
        if (onTweenOver != null)
        {
            onTweenOver(this);
        }
    }

    /// <summary>A screen point in the local space of dragTarget's parent.</summary>
    Vector2 PointerLocal(Vector2 screenPos, PointerEventData eventData)
    {
        RectTransform parent = dragTarget.parent as RectTransform;
        Vector2 local;
        if (parent != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos, eventData.pressEventCamera, out local))
        {
            return local;
        }
        return screenPos;
    }

    /// <summary>
    /// Where the trigger point is in the world: on an overlay canvas UI positions are screen pixels,
    /// so they go through the main camera; on a camera or world canvas they are world points.
    /// </summary>
    Vector3 TriggerWorldPoint()
    {
        Transform t = triggerPos != null ? triggerPos : dragTarget;
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay && Camera.main != null)
        {
            return Camera.main.ScreenToWorldPoint(t.position);
        }
        return t.position;
    }
}

using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drags a sprite with the pointer: a press on its collider begins, the target follows the pointer,
/// and on release it tweens back to where it started. triggerPos is the point tools test against
/// (a brush tip); dragTarget is what moves, this transform unless set.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public bool canDrag = true;
    public Transform triggerPos;
    public Transform dragTarget;
    public bool isTweenBack = true;
    public float tweenBackTime = 0.3f;

    public Action<SpriteDrag> OnBeginDragAction;
    public Action<SpriteDrag> OnDragAction;
    public Action<SpriteDrag> OnEndDragAction;
    public Action<SpriteDrag> OnTweenBackAction;

    private bool m_isDragging;
    private Vector3 m_startPos;
    private Vector3 m_offset;
    private Collider2D m_collider;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        m_collider = GetComponent<Collider2D>();
    }

    Vector3 PointerWorld()
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        p.z = dragTarget.position.z;
        return p;
    }

    void Update()
    {
        if (!canDrag || Camera.main == null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0) && !m_isDragging)
        {
            Vector3 p = PointerWorld();
            if (m_collider != null && m_collider.enabled && m_collider.OverlapPoint(p))
            {
                m_isDragging = true;
                dragTarget.DOKill();
                m_startPos = dragTarget.localPosition;
                m_offset = dragTarget.position - p;
                if (OnBeginDragAction != null)
                {
                    OnBeginDragAction(this);
                }
            }
        }
        else if (m_isDragging && Input.GetMouseButton(0))
        {
            dragTarget.position = PointerWorld() + m_offset;
            if (OnDragAction != null)
            {
                OnDragAction(this);
            }
        }
        if (m_isDragging && Input.GetMouseButtonUp(0))
        {
            m_isDragging = false;
            if (OnEndDragAction != null)
            {
                OnEndDragAction(this);
            }
            if (isTweenBack)
            {
                TweenBack();
            }
        }
    }

    public void TweenBack()
    {
        dragTarget.DOKill();
        dragTarget.DOLocalMove(m_startPos, tweenBackTime).OnComplete(() =>
        {
            if (OnTweenBackAction != null)
            {
                OnTweenBackAction(this);
            }
        });
    }

    void OnDisable()
    {
        m_isDragging = false;
    }
}

/*
 * A BaseTool that watches which colliders the drag reports hovering and fires onHoverCollisionsEvt
 * when one of its own colliders is among them. Its colliders are enabled only between drag begin
 * and drag end, so hovers outside a drag cannot match them. sendHoverEvtOnce limits the event to
 * one per drag, since drag begin resets the send count.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 碰撞触发工具
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    [Header("Collision Trigger Tool")]
    public bool sendHoverEvtOnce;
    public Collider2D[] colliders;
    public Transform collidersContainer;
    public ParticleSystem dragingParticle;

    /// <summary>
    /// 发送碰撞的次数
    /// </summary>
    protected int m_sendCount;
    /// <summary>
    /// First listed collider matched on the most recent hover call that produced a match.
    /// </summary>
    Collider2D m_currentCollider;
    [SerializeField]
    protected UnityEvent m_onHoverCollisions = new UnityEvent();

    public Collider2D currentCollider { get { return m_currentCollider; } }

    public UnityEvent onHoverCollisionsEvt
    {
        get { return m_onHoverCollisions; }
    }

    protected override void Start()
    {
        base.Start();
        if (m_drag)
        {
            // The drag component calls OnToolHover by this name, passing the colliders under it.
            m_drag.sendHoverEvent = true;
            m_drag.onHoverMethodName = "OnToolHover";
        }
        if (collidersContainer != null)
        {
            // When a container is set, it replaces the inspector array with the Collider2D
            // components in its children; inactive children are skipped by default.
            colliders = collidersContainer.GetComponentsInChildren<Collider2D>();
        }

        if (colliders != null)
        {
            foreach (var item in colliders)
            {
                if (item)
                {
                    item.enabled = false;
                }
            }
        }
    }
    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        if (sendHoverEvtOnce && m_sendCount > 0)
        {
            return;
        }
        if (colliders != null && colliders.Length > 0)
        {

            bool getCollider = false;

            // Matches in hoverObjs order and stores only the first match, yet one hover call sends
            // the event once however many colliders match.
            foreach (var item in hoverObjs)
            {
                foreach (var collider in colliders)
                {
                    if (item == collider)
                    {
                        if (!getCollider)
                        {
                            m_currentCollider = item;
                        }
                        getCollider = true;
                    }
                }
            }
            if (getCollider)
            {
                m_sendCount++;
                m_onHoverCollisions.Invoke();
            }

        }
    }
    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (colliders != null && colliders.Length > 0 && colliders != null)
        {
            foreach (var item in colliders)
            {
                if (item)
                {
                    item.enabled = true;
                }
            }
        }
        if (dragingParticle)
        {
            dragingParticle.Play();
        }
        m_OnToolStart.Invoke();
        // Reset after the start event so sendHoverEvtOnce applies to each drag on its own.
        this.m_sendCount = 0;
    }
    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        if (colliders != null && colliders.Length > 0 && colliders != null)
        {
            foreach (var item in colliders)
            {
                if (item)
                {
                    item.enabled = false;
                }
            }
        }
        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
        m_OnToolEnd.Invoke();
    }

    public override void ResetStatus()
    {
        // With keepStatus set, the colliders keep their enabled state; the send count is reset
        // either way.
        if (!keepStatus)
        {
            foreach (var item in colliders)
            {
                if (item)
                {
                    item.enabled = false;
                }
            }
        }

        m_sendCount = 0;
    }

    public override void InitStatus()
    {
        
    }
}

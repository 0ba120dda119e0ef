/*
 * A BaseTool that erases by drawing the drag point into every initialized RenderTexturePainter
 * while it is dragged, then ends the stroke on them at drag end.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EarserTool : BaseTool
{
    [Space]
    [Header("Earser Tool")]
    public RenderTexturePainter[] painterCanvas;
    public ParticleSystem dragingParticle;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (dragingParticle)
        {
            dragingParticle.Play();
        }
        m_OnToolStart.Invoke();
    }
    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        // Falls back to the drag target when no trigger point is set; its world position is turned
        // into a screen point for the painters.
        Transform _triggerPos = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;

        foreach (var item in painterCanvas)
        {
            // Painters not yet initialized are skipped here and at drag end.
            if (item.isInited)
            {
                item.Drawing(Camera.main.WorldToScreenPoint(_triggerPos.position));
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        foreach (var item in painterCanvas)
        {
            if (item.isInited)
            {
                item.EndDraw();
            }
        }

        m_OnToolEnd.Invoke();
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        // The particle keeps playing past drag end and stops only in this callback.
        base.OnDragToolTweenOver(drag);

        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
    }

    public override void ResetStatus()
    {
        
    }

    public override void InitStatus()
    {
        
    }
}

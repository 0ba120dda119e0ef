/*
 * A BaseTool that rinses foam: while it is dragged, it asks every listed FoamTool to remove foam
 * near its trigger point. On drag begin it deselects whichever FoamTool is current, so that tool
 * stops adding foam.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FoamCleanTool : BaseTool
{
    [Space]
    [Header("Foam Clean Tool")]
    public ParticleSystem showerParticle;
    public FoamTool[] foamTools;
    public float clearRadius = 0.2f;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (showerParticle)
        {
            showerParticle.Play();
        }

        FoamTool.DisableCurrentFoamTool();

        m_OnToolStart.Invoke();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        for (int i = 0; i < foamTools.Length; i++)
        {
            // clearRadius is compared in each FoamTool's container-local space, not in world
            // units.
            foamTools[i].RemoveFoam(m_drag.triggerPos.position, clearRadius);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        m_OnToolEnd.Invoke();
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);

        // The shower keeps playing past drag end until this callback.
        if (showerParticle)
        {
            showerParticle.Stop();
        }
    }

    public override void ResetStatus()
    {
        
    }

    public override void InitStatus()
    {
        
    }
}

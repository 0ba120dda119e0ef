using System;
using UnityEngine;

/// <summary>
/// Rinses away the bubbles of bubbleTool while its sprite (the sprinkler) is dragged: those within
/// clearRadius container units of the trigger point shrink away. Nothing is rinsed until bubbleTool
/// is set. onProgress gets the rinsed share of the bubbles laid, from 0 to 1, on every change.
/// </summary>
public class SpriteRemoveBubbleTool : MonoBehaviour
{
    public SpriteAddBubbleTool bubbleTool;
    public float clearRadius = 0.5f;
    public Action<float> onProgress;

    void Start()
    {
        SpriteDrag drag = GetComponent<SpriteDrag>();
        if (drag != null)
        {
            drag.OnDragAction += OnDraging;
        }
    }

    void OnDraging(SpriteDrag drag)
    {
        if (bubbleTool == null || bubbleTool.laidCount == 0)
        {
            return;
        }
        Transform trigger = drag.triggerPos ? drag.triggerPos : drag.dragTarget;
        if (bubbleTool.RemoveBubbles(trigger.position, clearRadius) > 0 && onProgress != null)
        {
            onProgress(1f - (float)bubbleTool.bubbleCount / bubbleTool.laidCount);
        }
    }
}

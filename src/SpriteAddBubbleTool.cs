using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Lays bubbles while its sprite (the shampoo) is dragged: at each check point of checkData that the
/// trigger point comes within gridSize.x * 0.01 container units of, one bubble grows in
/// bubbleContainer. progress is the share of check points that hold a bubble; every change is
/// reported through onBubblesChange (the scene wires it to the view with this object).
/// </summary>
public class SpriteAddBubbleTool : MonoBehaviour
{
    public ScribbleCheckData checkData;
    public Transform bubblePrefab;
    public Transform bubbleContainer;
    public UnityEvent onBubblesChange = new UnityEvent();

    /// <summary>Share of the check points covered with bubbles, from 0 to 1.</summary>
    public float progress { get; private set; }

    /// <summary>The bubbles still in place, by check point.</summary>
    readonly Dictionary<Vector2, Transform> m_bubbles = new Dictionary<Vector2, Transform>();
    /// <summary>Check points that have had a bubble; a rinsed point is not filled again.</summary>
    readonly HashSet<Vector2> m_filled = new HashSet<Vector2>();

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
        Transform trigger = drag.triggerPos ? drag.triggerPos : drag.dragTarget;
        Vector2 localPos = bubbleContainer.InverseTransformPoint(trigger.position);
        List<Vector2> points = checkData.checkPoints;
        bool changed = false;
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 p = points[i];
            if (!m_filled.Contains(p) && Vector2.Distance(localPos, p) < checkData.gridSize.x * 0.01f)
            {
                Transform bubble = Instantiate(bubblePrefab);
                bubble.SetParent(bubbleContainer, false);
                bubble.localPosition = new Vector3(p.x, p.y, -bubbleContainer.childCount * 0.01f);
                bubble.localScale = Vector3.zero;
                bubble.DOScale(bubblePrefab.localScale, 0.3f);
                m_bubbles[p] = bubble;
                m_filled.Add(p);
                changed = true;
            }
        }
        if (changed)
        {
            progress = (float)m_filled.Count / points.Count;
            onBubblesChange.Invoke();
        }
    }

    /// <summary>How many bubbles have been laid in all.</summary>
    internal int laidCount
    {
        get { return m_filled.Count; }
    }

    /// <summary>How many bubbles are still in place.</summary>
    internal int bubbleCount
    {
        get { return m_bubbles.Count; }
    }

    /// <summary>Shrinks away the bubbles whose point is within radius (container units) of worldPos; returns how many.</summary>
    internal int RemoveBubbles(Vector3 worldPos, float radius)
    {
        Vector2 localPos = bubbleContainer.InverseTransformPoint(worldPos);
        List<Vector2> near = new List<Vector2>();
        foreach (KeyValuePair<Vector2, Transform> pair in m_bubbles)
        {
            if (Vector2.Distance(localPos, pair.Key) < radius)
            {
                near.Add(pair.Key);
            }
        }
        foreach (Vector2 p in near)
        {
            Transform bubble = m_bubbles[p];
            m_bubbles.Remove(p);
            bubble.DOKill();
            bubble.DOScale(0, 0.25f).OnComplete(() =>
            {
                Destroy(bubble.gameObject);
            });
        }
        return near.Count;
    }
}

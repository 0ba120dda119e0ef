using UnityEngine;

/// <summary>
/// Measures how much of a painter's canvas the strokes have covered: a grid of gridCount x gridCount
/// check points over the canvas, each counted once the brush has passed within its radius. Drawing
/// takes the same screen points as the painter's Drawing; EndDraw ends the stroke.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    /// <summary>The painter whose canvas and brush are checked; the one on this object when unset.</summary>
    public RenderTexturePainter painter;
    public int gridCount = 10;

    Vector2[] m_points;
    bool[] m_covered;
    int m_coveredCount;
    bool m_isDrawing;
    Vector2 m_lastPoint;

    /// <summary>The covered share of the check points, from 0 to 1.</summary>
    public float Progress
    {
        get { return m_points == null || m_points.Length == 0 ? 0f : (float)m_coveredCount / m_points.Length; }
    }

    void Awake()
    {
        if (painter == null)
        {
            painter = GetComponent<RenderTexturePainter>();
        }
    }

    public void Drawing(Vector3 screenPos)
    {
        if (m_points == null)
        {
            BuildPoints();
        }
        Vector2 point = painter.ScreenToLocal(screenPos);
        if (!m_isDrawing)
        {
            m_lastPoint = point;
            m_isDrawing = true;
        }
        float radius = painter.brushRadius;
        for (int i = 0; i < m_points.Length; i++)
        {
            if (!m_covered[i] && painter.WorldDistanceToSegment(m_points[i], m_lastPoint, point) <= radius)
            {
                m_covered[i] = true;
                m_coveredCount++;
            }
        }
        m_lastPoint = point;
    }

    public void EndDraw()
    {
        m_isDrawing = false;
    }

    /// <summary>One point at the centre of each grid cell over the canvas, in the painter's local space.</summary>
    void BuildPoints()
    {
        Rect area = painter.canvasArea;
        int n = Mathf.Max(0, gridCount);
        m_points = new Vector2[n * n];
        m_covered = new bool[n * n];
        m_coveredCount = 0;
        for (int y = 0; y < n; y++)
        {
            for (int x = 0; x < n; x++)
            {
                m_points[y * n + x] = new Vector2(area.x + (x + 0.5f) / n * area.width, area.y + (y + 0.5f) / n * area.height);
            }
        }
    }
}

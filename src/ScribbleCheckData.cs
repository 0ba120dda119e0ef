using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The check points of a scribble zone (where foam or bubbles can go), in local units of the zone,
/// one per grid cell of gridSize pixels (100 pixels a unit). When none are set, Awake lays them over
/// this object's sprite, at the centre of each cell.
/// </summary>
public class ScribbleCheckData : MonoBehaviour
{
    public List<Vector2> checkPoints = new List<Vector2>();
    public Vector2 gridSize = new Vector2(40, 40);

    void Awake()
    {
        if (checkPoints == null)
        {
            checkPoints = new List<Vector2>();
        }
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (checkPoints.Count > 0 || sr == null || sr.sprite == null || gridSize.x <= 0 || gridSize.y <= 0)
        {
            return;
        }
        Bounds b = sr.sprite.bounds;
        float stepX = gridSize.x * 0.01f, stepY = gridSize.y * 0.01f;
        for (float y = b.min.y + stepY / 2; y < b.max.y; y += stepY)
        {
            for (float x = b.min.x + stepX / 2; x < b.max.x; x += stepX)
            {
                checkPoints.Add(new Vector2(x, y));
            }
        }
    }
}

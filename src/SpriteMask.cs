using UnityEngine;

/// <summary>
/// The map's guide mask: a dark sprite with a clear window in it, which the map moves and scales
/// over the place to look at. maskSize is the window (x, y, width, height), handed to the sprite's
/// material as _MaskX, _MaskY, _MaskW and _MaskH for its shader to cut out.
/// </summary>
public class SpriteMask : MonoBehaviour
{
    [SerializeField]
    Rect m_maskSize;

    SpriteRenderer m_renderer;

    public Rect maskSize
    {
        get { return m_maskSize; }
        set
        {
            m_maskSize = value;
            ShowMask();
        }
    }

    void Awake()
    {
        m_renderer = GetComponent<SpriteRenderer>();
        ShowMask();
    }

    void ShowMask()
    {
        if (m_renderer == null || m_renderer.material == null)
        {
            return;
        }
        m_renderer.material.SetFloat("_MaskX", m_maskSize.x);
        m_renderer.material.SetFloat("_MaskY", m_maskSize.y);
        m_renderer.material.SetFloat("_MaskW", m_maskSize.width);
        m_renderer.material.SetFloat("_MaskH", m_maskSize.height);
    }
}

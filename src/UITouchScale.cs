using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Presses a UI button in: it shrinks a little while held and springs back on release.
/// </summary>
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float pressScale = 0.9f;
    private Vector3 m_scale;
    private bool m_pressed;
    // Until the spring-back ends, the button is not at its rest scale, so a new press keeps the old one.
    private float m_backUntil;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        if (!m_pressed && Time.time >= m_backUntil)
        {
            m_scale = transform.localScale;
        }
        m_pressed = true;
        transform.DOKill();
        transform.DOScale(m_scale * pressScale, 0.1f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!m_pressed)
        {
            return;
        }
        m_pressed = false;
        m_backUntil = Time.time + 0.1f;
        transform.DOKill();
        transform.DOScale(m_scale, 0.1f);
    }
}

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that fills from 0 to 1. Setting progress shows the value at once; SetProgressValue moves
/// the bar to the value over a time. The fill is an Image whose fillAmount follows the value.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image fillImg;

    [SerializeField]
    float m_progress;

    Tweener m_tween;

    /// <summary>
    /// The shown value, kept within 0..1. Setting it stops a running SetProgressValue.
    /// </summary>
    public float progress
    {
        get { return m_progress; }
        set
        {
            StopTween();
            ShowValue(value);
        }
    }

    void Awake()
    {
        ShowValue(m_progress);
    }

    void OnDestroy()
    {
        StopTween();
    }

    /// <summary>
    /// Moves the bar evenly from where it is to value (clamped to 0..1) in time seconds; a later
    /// call or a set of progress takes over from it.
    /// </summary>
    public void SetProgressValue(float time, float value)
    {
        StopTween();
        value = Mathf.Clamp01(value);
        if (time <= 0)
        {
            ShowValue(value);
            return;
        }
        m_tween = DOTween.To(ShowValue, m_progress, value, time).SetEase(Ease.Linear).OnComplete(() =>
        {
            m_tween = null;
        });
    }

    void StopTween()
    {
        if (m_tween != null)
        {
            m_tween.Kill();
            m_tween = null;
        }
    }

    void ShowValue(float value)
    {
        m_progress = Mathf.Clamp01(value);
        if (fillImg != null)
        {
            fillImg.fillAmount = m_progress;
        }
    }
}

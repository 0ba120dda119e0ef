using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of the UI tools. It hooks the UGUIDrag on its object (OnDragToolBegin, OnDragTool,
/// OnDragToolEnd, OnDragToolTweenOver) and a click on it (OnClickTool); plays the start and end
/// sounds and loops the dragging sound for the length of a drag; shows tool_used_sprite on
/// tool_default_Image while the tool is out. currentTool is the tool picked by a click, shared by all.
/// </summary>
public class BaseTool : MonoBehaviour, IPointerClickHandler
{
    public static BaseTool currentTool;

    /// <summary>ResetStatus leaves what the tool has done in place.</summary>
    [Header("Base Tool")]
    public bool keepStatus;
    public Image tool_default_Image;
    public Sprite tool_used_sprite;
    /// <summary>Swing of the rotate animation, in degrees either side.</summary>
    public float rotateAngle = 15f;

    [Header("Sound")]
    public AudioClip startDragSound;
    public string startDragSoundPath;
    public AudioClip dragingToolSound;
    public string dragingToolSoundPath;
    public AudioClip endDragSound;
    public string endDragSoundPath;

    [SerializeField]
    protected UnityEvent m_OnToolStart = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_OnToolEnd = new UnityEvent();

    protected UGUIDrag m_drag;
    protected Sprite m_tool_default_sprite;
    protected string m_dragingToolSoundId;

    Transform m_animTarget;
    Quaternion m_animDefaultRotation;

    protected virtual void Start()
    {
        m_drag = GetComponent<UGUIDrag>();
        if (m_drag)
        {
            m_drag.onBeginDrag += OnDragToolBegin;
            m_drag.onDrag += OnDragTool;
            m_drag.onEndDrag += OnDragToolEnd;
            m_drag.onTweenOver += OnDragToolTweenOver;
        }
        if (tool_default_Image)
        {
            m_tool_default_sprite = tool_default_Image.sprite;
        }
        m_animTarget = tool_default_Image ? tool_default_Image.transform : transform;
        m_animDefaultRotation = m_animTarget.localRotation;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClickTool();
    }

    /// <summary>A tap on the tool, not followed by a drag. Tools picked by a click override it.</summary>
    protected virtual void OnClickTool()
    {
    }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        if (startDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(startDragSound);
        }
        else if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

        if (dragingToolSound)
        {
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound, 1, true, false);
        }
        else if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, false);
        }

        if (tool_used_sprite != null && tool_default_Image)
        {
            tool_default_Image.sprite = tool_used_sprite;
        }
    }

    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
    }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        StopDragingSound();

        if (endDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(endDragSound);
        }
        else if (!string.IsNullOrEmpty(endDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
        }
    }

    /// <summary>The tool is back in its place: it shows its default sprite again.</summary>
    protected virtual void OnDragToolTweenOver(UGUIDrag drag)
    {
        if (tool_used_sprite != null && tool_default_Image)
        {
            tool_default_Image.sprite = m_tool_default_sprite;
        }
    }

    /// <summary>Puts the tool in its starting state when its step begins. Nothing by default.</summary>
    public virtual void InitStatus()
    {
    }

    /// <summary>Stops the animation and the dragging sound and shows the default sprite.</summary>
    public virtual void ResetStatus()
    {
        ResetAnim();
        StopDragingSound();
        if (tool_default_Image)
        {
            tool_default_Image.sprite = m_tool_default_sprite;
        }
    }

    /// <summary>Swings the tool's icon to and fro until ResetAnim.</summary>
    public void PlayRotateAnim()
    {
        if (m_animTarget == null)
        {
            return;
        }
        m_animTarget.DOKill();
        m_animTarget.localRotation = m_animDefaultRotation * Quaternion.Euler(0, 0, -rotateAngle);
        m_animTarget.DOLocalRotate((m_animDefaultRotation * Quaternion.Euler(0, 0, rotateAngle)).eulerAngles, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    public void ResetAnim()
    {
        if (m_animTarget == null)
        {
            return;
        }
        m_animTarget.DOKill();
        m_animTarget.localRotation = m_animDefaultRotation;
    }

    void StopDragingSound()
    {
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
    }
}

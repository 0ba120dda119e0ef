/*
 * Drives a layered wiping game on a SpriteDrag. Each drag frame draws the drag point into a cloned
 * painter per entry in painters, and a PaintCompleteChecker on that clone reports its progress.
 * When a layer is fully wiped, a new clone is stacked on it, up to three layers per painter. A
 * BEACH_WIPE_ABOUT event is sent once per finished layer. Start must run first, because it
 * subscribes to the drag events and builds the first clones; once every painter's third layer is
 * done, the drag component is destroyed and progress is set to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BeachWipeTool : MonoBehaviour
{
    public RenderTexturePainter[] painters;

    //原始的画板
    SpriteDrag m_drag;
    private SpriteRenderer m_render;
    private Sprite m_defaultSprite;

    //拷贝出的对比图
    private PaintCompleteChecker[] m_checkers;
    /// <summary>
    /// Current top clone per painter; CreateTempPainter replaces the entry while older clones stay
    /// in the scene.
    /// </summary>
    private RenderTexturePainter[] m_curPainters;

    [Header("Sound AudioClip")]
    public AudioClip clickToolSound;
    public AudioClip startDragSound;
    public AudioClip dragingToolSound;
    public AudioClip endDragSound;
    public string startDragSoundTipPath;
    string dragingSoundGUID;

    float _completeProgress = 0;
    /// <summary>
    /// Layer number per painter, from 1 to 3; it also scales the clone's canvasAlpha.
    /// </summary>
    int[] m_index;

    /// <summary>
    /// Last layer number announced per painter; it starts at 0 so the first finished layer is
    /// announced, and it blocks repeats while the checker stays at 1.
    /// </summary>
    int[] m_writeIndex;

    /// <summary>
    /// Every painter that gets EndDraw at drag end: the originals plus every clone made so far.
    /// </summary>
    List<RenderTexturePainter> painterList;
    public Action<float> onProgress;

    public int CompleteProgress;

    public ParticleSystem particle;
    void Start()
    {
        painterList = new List<RenderTexturePainter>();
        painterList.Clear();

        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.OnDragAction += OnDragingAction;

        m_render = m_drag.GetComponent<SpriteRenderer>();
        m_defaultSprite = m_render.sprite;

        InitCheckers();
        if (CompleteProgress == 0)
        {
            _completeProgress = 0.9f;
        }
        else
        {
            _completeProgress = CompleteProgress * 1.0f / 100;
        }
    }

    void InitCheckers()
    {
        m_checkers = new PaintCompleteChecker[painters.Length];
        m_curPainters = new RenderTexturePainter[painters.Length];
        m_index = new int[painters.Length];
        m_writeIndex = new int[painters.Length];
        for (int i = 0; i < painters.Length; i++)
        {
            painterList.Add(painters[i]);
            m_index[i] = 1;
            GameObject obj = Instantiate(painters[i].transform.gameObject);
            m_curPainters[i] = obj.GetComponent<RenderTexturePainter>();
            m_checkers[i] = obj.GetComponent<PaintCompleteChecker>();
            obj.name = i + "clone";
            obj.transform.parent = painters[i].transform.parent;
            // Offset slightly on local z from the original so the clone and the original do not
            // share the same depth.
            obj.transform.localPosition = painters[i].transform.localPosition + new Vector3(0, 0, -0.0001f);
            obj.transform.localScale = painters[i].transform.localScale;
            obj.transform.localRotation = painters[i].transform.localRotation;
            m_curPainters[i].Init(); //基于新的内容进行绘制(即上一层清除的透明区域为刻画区域)
            painterList.Add(obj.GetComponent<RenderTexturePainter>());
        }
    }
    /// <summary>
    /// Keeps particle.Play to once per drag; OnEndDragAction clears it.
    /// </summary>
    bool isPlaypar;
    void OnBeginDragAction(SpriteDrag drag)
    {
        if (startDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(startDragSound, 1f);
        }
        if (dragingToolSound)
        {
            dragingSoundGUID = AudioManager.Instance.PlayMusic(dragingToolSound, 1, true, false);

        }
        Messenger.DispatchEvent("EVENT_UIEVENT_BEGIN_PROGRESS", drag.name);
    }
    /// <summary>
    /// Count of finished layers announced so far; it drives the UI progress in steps of 0.1.
    /// </summary>
    int co;
    void OnDragingAction(SpriteDrag drag)
    {
        Transform _triggerPos = drag.triggerPos ? drag.triggerPos : drag.dragTarget;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(_triggerPos.position);
        bool allComplete = true;
        float progressSum = 0;
        for (int i = 0; i < m_curPainters.Length; ++i)
        {
            // Alpha grows with the layer: 1/3, then 2/3, then 1 for the third layer.
            m_curPainters[i].canvasAlpha = (1f / 3) * m_index[i];
            m_curPainters[i].Drawing(screenPos);
            m_checkers[i].Drawing(screenPos);
            progressSum += m_checkers[i].Progress;
            if (m_checkers[i] != null)
            {
                if (m_checkers[i].Progress < 1)
                {
                    allComplete = false;
                }

                // When layer 1 finishes, this sends (i, 0) and sets writeIndex to 1, so later
                // frames on the same layer send nothing.
                if (m_checkers[i] != null && m_checkers[i].Progress >= 1 && m_writeIndex[i] != m_index[i])
                {
                    m_writeIndex[i] = m_index[i];
                    Debug.LogError("flag:" + i + "index:" + (m_index[i] - 1));
                    Messenger.DispatchEvent("BEACH_WIPE_ABOUT", i, m_index[i] - 1);
                    co++;
                }
            }


            // A finished layer below the third gets a fresh clone on top, and allComplete is
            // forced false because the new layer starts unwiped.
            if (m_checkers[i].Progress >= 1 && m_index[i] < 3)
            {
                CreateTempPainter(i);
                m_index[i] += 1;
                allComplete = false;
            }
        }

        // True only when every checker is at 1 and no new layer was made this frame, so every
        // painter is on its third layer and that layer is done.
        if (allComplete)
        {
            AudioManager.Instance.StopMusicByGUID(dragingSoundGUID);
            particle.Stop();
            m_drag.canDrag = false;
            // Removing the collider and the drag component ends any further interaction with this
            // tool, so OnEndDragAction no longer runs.
            Destroy(m_drag.GetComponent<Collider2D>());
            Destroy(m_drag);
            Messenger.DispatchEvent("EVENT_UIEVENT_SET_PROGRESS", 1f, string.Empty);

        }
        else
        {
            if (!isPlaypar)
            {
                particle.Play();
                isPlaypar = true;
            }
            if (onProgress !=null)
            {
                onProgress(progressSum/painters.Length);
            }
            // Each finished layer adds 0.1, and 0.9 or more shows as full; for example, 4 painters
            // with 12 layers in all show full after 9 of them.
            float progress = co * 0.1f;
            if (progress>=0.9)
            {
                progress = 1;
            }
            Messenger.DispatchEvent<float, string>("EVENT_UIEVENT_SET_PROGRESS", progress, string.Empty);
        }
    }
    /// <summary>
    /// Ends a stroke: resets the particle flag, swaps the loop sound for the end sound, restores
    /// the sprite, and ends drawing on every painter, checker and past clone so the next drag opens
    /// a new stroke.
    /// </summary>
    void OnEndDragAction(SpriteDrag drag)
    {
        isPlaypar = false;
        particle.Stop();
        if (dragingToolSound)
        {
            AudioManager.Instance.StopMusicByGUID(dragingSoundGUID);
        }

        if (endDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(endDragSound, 1f);
            
        }
        m_render.sprite = m_defaultSprite;
        for (int i = 0; i < m_curPainters.Length; ++i)
        {
            m_curPainters[i].EndDraw(); //结束某段涂抹操作,下一次绘制将会开启新的一段操作
            m_checkers[i].EndDraw();
        }
        foreach (var item in painterList)
        {
            item.EndDraw();
        }
        Messenger.DispatchEvent("EVENT_UIEVENT_END_PROGRESS", drag.name);
    }

    /// <summary>
    /// Clones the original as InitCheckers does, but replaces the painter's current clone and
    /// checker; the previous clone stays in the scene and in painterList.
    /// </summary>
    protected virtual void CreateTempPainter(int index)
    {
        GameObject obj = Instantiate(painters[index].transform.gameObject);
        m_curPainters[index] = obj.GetComponent<RenderTexturePainter>();
        m_checkers[index] = obj.GetComponent<PaintCompleteChecker>();
        obj.name = index + "clone";
        obj.transform.parent = painters[index].transform.parent;
        obj.transform.localPosition = painters[index].transform.localPosition + new Vector3(0, 0, -0.0001f);
        obj.transform.localScale = painters[index].transform.localScale;
        obj.transform.localRotation = painters[index].transform.localRotation;
        m_curPainters[index].Init(); //基于新的内容进行绘制(即上一层清除的透明区域为刻画区域)
        painterList.Add(obj.GetComponent<RenderTexturePainter>());
    }
}

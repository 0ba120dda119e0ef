/*
 * A click-selected BaseTool that spreads foam over preset grid points with the mouse. Clicking
 * makes it the shared currentTool, deselecting any other foam tool, and fades in a hand. Update
 * then tracks the left button; once a press moves past 10 pixels, each held frame moves the hand
 * and spawns foam at unfilled grid points near it. Foams are keyed by grid point so each point
 * holds at most one. RemoveFoam and ResetStatus remove foams with a shrink animation, and
 * DisableCurrentFoamTool ends the selection and any running drag sound.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class FoamTool : BaseTool
{
    [Space]
    [Header("Foam Tool Setting")]
    public ScribbleCheckData checkData;
    public Image hand;
    public Transform foamPrefab;
    public Transform foamAddContainer;

    [Header("Sound Effect")]
    public AudioClip addFoamSound;
    public AudioClip removeFoamSound;
    public string addFoamSoundPath;
    public string removeFoamSoundPath;

    [Header("Random Offset/Scale")]
    public float randomOffset = 0.25f;
    public float randomScale = 0.5f;

    /// <summary>
    /// Grid points from checkData in foamAddContainer local space; foam can appear only at these
    /// points.
    /// </summary>
    List<Vector2> foamZonePoints;
    /// <summary>
    /// Spawned foam per grid point, keyed as "x-y"; a present key means that point is covered.
    /// </summary>
    Dictionary<string, Transform> foamsDictionary;
    /// <summary>
    /// Hand position taken at Start and restored on each selection.
    /// </summary>
    Vector3 m_cacheHandPos;
    /// <summary>
    /// Set once a press has moved more than 10 pixels; foam is added only while it is set.
    /// </summary>
    bool m_isMouseMoved;
    Vector3 m_mousePressPos;

    protected override void Start()
    {
        base.Start();

        m_cacheHandPos = hand.transform.localPosition;
        foamZonePoints = checkData.checkPoints;

        foamsDictionary = new Dictionary<string, Transform>();
    }

    protected override void OnClickTool()
    {
        base.OnClickTool();

        if (this != currentTool)
        {
            DisableCurrentFoamTool();

            PlayRotateAnim();

            currentTool = this;
            hand.gameObject.SetActive(true);
            // As the last sibling the hand draws on top, which is also the condition Update checks
            // before moving it.
            hand.transform.SetAsLastSibling();
            // Killing running tweens first stops a pending fade-out from deactivating the hand
            // after this fade-in begins.
            hand.DOKill();
            hand.transform.localPosition = m_cacheHandPos;
            hand.color = new Color(1, 1, 1, 0);

            hand.DOFade(1, 0.5f);
            // 改变图标
            if(tool_used_sprite != null)
            {
                tool_default_Image.sprite = tool_used_sprite;
            }
        }
        else
        {
            DisableCurrentFoamTool();
        }
    }

    public static void DisableCurrentFoamTool()
    {
        // Static, so any tool can deselect whichever FoamTool is current; it does nothing when the
        // current tool is of another type.
        if (currentTool != null && currentTool is FoamTool)
        {
            currentTool.ResetAnim();

            FoamTool foamTool = currentTool as FoamTool;
            // Its Update no longer runs, so a drag in progress ends here, not at the mouse-up.
            if (!string.IsNullOrEmpty(foamTool.m_dragingToolSoundId))
            {
                AudioManager.Instance.StopMusicByGUID(foamTool.m_dragingToolSoundId);
                foamTool.m_dragingToolSoundId = null;
            }
            foamTool.m_isMouseMoved = false;
            foamTool.hand.DOKill();
            foamTool.hand.DOFade(0, 0.5f).OnComplete(() =>
            {
                foamTool.hand.gameObject.SetActive(false);
            });
            currentTool = null;
            if(foamTool.tool_used_sprite != null)
            {
                foamTool.tool_default_Image.sprite = foamTool.m_tool_default_sprite;
            }
        }
    }

    public override void ResetStatus()
    {
        ResetAnim();

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }

        if (dragingToolSound && !string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }

        tool_default_Image.sprite = m_tool_default_sprite;
        if (!keepStatus)
        {
            // RemoveFoarmAnim only starts a shrink tween and destroys the foam later, so child
            // indices stay valid through this loop.
            for (int i = 0; i < foamAddContainer.childCount; i++)
            {
                RemoveFoarmAnim(foamAddContainer.GetChild(i));
            }

            hand.DOKill();
            hand.DOFade(0, 0.5f).OnComplete(() => {
                hand.gameObject.SetActive(false);
            });

            if (currentTool != null)
            {
                if (currentTool is FoamTool)
                {
                    currentTool = null;
                }
            }
            m_isMouseMoved = false;

            // Emptying the map lets AddFoam fill every grid point again.
            ClearFoamData();
        }
    }

    public override void InitStatus()
    {
       
    }

    /// <summary>
    /// 在有效区域添加泡沫
    /// </summary>
    /// <param name="worldPos"></param>
    public void AddFoam(Vector3 worldPos)
    {
        Vector2 localPos = foamAddContainer.InverseTransformPoint(worldPos);

        for (int i = 0; i < foamZonePoints.Count; i++)
        {
            Vector2 p = foamZonePoints[i];
            string pStr = p.x + "-" + p.y;
            // The distance limit is gridSize.x / 100 in local units, so a gridSize.x of 50 fills
            // points within 0.5 of the cursor; every point in range is filled in the same call.
            if (!foamsDictionary.ContainsKey(pStr) && Vector2.Distance(localPos, p) < checkData.gridSize.x * 0.01f)
            {
                Transform trans = Instantiate(foamPrefab);
                trans.parent = foamAddContainer;
                trans.localScale = Vector3.zero;
                // Depth goes more negative with each child, and childCount already counts the new
                // foam, so the tenth child gets a z of -0.1.
                trans.localPosition = new Vector3(p.x + Random.Range(-randomOffset, randomOffset), p.y + Random.Range(-randomOffset, randomOffset), -foamAddContainer.childCount * 0.01f);
                // Grows from zero to the prefab's x scale plus or minus randomScale, on all axes,
                // over 0.3 seconds.
                trans.DOScale(foamPrefab.localScale.x + Random.Range(-randomScale, randomScale), 0.3f);
                foamsDictionary[pStr] = trans;
                if (addFoamSound)
                {
                    AudioManager.Instance.PlaySoundEffect(addFoamSound);
                }
                else if (!string.IsNullOrEmpty(addFoamSoundPath))
                {
                    AudioManager.Instance.PlaySoundEffect(addFoamSoundPath);
                }
            }
        }
    }

    /// <summary>
    /// 在有效区域移除泡沫
    /// </summary>
    /// <param name="worldPos"></param>
    public void RemoveFoam(Vector3 worldPos, float radius)
    {
        Vector2 localPos = foamAddContainer.InverseTransformPoint(worldPos);

        for (int i = 0; i < foamZonePoints.Count; i++)
        {
            Vector2 p = foamZonePoints[i];
            string pStr = p.x + "-" + p.y;
            // The radius is in container-local units; the key is dropped at once, so the point can
            // be filled again while the old foam is still shrinking.
            if (foamsDictionary.ContainsKey(pStr) && Vector2.Distance(localPos, p) < radius)
            {
                RemoveFoarmAnim(foamsDictionary[pStr]);
                foamsDictionary.Remove(pStr);
            }
        }
    }

    /// <summary>
    /// 泡沫消除动画
    /// </summary>
    /// <param name="foam"></param>
    void RemoveFoarmAnim(Transform foam)
    {
        if (removeFoamSound)
        {

            AudioManager.Instance.PlaySoundEffect(removeFoamSound);
        }
        else if (!string.IsNullOrEmpty(removeFoamSoundPath))
        {

            AudioManager.Instance.PlaySoundEffect(removeFoamSoundPath);
        }
        // Shrinks to zero over 0.25 seconds, then destroys the foam object.
        foam.DOScale(0, 0.25f).OnComplete(() => {
            Destroy(foam.gameObject);
        });
    }

    /// <summary>
    /// 清除泡沫数据
    /// </summary>
    public void ClearFoamData()
    {
        foamsDictionary.Clear();
    }

    void Update()
    {
        if (currentTool == this)
        {
            // Every press fires m_OnToolStart and the start sound, even when it never becomes a
            // drag.
            if (Input.GetMouseButtonDown(0))
            {
                if (!m_isMouseMoved)
                {
                    m_mousePressPos = Input.mousePosition;
                }
                
                m_OnToolStart.Invoke();

                if (startDragSound)
                {
                    AudioManager.Instance.PlaySoundEffect(startDragSound);
                }
                else if (!string.IsNullOrEmpty(startDragSoundPath))
                {
                    AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
                }
            }

            if (Input.GetMouseButton(0))
            {
                // The 10-pixel screen threshold separates a click from a drag; the looping drag
                // sound starts only here, once per drag.
                if (!m_isMouseMoved && Vector3.Distance(Input.mousePosition, m_mousePressPos) > 10f)
                {
                    m_isMouseMoved = true;

                    if (dragingToolSound)
                    {
                        m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound, 1, true, false);
                    }
                    else if (!string.IsNullOrEmpty(dragingToolSoundPath))
                    {
                        m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, false);
                    }
                }

                if (m_isMouseMoved)
                {
                    Vector2 localPoint;
                    // When the mouse maps into the hand's parent rect, the hand follows it and
                    // foam goes where the hand is, but only while the hand is the topmost sibling;
                    // otherwise foam goes at the mouse's world point.
                    if (hand && RectTransformUtility.ScreenPointToLocalPointInRectangle(
                             hand.transform.parent as RectTransform, Input.mousePosition, Camera.main, out localPoint))
                    {
                        if (hand.transform.GetSiblingIndex() == hand.transform.parent.childCount - 1)
                        {
                            hand.rectTransform.anchoredPosition = localPoint;
                            AddFoam(hand.transform.position);
                        }
                    }
                    else
                    {
                        AddFoam(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // A plain click ends with no end sound and no m_OnToolEnd.
                if (m_isMouseMoved)
                {
                    if (endDragSound)
                    {
                        AudioManager.Instance.PlaySoundEffect(endDragSound);
                    }
                    else if (!string.IsNullOrEmpty(endDragSoundPath))
                    {
                        AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
                    }

                    if (!string.IsNullOrEmpty(m_dragingToolSoundId))
                    {
                        AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
                        m_dragingToolSoundId = null;
                    }
                    m_isMouseMoved = false;

                    m_OnToolEnd.Invoke();
                }
            }
        }
    }
}

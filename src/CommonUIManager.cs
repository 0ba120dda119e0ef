/*
 * Base MonoBehaviour for scene UI that uses DOTween to animate a slide-in finish button, a
 * two-level right-side menu, a top progress bar, dialog and character clones, and pop-up windows.
 * SetProgress receives values either from direct calls or from the "EVENT_UIEVENT_SET_PROGRESS"
 * message, which this component subscribes to while enabled. It widens the bar toward progress ×
 * 380 and, once the bar is full, hides it and dispatches "EVENT_UIEVENT_OVER_PROGRESS". That event
 * is sent only once until ShowProgress or SetCProgress clears the guard. Awake must find the
 * Progress, Bar, ShowPos and HidePos children under AnchorTop before any progress method runs.
 * Subclasses extend the hooks addListener, removeListener and OnClickFinish, and register clicks
 * through AddButtonClick.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class CommonUIManager : MonoBehaviour
{
    // 右侧菜单 ↓
    #region 右侧菜单
    public RectTransform uiBar;                         // 滚动条
    public RectTransform firSelectTrans;                // 一级菜单位置
    public RectTransform secSelectTrans;                // 二级菜单位置
    public RectTransform secondContent;                 // 二级菜单滚动窗口
    public RectTransform firstContent;                  // 一级菜单滚动窗口
    public List<RectTransform> barAboutIndex;           // 条目队列
    public List<GameObject> barAboutBg;                 // 选中条目背景
    public UnityEngine.UI.Button buttonFinish;          // 完成按钮
    public GameObject doneArrow;                        // 指示箭头
    /// <summary>
    /// Resting local position of doneArrow, captured in Start. SetArrowMoveX snaps back to it
    /// before each new tween, so repeated shows do not add up the 15-unit offsets.
    /// </summary>
    private Vector3 m_donePosOld;


    /// <summary>
    /// Empty by default; subclasses override it to react to the finish button.
    /// </summary>
    public virtual void OnClickFinish()
    {

    }
    #endregion
    // ↑ 右侧菜单

    // 顶层菜单 ↓
    #region 顶层菜单
    Transform m_progress;
    Transform m_topshowPos;
    Transform m_topHidePos;
    RectTransform m_progressBar;       // 进度条物体
    public Transform AnchorTop;
    /// <summary>
    /// Bar width at progress 1. For example, progress 0.5 gives a width of 190.
    /// </summary>
    const float BAR_FULL_LENGTH = 380f;
    #endregion
    // ↑ 顶层菜单


    #region        对话框预制/小人物字符串
    public GameObject showObj;
    GameObject m_obj;
    public GameObject maskObj;
    #endregion


    void Awake()
    {
        // Without AnchorTop these fields stay null, so ShowProgress and SetProgress must not be
        // used on such an instance.
        if(AnchorTop != null)
        {
            m_progress = AnchorTop.Find("Progress");
            if(m_progress)
            {
                m_progressBar = m_progress.Find("Bar").GetComponent<RectTransform>();
            }
            m_topshowPos = AnchorTop.Find("ShowPos");
            m_topHidePos = AnchorTop.Find("HidePos");
        }
    }

    // Use this for initialization
    void Start()
    {
        if (doneArrow != null)
        {
            // Captured here, before any tween has moved the arrow.
            m_donePosOld = doneArrow.transform.localPosition;
        }
    }

    public void ShowFinishBtn()
    {
        // Disabled while it slides in, so it only becomes clickable when the tween completes.
        // DOKill on the parent stops a running show or hide tween from competing with this one.
        buttonFinish.enabled = false;
        buttonFinish.transform.parent.DOKill();
        (buttonFinish.transform.parent as RectTransform).DOAnchorPosX(-120f, 0.75f).SetDelay(0.5f).SetEase(Ease.OutCubic).OnComplete(new TweenCallback(() =>
        {
            buttonFinish.enabled = true;
            // The glow fades in and yoyos forever (-1 loops) until HideFinishBtn kills it.
            buttonFinish.transform.parent.Find("glow").GetComponent<Image>().DOFade(1f, 1f).SetLoops(-1, LoopType.Yoyo);
        }));
    }
    public void HideFinishBtn()
    {
        if (doneArrow != null)
            SetArrowMoveX(doneArrow, false);
        buttonFinish.enabled = false;
        buttonFinish.transform.parent.DOKill();
        (buttonFinish.transform.parent as RectTransform).DOAnchorPosX(0f, 0.5f).SetEase(Ease.InCubic).OnComplete(new TweenCallback(() =>
        {
            // The endless yoyo must be killed first, or it would override the fade to zero.
            buttonFinish.transform.parent.Find("glow").GetComponent<Image>().DOKill();
            buttonFinish.transform.parent.Find("glow").GetComponent<Image>().DOFade(0f, 0.1f);
        }));
    }

    /// <summary>
    /// Always resets doneArrow, not obj, to its stored position. When showing, it kills tweens on
    /// obj and oscillates obj from its current x to x + 15 and back every 0.5 s. For example, a
    /// stored x of 100 gives 100 → 115 → 100.
    /// </summary>
    public void SetArrowMoveX(GameObject obj, bool isMoveShow = true)
    {
        doneArrow.transform.localPosition = m_donePosOld;
        if (isMoveShow)
        {
            obj.SetActive(true);
            obj.transform.DOKill();
            float posx = obj.transform.localPosition.x;
            obj.transform.DOLocalMoveX(posx + 15f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            obj.transform.DOKill();
            obj.SetActive(false);
        }
    }

    public void SetProgress(float progress, string audioPath = "")
    {
        // Sound handling runs only when the value changes. If the sound has played for at least
        // 1.5 s, measured by m_swabTime in Update, it is stopped so the next block restarts it.
        // Repeating the same value skips the sound but still reaches the tween below.
        if (curPValue != progress)
        {
            if(m_playProgress && m_swabTime >= 1.5f)
            {
                if (!string.IsNullOrEmpty(audioPath))
                {
                    AudioManager.Instance.StopSoundEffect(audioPath);
                }
                m_playProgress = false;
            }
            if(!m_playProgress)
            {
                if (!string.IsNullOrEmpty(audioPath))
                {
                    AudioManager.Instance.PlaySoundEffect(audioPath);
                }
                m_swabTime = 0;
                m_playProgress = true;
            }
        }
        curPValue = progress;
        // 0.00263 is about 1/380, so minP is roughly the fraction already shown. Values at or
        // below it are ignored, so the bar never shrinks. For example, at width 190 minP ≈ 0.4997:
        // an input of 0.4 is ignored, while 0.6 tweens to 228.
        float minP = m_progressBar.sizeDelta.x * 0.00263f;
        if (progress > minP)
        {
            // Clamping keeps the target width at 380 or less.
            if (progress > 1f)
            {
                progress = 1f;
            }
            // Over 0.15 s, tweens only the width from its current value, keeping the height.
            DOTween.To(x => m_progressBar.sizeDelta = new Vector2(x, m_progressBar.sizeDelta.y), m_progressBar.sizeDelta.x, progress * BAR_FULL_LENGTH, 0.15f).OnComplete(() =>
            {
                // Treated as full once within 1 unit of 380. It then stops the sound, slides the
                // bar away and sends the over event, guarded so it is sent once.
                if (m_progressBar.sizeDelta.x >= 379f)
                {
                    if (!string.IsNullOrEmpty(audioPath))
                    {
                        AudioManager.Instance.StopSoundEffect(audioPath);
                    }
                    ShowProgress(false);
                    if(!m_isCompeleteProgress)
                    {
                        Messenger.DispatchEvent("EVENT_UIEVENT_OVER_PROGRESS");
                        m_isCompeleteProgress = true;
                    }
                }    
            });
        }
    }

    /// <summary>
    /// Completion guard for the over event. It is reset by SetCProgress and by the end of the show
    /// tween.
    /// </summary>
    bool m_isCompeleteProgress = false;
    /// <summary>
    /// Last value passed to SetProgress; ShowProgress replays it.
    /// </summary>
    public float curPValue;
    /// <summary>
    /// Seconds the progress sound has been playing, accumulated in Update.
    /// </summary>
    float m_swabTime;
    /// <summary>
    /// True between the end of the show tween and the end of the hide tween; only then does Update
    /// count time.
    /// </summary>
    bool m_isProgeress;
    /// <summary>
    /// True while a progress sound is considered started.
    /// </summary>
    bool m_playProgress;
    /// <summary>
    /// Showing snaps the bar to HidePos, empties it, and replays curPValue. Because the value is
    /// unchanged, SetProgress skips the sound and only animates from 0 to curPValue × 380; a
    /// curPValue of 0 draws nothing. The bar then slides to ShowPos over 0.5 s. Hiding slides it
    /// back and deactivates it when done.
    /// </summary>
    public void ShowProgress(bool isShow)
    {
        m_progress.DOKill();
        if (isShow)
        {
            m_progress.localPosition = m_topHidePos.localPosition;
            m_progress.gameObject.SetActive(true);
            Vector2 p = m_progressBar.sizeDelta;
            p.x = 0;
            m_progressBar.sizeDelta = p;
            SetProgress(curPValue, "Tools/swab");
            m_progress.DOLocalMove(m_topshowPos.localPosition, 0.5f).OnComplete(() => {
                m_isCompeleteProgress = false;
                m_isProgeress = true;
            });
        }
        else
        {
            m_progress.DOLocalMove(m_topHidePos.localPosition, 0.5f).OnComplete(() =>
            {
                m_progress.gameObject.SetActive(false);
                m_isProgeress = false;
            });
        }
    }
    /// <summary>
    /// Re-arms the over-progress event without showing the bar.
    /// </summary>
    public void SetCProgress()
    {
        m_isCompeleteProgress = false;
    }
    /// <summary>
    /// Clones the showObj template as a sibling and copies its size. anchoredPosition defaults to
    /// (0,0). Assigning parent keeps the world scale, so local scale is reset to 1 afterwards.
    /// </summary>
    public Transform CloneShowDialog(string name, Vector2 pos = default(Vector2))
    {
        Transform dialog = Instantiate(showObj.transform);
        dialog.parent = showObj.transform.parent;
        dialog.localScale = Vector3.one;
        dialog.GetComponent<RectTransform>().sizeDelta = showObj.GetComponent<RectTransform>().sizeDelta;
        dialog.GetComponent<RectTransform>().anchoredPosition = pos;
        dialog.name = name;

        return dialog;
    }
    /// <summary>
    /// Expects a child "Dialog" holding "Up", "Down", "Left" and "Right". wh scales Up and Down
    /// rather than sizing them. Only the chosen side is positioned at otherPos, with z = 1, and
    /// only that side stays active. It returns early without changes if Dialog, Up or Down is
    /// missing.
    /// </summary>
    public void SetDialogInfo(Transform targetTrans, Vector2 wh, Vector2 upPos, Vector2 downPos, Vector2 otherPos, bool isLeft = false)
    {
        Transform dialog = targetTrans.Find("Dialog");
        if (null == dialog)
        {
            return;
        }
        Transform upTrans = dialog.Find("Up");
        Transform downTrans = dialog.Find("Down");
        if (null == upTrans || null == downTrans)
        {
            return;
        }
        upTrans.localScale = new Vector3(wh.x, wh.y, 1);
        upTrans.localPosition = new Vector3(upPos.x, upPos.y, 0);
        downTrans.localScale = new Vector3(wh.x, wh.y, 1);
        downTrans.localPosition = new Vector3(downPos.x, downPos.y, 0);

        GameObject leftObj = dialog.Find("Left").gameObject;
        GameObject rightObj = dialog.Find("Right").gameObject;

        if (leftObj == null || rightObj == null)
        {
            return;
        }
        if (isLeft)
        {
            leftObj.transform.localPosition = new Vector3(otherPos.x, otherPos.y, 1);
        }
        else
        {
            rightObj.transform.localPosition = new Vector3(otherPos.x, otherPos.y, 1);
        }
        leftObj.SetActive(isLeft);
        rightObj.SetActive(!isLeft);
    }
    /// <summary>
    /// Instantiates the Resources prefab at caracterPath under the "Caracter" child, which is moved
    /// to pos. It scales the clone uniformly by scaleValue, plays the Animator state aniName,
    /// renames the clone "cObj" and hands its transform to cb.
    /// </summary>
    public void SetCaracterInfo(Transform targetTrans, string caracterPath, string aniName, float scaleValue, Vector2 pos, System.Action<Transform> cb = null)
    {
        Transform cPos = targetTrans.Find("Caracter");
        cPos.GetComponent<RectTransform>().anchoredPosition = pos;
        GameObject ItemPrefab;
        ItemPrefab = Instantiate(Resources.Load<GameObject>(caracterPath));
        if (null != ItemPrefab)
        {
            ItemPrefab.transform.parent = cPos;
            ItemPrefab.transform.localPosition = Vector3.zero;
            ItemPrefab.transform.localScale = Vector3.one * scaleValue;
            ItemPrefab.GetComponent<Bones2D.Armature>().sortingLayerName = "UI";
            // Order 4 draws the armature above the dialog text, which SetTxtInfo puts at order 3
            // on the same layer.
            ItemPrefab.GetComponent<Bones2D.Armature>().sortingOrder = 4;
            ItemPrefab.transform.GetComponent<Animator>().Play(aniName);
            ItemPrefab.name = "cObj";
            if (cb != null)
            {
                cb(ItemPrefab.transform);
            }
        }
    }
    /// <summary>
    /// Writes txt into the TextMesh on Dialog/Txt, places it at pos, and puts its MeshRenderer on
    /// the "UI" sorting layer at order 3 so it sorts with the other dialog parts.
    /// </summary>
    public void SetTxtInfo(Transform targetTrans, string txt, Vector2 pos)
    {
        Transform dialog = targetTrans.Find("Dialog");
        if (null == dialog)
        {
            return;
        }
        RectTransform txtObj = dialog.Find("Txt").GetComponent<RectTransform>();
        if (txtObj == null)
        {
            return;
        }
        txtObj.GetComponent<TextMesh>().text = txt;
        txtObj.anchoredPosition = pos;
        txtObj.GetComponent<MeshRenderer>().sortingLayerName = "UI";
        txtObj.GetComponent<MeshRenderer>().sortingOrder = 3;
    }

    /// <summary>
    /// Slides the target's anchored position to (0,0) over 0.5 s, then calls cb if it is non-null.
    /// HideCaracter slides it to x = 1000 the same way.
    /// </summary>
    public void ShowCaracter(Transform targetTrans, System.Action cb)
    {
        targetTrans.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.5f).OnComplete(()=> {
            if (cb != null)
            {
                cb();
            }
        });
    }
    public void HideCaracter(Transform targetTrans, System.Action cb)
    {
        targetTrans.GetComponent<RectTransform>().DOAnchorPos(new Vector2(1000f, 0f), 0.5f).OnComplete(() => {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Scales only the Dialog child: 1.5 is the shown size and 0 collapses it, each over 0.5 s.
    /// </summary>
    public void ScaleDialogOnly(Transform targetTrans, bool isShow = true)
    {
        Transform dialog = targetTrans.Find("Dialog");
        if (isShow)
        {
            dialog.DOScale(1.5f, 0.5f);
        }
        else
        {
            dialog.DOScale(0, 0.5f);
        }
    }

    /// <summary>
    /// The delay runs as a coroutine on this component, so it ends without calling back if the
    /// GameObject is deactivated or destroyed.
    /// </summary>
    public void AfterTime(float time, Action call = null)
    {
        StartCoroutine(DelayTimeBegin(time, call));
    }

    IEnumerator DelayTimeBegin(float time, Action callBack)
    {
        yield return new WaitForSeconds(time);
        if (callBack != null)
        {
            callBack();
        }
    }

    public void OnClickShop()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Transform TipWin = Instantiate(Resources.Load<Transform>("IapPopUp"));
        // Requires an object tagged "Canvas" in the scene; the pop-up is centred on it at scale 1.
        TipWin.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        TipWin.localScale = Vector3.one;
        TipWin.localPosition = Vector3.zero;
    }

    #region 右侧按钮 UI 交互
    /// <summary>
    /// 显示一级菜单动画
    /// </summary>
    public void ShowFirSelect()
    {
        // Resets the first-level scroll before the panel slides in to x = 465.
        firstContent.anchoredPosition = Vector2.zero;
        firSelectTrans.DOKill();
        firSelectTrans.DOAnchorPosX(465, 0.75f).SetEase(Ease.OutCubic);
    }

    /// <summary>
    /// 显示二级菜单动画
    /// </summary>
    /// <param name="bar"></param>
    public void ShowSecSelect(RectTransform bar)
    {
        // First retracts the first-level panel, then swaps the bar into secondContent. The
        // previous bar is parked and the matching background highlighted. Next the second panel
        // slides to 485, then the content scrolls from its raised start down to 0.
        firSelectTrans.DOKill();
        firSelectTrans.DOAnchorPosX(0, 0.45f).SetEase(Ease.OutCubic).OnComplete(new TweenCallback(() =>
        {
            ClearSecondbar();
            OnBarSelect(bar);
            bar.gameObject.SetActive(true);
            bar.SetParent(secondContent);
            bar.localScale = Vector3.one;
            // Starts 69.23077 units up per child. For example, 5 children give y ≈ 346.15, which
            // then scrolls to 0 over 1 s.
            secondContent.anchoredPosition = new Vector2(0, 69.23077f * bar.transform.childCount);
            secSelectTrans.DOKill();
            secSelectTrans.DOAnchorPosX(485, 0.3f).SetEase(Ease.OutCubic).OnComplete(new TweenCallback(() =>
            {
                secondContent.DOAnchorPosY(0, 1f);
            }));

        }));
    }

    /// <summary>
    /// 一级菜单退回
    /// </summary>
    public void BackFirSelect()
    {
        // Reverse order of ShowSecSelect: the second panel leaves first, then the first panel
        // returns to 465.
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0, 0.75f).SetEase(Ease.OutCubic).OnComplete(new TweenCallback(() =>
        {
            firSelectTrans.DOKill();
            firSelectTrans.DOAnchorPosX(465, 0.75f).SetEase(Ease.OutCubic);
        }));
    }

    /// <summary>
    /// 隐藏一级菜单
    /// </summary>
    public void HideFirSelect()
    {
        // Same order as BackFirSelect, but the first panel ends at -153 instead of 465.
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0, 0.35f).SetEase(Ease.OutCubic).OnComplete(new TweenCallback(() =>
        {
            firSelectTrans.DOKill();
            firSelectTrans.DOAnchorPosX(-153f, 0.35f).SetEase(Ease.OutCubic).OnComplete(new TweenCallback(() =>
            {
            }));
        }));
    }

    /// <summary>
    /// 清空二级菜单滚动窗口
    /// </summary>
    public void ClearSecondbar()
    {
        // Only child 0 is parked. It goes back under this object, far off-screen, and is
        // deactivated until ShowSecSelect reuses it.
        if (secondContent.childCount > 0)
        {
            RectTransform bar = secondContent.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            bar.anchoredPosition = new Vector2(2000f, 2000f);
            bar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// barAboutIndex and barAboutBg are parallel lists. The bar's position in the first, matched by
    /// reference, chooses which background to show. An unknown bar or an empty list leaves every
    /// background unchanged.
    /// </summary>
    void OnBarSelect(RectTransform bar)
    {
        if (barAboutIndex == null || barAboutIndex.Count <= 0)
        {
            return;
        }
        int index = -1;
        for (int i = 0; i < barAboutIndex.Count; i++)
        {
            if (bar == barAboutIndex[i])
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            return;
        }
        if (barAboutBg == null || barAboutBg.Count <= 0)
        {
            return;
        }
        foreach (GameObject i in barAboutBg)
        {
            i.SetActive(false);
        }
        // An index past the end of barAboutBg leaves all backgrounds hidden.
        if (index >= 0 && index < barAboutBg.Count)
        {
            barAboutBg[index].SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// 添加当前按钮的点击任务
    /// </summary>
    /// <param name="button"></param>
    /// <param name="e"></param>
    protected void AddButtonClick(Button button, Action e, string soundPath = "")
    {
        if (button == null)
        {
            return;
        }
        // Delegates with needUITouchScale left at true.
        AddButtonClick(button.transform, e, soundPath);
    }
    /// <summary>
    /// 重写AddButtonDonw方法，实现完全自定义的点击事件添加过程
    /// 让需要添加队列的物体执行该方法
    /// </summary>
    protected void AddButtonClick(Transform trans, Action e, string soundPath = "", bool needUITouchScale = true)
    {
        if (trans == null)
        {
            return;
        }
        // Reuses an existing UIButtonDown so listeners accumulate on one component. UITouchScale
        // is added or re-enabled only when needUITouchScale is true.
        UIButtonDown uiBD = trans.GetComponent<UIButtonDown>();
        if (uiBD == null)
        {
            uiBD = trans.gameObject.AddComponent<UIButtonDown>();
        }
        if (needUITouchScale && trans.GetComponent<UITouchScale>() == null)
        {
            trans.gameObject.AddComponent<UITouchScale>();
        }
        if (needUITouchScale && trans.GetComponent<UITouchScale>() != null)
        {
            trans.GetComponent<UITouchScale>().enabled = true;
        }
        uiBD.AddListener(e, soundPath);
    }
    /// <summary>
    /// 删除当前按钮的过点击任务
    /// </summary>
    /// <param name="button"></param>
    /// <param name="e"></param>
    protected void removeButtonClick(Button button, Action e)
    {
        if (button == null)
        {
            return;
        }
        removeButtonClick(button.transform, e);
    }
    protected void removeButtonClick(Transform trans, Action e)
    {
        if (trans == null)
        {
            return;
        }
        UIButtonDown uiBD = trans.GetComponent<UIButtonDown>();
        if (uiBD == null)
        {
            return;
        }
        // Touch scaling is disabled even if other listeners remain on the component.
        if (trans.GetComponent<UITouchScale>() != null)
        {
            trans.gameObject.GetComponent<UITouchScale>().enabled = false;
        }
        uiBD.RemoveListener(e);
    }
    /// <summary>
    /// 删除当前按钮的所有点击任务
    /// </summary>
    /// <param name="button"></param>
    protected void removeButtonAllClick(Button button)
    {
        if (button == null)
        {
            return;
        }
        removeButtonAllClick(button.transform);
    }
    protected void removeButtonAllClick(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        UIButtonDown uiBD = trans.GetComponent<UIButtonDown>();
        if (uiBD == null)
        {
            return;
        }
        // Unlike removeButtonClick, this leaves UITouchScale enabled.
        uiBD.RemoveAllListener();
    }

    protected virtual void OnEnable()
    {
        // Subscription is paired with OnDisable so a disabled manager ignores progress messages.
        // Overrides must call base to keep this pairing.
        Messenger.AddListener<float, string>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
        addListener();
    }

    protected virtual void OnDisable()
    {
        Messenger.RemoveListener<float, string>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
        removeListener();
    }

    protected virtual void addListener()
    {
    }

    protected virtual void removeListener()
    {
    }

    void Update()
    {
        // Counts only while the bar is shown and the sound is flagged as playing; SetProgress
        // compares this total against 1.5 s.
        if(m_isProgeress && m_playProgress)
        {
            m_swabTime += Time.deltaTime;
        }
    }

    public void TipWindowOpen(GameObject obj, System.Action cb = null)
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        obj.transform.DOKill();
        // Overshoots to 1.1 over 0.6 s, settles to 1 over 0.4 s, then calls cb, taking 1 s in
        // total. TipWindowClose overshoots over 0.5 s, then shrinks to 0 over 0.35 s.
        obj.transform.DOScale(Vector3.one * 1.1f, 0.6f).OnComplete(() =>
        {
            obj.transform.DOScale(Vector3.one, 0.4f).OnComplete(() =>
            {
                if (cb != null)
                {
                    cb();
                }
            });
        });
    }

    public void TipWindowClose(GameObject obj, System.Action cb = null)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
        obj.transform.DOKill();
        obj.transform.DOScale(Vector3.one * 1.1f, 0.5f).OnComplete(() =>
        {
            obj.transform.DOScale(Vector3.zero, 0.35f).OnComplete(() =>
            {
                if (cb != null)
                {
                    cb();
                }
            });
        });
    }
}

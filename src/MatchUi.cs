/*
 * Runs the match page's UI: tweened panels, a finish button stepping m_matchFinishType from Part1
 * to Part2 to Part3, done ticks that need both floor categories, icons flown into six skill slots,
 * coach dialogs, a 3-2-1-Go countdown that starts the view's editor animation, and trail tints.
 * The select handlers set m_matchType, which JudgePart1Finish reads when the second panel is
 * closed. Start records the slot positions that FlyIconToEditor later flies to. The coach made in
 * PreLoad is reused by both dialogs and hidden by OverPlayCoatch. LastPart runs when the LV_FINISH
 * message arrives.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MatchUi : CommonUIManager
{
    public AudioClip secBgMusic;
    /// <summary>
    /// Set to Floor by OnFloorColorSelect and to Bridge by OnFloorShadeSelect; the zs and tx
    /// handlers leave it as it was, so it names the last floor category opened.
    /// </summary>
    private MatchType m_matchType = MatchType.None;
    /// <summary>
    /// Changed only inside the finish button's callback: the first press moves Part1 to Part2, the
    /// next moves Part2 to Part3, and Part3 has no branch of its own.
    /// </summary>
    private MatchFinishType m_matchFinishType = MatchFinishType.Part1;
    public List<Button> editorBtnList;

    public RectTransform floorColorIcons;
    public RectTransform floorShadeIcons;
    public RectTransform bannerIcons;
    public RectTransform txIcons;
    public RectTransform zsIcons;

    public GameObject colorDoneObj;
    public GameObject styleDoneObj;
    public GameObject bannerDoneObj;

    public RectTransform bottomDanceRTrans;
    public RectTransform topDanceRTrans;

    public List<Sprite> skillIconsList;

    public Transform cloneTrans;
    public RectTransform skillIcon1;
    public RectTransform skillIcon2;
    public RectTransform skillIcon3;
    public RectTransform skillIcon4;
    public RectTransform skillIcon5;
    public RectTransform skillIcon6;

    /// <summary>
    /// Home positions of the six skill slots, read in Start; before Start runs they are still (0,
    /// 0).
    /// </summary>
    private Vector2 m_skill1Pos;
    private Vector2 m_skill2Pos;
    private Vector2 m_skill3Pos;
    private Vector2 m_skill4Pos;
    private Vector2 m_skill5Pos;
    private Vector2 m_skill6Pos;

    public RectTransform EditorPlayBtn;
    public Sprite canClickSpr;
    public Sprite notCanClickSpr;

    private Transform m_coathTrans;
    public GameObject hideObj1;
    public GameObject hideObj2;

    public Sprite timeOut3Sr;
    public Sprite timeOut2Sr;
    public Sprite timeOut1Sr;
    public Sprite timeOutGoSr;
    public Sprite timeOutXXSr;
    public Transform timeTrans;

    public GameObject sbtn1;
    public GameObject sbtn2;
    public GameObject sbtn4;
    public GameObject sbtn5;
    public TrailRenderer tr1;
    public TrailRenderer tr2;

    public Image leftArrow;
    public Image rightArrow;
    public RectTransform bottomRectTrans;

    public List<ToolIconButton> animatorList;

    public RectTransform barRectTrans;

    public void OnShowBarRect()
    {
        // The bar has two y positions, -61 shown and 175 hidden, and each move takes 1 second.
        barRectTrans.DOAnchorPosY(-61, 1);
    }

    public void OnHideBarRect()
    {
        barRectTrans.DOAnchorPosY(175, 1);
    }

    void Start()
    {
        // Recorded once, so FlyIconToEditor flies to these stored copies rather than to wherever
        // the slots are when it runs.
        m_skill1Pos = skillIcon1.anchoredPosition;
        m_skill2Pos = skillIcon2.anchoredPosition;
        m_skill3Pos = skillIcon3.anchoredPosition;
        m_skill4Pos = skillIcon4.anchoredPosition;
        m_skill5Pos = skillIcon5.anchoredPosition;
        m_skill6Pos = skillIcon6.anchoredPosition;
    }

    public void PreLoad()
    {
        // Built ahead of time and hidden; CoatchD1 and CoatchD2 rebuild the coach only if this
        // reference is null.
        m_coathTrans = CloneShowDialog("Coach");
        SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950));
        m_coathTrans.gameObject.SetActive(false);
    }

    public override void OnClickFinish()
    {
        // The stage is read and advanced only when the 0.5 s slide ends; buttonFinish is disabled
        // right after the slide starts, so taps during the slide do not start another one.
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        buttonFinish.transform.DOLocalMoveX(60, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
       {
           // First press: the girl plays action_breath2 and the top dance panel drops to y -535;
           // once it arrives, the first selection opens and the stage-2 sound follows one second
           // later.
           if (m_matchFinishType == MatchFinishType.Part1)
           {
               m_matchFinishType = MatchFinishType.Part2;
               MatchController.Instance.view.girlArm.GetComponent<Animator>().Play("action_breath2");
               topDanceRTrans.DOKill();
               topDanceRTrans.DOAnchorPosY(-535, 1f).SetEase(Ease.OutCirc).OnComplete(() =>
               {
                   AudioManager.Instance.PlaySoundEffect("Tools/fly");
                   ShowFirSelect();
                   AfterTime(1f, () =>
                  {
                      AudioManager.Instance.PlaySoundEffect("Add/stage 2");
                  });
               });
           }
           else if (m_matchFinishType == MatchFinishType.Part2)
           {
               // Second press: only the RoleJf alert is shown.
               m_matchFinishType = MatchFinishType.Part3;
               RoleJfController.CreateAlert().Show();
           }
           // Hidden for every stage, including Part3, where nothing else happens.
           HideFinishBtn();
       });
        buttonFinish.enabled = false;
    }

    /// <summary>
    /// Handler for LV_FINISH. It hides the first selection and starts the view's 2D camera move at
    /// once; only after 3 seconds does it set secondContent to height 600 and swap buttons sbtn1
    /// and sbtn2 for sbtn4 and sbtn5.
    /// </summary>
    private void LastPart()
    {
        HideFirSelect();
        AfterTime(3f,()=>
        {
            secondContent.sizeDelta = new Vector2(0, 600);
            sbtn1.SetActive(false);
            sbtn2.SetActive(false);
            sbtn4.SetActive(true);
            sbtn5.SetActive(true);
        });
        MatchController.Instance.view.Camera2DMoveByShow();
    }

    void OnEnable()
    {
        // Added here and removed in OnDisable, so the UI reacts to LV_FINISH only while enabled;
        // the two calls must stay paired, or enabling again would register LastPart a second time.
        Messenger.AddListener("LV_FINISH", LastPart);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("LV_FINISH", LastPart);
    }

    #region 按钮点击
    public void BackFirSelectByMatch()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
       {
           firSelectTrans.DOKill();
           firSelectTrans.DOAnchorPosX(465, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
          {
              if (m_matchFinishType == MatchFinishType.Part2)
              {
                  JudgePart1Finish();
              }
          });
       });
    }

    public void ShowDanceAnimatorEditor()
    {
        bottomDanceRTrans.DOKill();
        leftArrow.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
        bottomRectTrans.anchoredPosition = new Vector2(-320, 0);
        bottomDanceRTrans.DOAnchorPosY(150, 1f).SetEase(Ease.OutCirc).OnComplete(() =>
       {
           MatchController.Instance.view.FingerScaleByOne(new Vector3(-1.66f, -4, 0), true);
           bottomRectTrans.DOAnchorPosX(320, 2);
           rightArrow.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
       });
        topDanceRTrans.DOKill();
        topDanceRTrans.DOAnchorPosY(-735, 1f).SetEase(Ease.OutCirc);
    }

    //解锁Contents 的全部内容 ...
    public void UnlockContents()
    {
        // The true argument includes inactive children, so icons in hidden groups are unlocked as
        // well.
        foreach (var item in txIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in zsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in floorShadeIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in floorColorIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in bannerIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in animatorList)
        {
            item.Unlock();
        }
    }

    public void UnlockLevels()
    {
    }
    #endregion

    #region D1 可点击状态
    /// <summary>
    /// Ticks the marker for the current category once; the activeSelf check keeps the tick sound
    /// from replaying. The finish button appears only when both colorDoneObj and styleDoneObj are
    /// active. With m_matchType still None, no marker is ticked, but the button still appears if
    /// both were ticked earlier.
    /// </summary>
    private void JudgePart1Finish()
    {
        switch (m_matchType)
        {
            case MatchType.Floor:
                if (!colorDoneObj.activeSelf)
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/gou");
                    colorDoneObj.SetActive(true);
                }
                break;
            case MatchType.Bridge:
                if (!styleDoneObj.activeSelf)
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/gou");
                    styleDoneObj.SetActive(true);
                }
                break;
        }
        if (colorDoneObj.activeSelf && styleDoneObj.activeSelf)
        {
            ShowFinishBtn();
        }
    }
    #endregion

    #region D2
    public void OnFloorColorSelect()
    {
        // Floor maps to colorDoneObj in JudgePart1Finish.
        m_matchType = MatchType.Floor;
        ShowSecSelect(floorColorIcons);
    }

    public void OnFloorShadeSelect()
    {
        // Bridge maps to styleDoneObj in JudgePart1Finish.
        m_matchType = MatchType.Bridge;
        ShowSecSelect(floorShadeIcons);
    }

    public void OnZSSelect()
    {
        // m_matchType is left unchanged, so closing this panel in Part2 ticks whichever floor
        // category was opened last.
        ShowSecSelect(zsIcons);
    }

    public void OnTXSelect()
    {
        ShowSecSelect(txIcons);
    }
    #endregion

    #region 连贯性 改成克隆物体连贯
    //只负责飞图片 不负责存图片 SkillSaveName
    public void FlyIconToEditor(GameObject obj, int index, int sId)
    {
        // Clones the Icon child so the original stays on its button, moves the clone to the target
        // slot's saved position over 1.5 s, and on arrival sets that slot's sprite and destroys
        // the clone. index picks the slot from 1 to 6, and sId is 1-based. For example, index 3
        // with sId 2 flies to m_skill3Pos and gives skillIcon3 the second sprite in
        // skillIconsList. Saving the choice is left to the caller.
        GameObject icon = obj.transform.Find("Icon").gameObject;

        GameObject flyObj = Instantiate(icon);
        // The clone is placed under obj with unit scale, zero rotation and the icon's
        // anchoredPosition, so it starts exactly over the original.
        flyObj.transform.parent = obj.transform;
        flyObj.transform.localScale = Vector3.one;
        flyObj.transform.eulerAngles = Vector3.zero;
        flyObj.GetComponent<RectTransform>().anchoredPosition = icon.GetComponent<RectTransform>().anchoredPosition;

        Vector2 toPos = Vector2.zero;
        RectTransform skill = null;
        switch (index)
        {
            case 1:
                toPos = m_skill1Pos;
                skill = skillIcon1;
                break;
            case 2:
                toPos = m_skill2Pos;
                skill = skillIcon2;
                break;
            case 3:
                toPos = m_skill3Pos;
                skill = skillIcon3;
                break;
            case 4:
                toPos = m_skill4Pos;
                skill = skillIcon4;
                break;
            case 5:
                toPos = m_skill5Pos;
                skill = skillIcon5;
                break;
            case 6:
                toPos = m_skill6Pos;
                skill = skillIcon6;
                break;
            default:
                break;
        }

        // Assigning transform.parent keeps the world position, so the clone starts where it was
        // and then moves inside the slot's parent space to toPos.
        flyObj.transform.parent = skill.transform.parent;
        flyObj.transform.DOScale(Vector3.one, 1.5f);
        flyObj.GetComponent<RectTransform>().DOAnchorPos(toPos, 1.5f).OnComplete(() =>
       {
           skill.GetComponent<Image>().sprite = skillIconsList[sId - 1];
           Destroy(flyObj);
       });
    }
    #endregion

    #region 连贯性 改成可点击
    /// <summary>
    /// Lowers the bottom panel to y -100 and enables the play button only after that 1 s tween.
    /// EditorCanPlay makes the same change at once.
    /// </summary>
    public void AfterEditorCanPlay()
    {
        bottomDanceRTrans.DOKill();
        bottomDanceRTrans.DOAnchorPosY(-100, 1f).SetEase(Ease.OutCirc).OnComplete(() =>
       {
           EditorPlayBtn.GetComponent<Image>().sprite = canClickSpr;
           EditorPlayBtn.GetComponent<Button>().enabled = true;
       });
    }

    public void EditorCanNotPlay()
    {
        // The sprite and Button.enabled are switched together, so the button looks clickable
        // exactly when it responds.
        EditorPlayBtn.GetComponent<Image>().sprite = notCanClickSpr;
        EditorPlayBtn.GetComponent<Button>().enabled = false;
    }

    public void EditorCanPlay()
    {
        EditorPlayBtn.GetComponent<Image>().sprite = canClickSpr;
        EditorPlayBtn.GetComponent<Button>().enabled = true;
    }
    #endregion

    #region 聊天对话
    /// <summary>
    /// Uses the PreLoad coach, rebuilding it if the reference is null, then sets its text and
    /// dialog layout. Once the character is shown, it plays clip contest_2 with its voice line and
    /// opens the bubble. Both timers start when this method is called, not when ShowCaracter's
    /// callback runs: the bubble closes at 3.1 s and cb runs at 3.6 s.
    /// </summary>
    public void CoatchD1(System.Action cb = null)
    {
        if (null == m_coathTrans)
        {
            m_coathTrans = CloneShowDialog("Coach");
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950));
        }
        m_coathTrans.gameObject.SetActive(true);
        SetTxtInfo(m_coathTrans, "Make sure your\njumps are perfect!", new Vector2(-62 - 16, 80));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82, 107), new Vector2(-82, 49), new Vector2(-204, 49));

        ShowCaracter(m_coathTrans, () =>
        {
            m_coathTrans.Find("Caracter/cObj").GetComponent<Bones2D.Armature>().sortingOrder = 2;
            m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_contest_2");
            AudioManager.Instance.PlaySoundEffect("VO/guide-coach/contest 2");
            ScaleDialogOnly(m_coathTrans, true);
        });
        AfterTime(3.1f, () =>
        {
            ScaleDialogOnly(m_coathTrans, false);
        });
        AfterTime(3.6f, () =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Same sequence as CoatchD1 with different text, clip and voice, and a longer timeline: the
    /// bubble closes at 3.8 s and cb runs at 4.3 s.
    /// </summary>
    public void CoatchD2(System.Action cb = null)
    {
        if (null == m_coathTrans)
        {
            m_coathTrans = CloneShowDialog("Coach");
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950));
        }
        m_coathTrans.gameObject.SetActive(true);
        SetTxtInfo(m_coathTrans, "Gain more experience \nafter each contest.", new Vector2(-62 - 16, 80));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82, 107), new Vector2(-82, 49), new Vector2(-204, 49));

        ShowCaracter(m_coathTrans, () =>
        {
            m_coathTrans.Find("Caracter/cObj").GetComponent<Bones2D.Armature>().sortingOrder = 2;
            m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_contest_3");
            AudioManager.Instance.PlaySoundEffect("VO/guide-coach/contest 1");
            ScaleDialogOnly(m_coathTrans, true);
        });
        AfterTime(3.8f, () =>
        {
            ScaleDialogOnly(m_coathTrans, false);
        });
        AfterTime(4.3f, () =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Shows hideObj1 and hideObj2 again and hides the coach; m_coathTrans must already exist from
    /// PreLoad or a Coatch call.
    /// </summary>
    public void OverPlayCoatch()
    {
        hideObj1.SetActive(true);
        hideObj2.SetActive(true);
        m_coathTrans.gameObject.SetActive(false);
    }
    #endregion

    #region FloorBtn换图片
    /// <summary>
    /// ob is passed by ref but never reassigned; only the sprite on its Image changes.
    /// </summary>
    public void BeChange(ref GameObject ob, Sprite sr)
    {
        ob.GetComponent<Image>().sprite = sr;
    }
    #endregion

    #region 所有Btn不可点击
    /// <summary>
    /// Disables every Button in editorBtnList; nothing in this class enables them again.
    /// </summary>
    public void SetBtnList()
    {
        foreach (var item in editorBtnList)
        {
            item.enabled = false;
        }
    }
    #endregion

    #region 3 2 1 Go
    /// <summary>
    /// Recursive countdown. Each call shows sr, plays its sound, scales timeTrans to 0.6 over 1 s,
    /// then resets it and calls itself with the next sprite. Starting from timeOut3Sr runs 3, 2, 1,
    /// Go, about 4 s in all. After Go it shows timeOutXXSr, fills the progress bar from the view's
    /// total time, starts the editor animation and opens the first selection. Any other sprite is
    /// shown and scaled once, with no sound.
    /// </summary>
    public void TimeAbout(Sprite sr)
    {
        timeTrans.Find("TimeSr").GetComponent<Image>().sprite = sr;
        if (sr == timeOut3Sr)
        {
            AudioManager.Instance.PlaySoundEffect("Time/3");
        }
        if (sr == timeOut2Sr)
        {
            AudioManager.Instance.PlaySoundEffect("Time/2");
        }
        if (sr == timeOut1Sr)
        {
            AudioManager.Instance.PlaySoundEffect("Time/1");
        }
        if (sr == timeOutGoSr)
        {
            AudioManager.Instance.PlaySoundEffect("Time/GO");
        }
        timeTrans.DOScale(Vector3.one * 0.6f, 1).OnComplete(() =>
        {
            // Reset to 0.5 so that every following step grows from 0.5 to 0.6.
            timeTrans.localScale = Vector3.one * 0.5f;
            if (sr == timeOut3Sr)
            {
                TimeAbout(timeOut2Sr);
            }
            if (sr == timeOut2Sr)
            {
                TimeAbout(timeOut1Sr);
            }
            if (sr == timeOut1Sr)
            {
                TimeAbout(timeOutGoSr);
            }
            if (sr == timeOutGoSr)
            {
                timeTrans.Find("TimeSr").GetComponent<Image>().sprite = timeOutXXSr;
                barRectTrans.GetComponent<ProgressBar>().SetProgressValue(MatchController.Instance.view.GetAllTime(), 1);
                MatchController.Instance.view.PlayEditorAnimator();
                ShowFirSelect();
            }
        });
    }
    #endregion

    public void OnTxClick(GameObject ob)
    {
        // Takes the text after the first underscore of the clicked object's name; for example, a
        // name ending in "_3" selects case 3. A name with no underscore gives IndexOf -1, so
        // Substring(0) returns the whole name, and a non-numeric tail makes int.Parse throw.
        string obName = ob.name;
        string endN = obName.Substring(obName.IndexOf("_") + 1);
        switch (int.Parse(endN))
        {
            case 1:
                // Each case gives both trails the same start tint and fades them to white.
                tr1.startColor = new Color(1, 0.5176471f, 0);
                tr1.endColor = new Color(1, 1, 1);
                tr2.startColor = new Color(1, 0.5176471f, 0);
                tr2.endColor = new Color(1, 1, 1);
                break;
            case 2:
                tr1.startColor = new Color(1, 0, 0.84705883f);
                tr1.endColor = new Color(1, 1, 1);
                tr2.startColor = new Color(1, 0, 0.84705883f);
                tr2.endColor = new Color(1, 1, 1);
                break;
            case 3:
                tr1.startColor = new Color(0, 1, 0.29803923f);
                tr1.endColor = new Color(1, 1, 1);
                tr2.startColor = new Color(0, 1, 0.29803923f);
                tr2.endColor = new Color(1, 1, 1);
                break;
            case 4:
                tr1.startColor = new Color(0.07450981f, 0.6392157f, 1);
                tr1.endColor = new Color(1, 1, 1);
                tr2.startColor = new Color(0.07450981f, 0.6392157f, 1);
                tr2.endColor = new Color(1, 1, 1);
                break;
            default:
                break;
        }
        // Runs for any number, so values outside 1–4 show the trails with their previous colors.
        tr1.gameObject.SetActive(true);
        tr2.gameObject.SetActive(true);
    }

    public void SetTrActive()
    {
        // Hides both trails; OnTxClick shows them again.
        tr1.gameObject.SetActive(false);
        tr2.gameObject.SetActive(false);
    }
}

using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Make-up screen UI: coach, the seven cosmetic menus, the star bar and the finish button.
/// </summary>
public class MakeUpUi : CommonUIManager
{
    #region define
    /// <summary>
    /// Progress counts from 0 to 100 in steps of m_compeleteAdd (10), so ten stars fill the bar.
    /// </summary>
    private const float ALLCOMPELETE = 100f;

    public GameObject hideObj1;
    public GameObject hideObj2;
    public GameObject hideObj3;

    Transform m_coathTrans;

    public GameObject starCloneObj;
    public GameObject toObj;
    public ProgressBar bar;
    public GameObject fromObj;
    float m_compeleteCur;
    float m_compeleteAdd = 10f;
    /// <summary>
    /// m_star stays true after the first full bar, so one visit awards at most one level star.
    /// </summary>
    bool m_star;

    /// <summary>
    /// The painting tools (brushes, pencils) that the second menu's icons take out.
    /// </summary>
    public List<GameObject> tools;

    MakeUpType m_type = MakeUpType.None;
    public int m_curClickCount;
    #endregion

    #region Select Data
    public RectTransform browIcons;
    public RectTransform linerIcons;
    public RectTransform shadowIcons;
    public RectTransform lashIcons;
    public RectTransform blusherIcons;
    public RectTransform lipstickIcons;
    public RectTransform contactIcons;

    public GameObject browDoneObj;
    public GameObject linerDoneObj;
    public GameObject shadowDoneObj;
    public GameObject lashDoneObj;
    public GameObject blusherDoneObj;
    public GameObject lipstickDoneObj;
    public GameObject contactDoneObj;
    #endregion

    #region button events api
    public override void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // The button is disabled at once and the alert shows after the slide-out, so a double tap
        // cannot open two alerts.
        buttonFinish.transform.DOLocalMoveX(60f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            HideFirSelect();
            // Make-up is level 2, so finishing it opens level 3; a higher saved level is kept.
            if (PlayerPrefs.GetInt("OpenLv", 1) < 3)
            {
                PlayerPrefs.SetInt("OpenLv", 3);
            }
            RoleJfController.CreateAlert().Show();
            HideFinishBtn();
        });
        buttonFinish.enabled = false;
    }

    public void BackFirSelectByMakeUp()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        HideTool();
        secSelectTrans.DOKill();
        // The second menu slides away first, then the first menu slides back; JudgeFinish runs
        // once both are done.
        secSelectTrans.DOAnchorPosX(0f, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            firSelectTrans.DOKill();
            firSelectTrans.DOAnchorPosX(465f, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                JudgeFinish();
            });
        });
    }

    public void OnBrowSelect()
    {
        m_type = MakeUpType.Brow;
        ShowSecSelect(browIcons);
    }

    public void OnLinerSelect()
    {
        m_type = MakeUpType.Liner;
        ShowSecSelect(linerIcons);
    }

    public void OnShadowSelect()
    {
        m_type = MakeUpType.Shadow;
        ShowSecSelect(shadowIcons);
    }

    public void OnLashSelect()
    {
        m_type = MakeUpType.Lash;
        ShowSecSelect(lashIcons);
    }

    public void OnBlusherSelect()
    {
        m_type = MakeUpType.Blusher;
        ShowSecSelect(blusherIcons);
    }

    public void OnLipstickSelect()
    {
        m_type = MakeUpType.Lipstick;
        ShowSecSelect(lipstickIcons);
    }

    public void OnContactSelect()
    {
        m_type = MakeUpType.Contact;
        ShowSecSelect(contactIcons);
    }
    #endregion

    #region func api
    public void PreLoad()
    {
        m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
        SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950), null);
        m_coathTrans.gameObject.SetActive(false);
    }

    public void CoatchD1(Action cb = null)
    {
        // Rebuilds the coach if PreLoad has not run or the clone is gone.
        if (m_coathTrans == null)
        {
            m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950), null);
        }

        m_coathTrans.gameObject.SetActive(true);
        SetTxtInfo(m_coathTrans, "The judges see your \nface first - a fresh \nlook makes a great \nfirst impression!", new Vector2(-78, 80));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82, 107), new Vector2(-82, 49), new Vector2(-204, 49), true);
        ShowCaracter(m_coathTrans, () =>
        {
            // Raised once shown, so the coach draws above the other layers.
            m_coathTrans.Find("Caracter/cObj").GetComponent<Bones2D.Armature>().sortingOrder = 2;
            m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_makeup_2");
            AudioManager.Instance.PlaySoundEffect("VO/guide-coach/makeup 2");
            ScaleDialogOnly(m_coathTrans, true);
        });

        // The bubble closes at 5 s and the callback runs 0.5 s later, after the shrink.
        AfterTime(5f, () =>
        {
            ScaleDialogOnly(m_coathTrans, false);
        });

        AfterTime(5.5f, () =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    public void OverPlayCoatch()
    {
        hideObj1.SetActive(true);
        hideObj2.SetActive(true);
        hideObj3.SetActive(true);
        m_coathTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts every painting tool away, so no stroke can go on while a layer is reset or a menu
    /// closes. A tool still sliding back from a drag finishes its slide while hidden.
    /// </summary>
    public void HideTool()
    {
        foreach (var tool in tools)
        {
            tool.SetActive(false);
        }
    }

    private void FlyStar(GameObject fromObj)
    {
        GameObject starObj = Instantiate(starCloneObj);
        // The star pops up on the source, then is moved under toObj and flies to its origin.
        starObj.transform.parent = fromObj.transform;
        starObj.transform.localScale = Vector3.zero;
        starObj.transform.localEulerAngles = Vector3.zero;
        starObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        starObj.transform.DOKill();
        fromObj.GetComponent<ParticleSystem>().Play();
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        starObj.transform.DOScale(Vector3.one * 2, 0.2f).OnComplete(() =>
        {
            starObj.transform.parent = toObj.transform;
            starObj.transform.DOScale(Vector3.one, 0.7f);
            starObj.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() =>
            {
                Destroy(starObj);
                starObj = null;
                // Progress rises when a star lands, 10 a star, held at 100.
                m_compeleteCur = m_compeleteCur + m_compeleteAdd;
                if (m_compeleteCur >= ALLCOMPELETE)
                {
                    m_compeleteCur = ALLCOMPELETE;
                    if (!m_star)
                    {
                        m_star = true;
                        // The GYMStar total is capped at 3.
                        int totalStar = PlayerPrefs.GetInt("GYMStar", 0);
                        totalStar++;
                        if (totalStar >= 3)
                        {
                            totalStar = 3;
                        }
                        PlayerPrefs.SetInt("GYMStar", totalStar);
                    }
                }
                bar.SetProgressValue(0.1f, m_compeleteCur / ALLCOMPELETE);
                bar.transform.Find("txt/cur").GetComponent<Text>().text = m_compeleteCur.ToString();
            });
        });
    }

    public void StarJudge()
    {
        m_curClickCount++;
        // A star flies on every second choice: clicks 2, 4, 6 do, 1, 3, 5 do not.
        if (m_curClickCount % 2 == 0)
        {
            FlyStar(fromObj);
        }
    }

    private void JudgeFinish()
    {
        // Only the menu last opened gets its tick, with the sound the first time; the finish
        // button appears once all seven ticks show.
        GameObject doneObj = null;
        switch (m_type)
        {
            case MakeUpType.Brow:
                doneObj = browDoneObj;
                break;
            case MakeUpType.Liner:
                doneObj = linerDoneObj;
                break;
            case MakeUpType.Shadow:
                doneObj = shadowDoneObj;
                break;
            case MakeUpType.Lash:
                doneObj = lashDoneObj;
                break;
            case MakeUpType.Blusher:
                doneObj = blusherDoneObj;
                break;
            case MakeUpType.Lipstick:
                doneObj = lipstickDoneObj;
                break;
            case MakeUpType.Contact:
                doneObj = contactDoneObj;
                break;
        }
        if (doneObj != null && !doneObj.activeSelf)
        {
            doneObj.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/gou");
        }

        if (browDoneObj.activeSelf && linerDoneObj.activeSelf && shadowDoneObj.activeSelf
            && lashDoneObj.activeSelf && blusherDoneObj.activeSelf && lipstickDoneObj.activeSelf
            && contactDoneObj.activeSelf)
        {
            ShowFinishBtn();
        }
    }
    #endregion
}

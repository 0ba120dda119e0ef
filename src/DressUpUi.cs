/*
 * Drives the dress-up menu: each of five category handlers records a DressUpType and opens that
 * category's icon panel, and backing out of the panel marks the recorded category done. Once all
 * five done markers are active the finish button appears, and finishing raises the saved OpenLv to
 * at least 2 and shows an alert. Every second StarJudge call flies a star to the progress bar,
 * adding 10 toward 100, and reaching 100 awards one GYMStar, capped at 3. A coach dialog clone is
 * built in PreLoad, played by CoatchD1 and hidden by OverPlayCoatch.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DressUpUi : CommonUIManager
{
    #region define
    /// <summary>
    /// Full progress score: m_compeleteCur is clamped to this value and divided by it to get the
    /// bar fraction.
    /// </summary>
    private const float ALLCOMPELETE = 100;

    public GameObject hideObj1;
    public GameObject hideObj2;
    public GameObject hideObj3;

    Transform m_coathTrans;

    public GameObject starCloneObj;
    public GameObject toObj;
    public RectTransform toStarRTrans;
    Vector2 m_toStarPos;
    public ProgressBar bar;
    public GameObject fromObj;
    float m_compeleteCur;
    /// <summary>
    /// Each landed star adds this step, so ten landed stars reach ALLCOMPELETE.
    /// </summary>
    float m_compeleteAdd = 10f;

    /// <summary>
    /// The category opened most recently; JudgeFinish reads it to decide which done marker to show.
    /// </summary>
    DressUpType m_type = DressUpType.None;
    /// <summary>
    /// Counts StarJudge calls; only even counts launch a star.
    /// </summary>
    public int m_curClickCount;
    #endregion

    #region Jugde Complete Data
    public GameObject clothDoneObj;
    public GameObject dressDoneObj;
    public GameObject shoesDoneObj;
    public GameObject sportCoatDoneObj;
    public GameObject headDoneObj;
    #endregion

    #region Select Cloth Data
    /// <summary>
    /// Guards the GYMStar award so it happens at most once for this UI instance, even though more
    /// stars keep landing after progress is clamped at 100.
    /// </summary>
    bool m_star;
    public RectTransform clothIcons;
    public RectTransform dressIcons;
    public RectTransform shoesIcons;
    public RectTransform sportCoatIcons;
    public RectTransform headIcons;
    #endregion

    #region button events api

    public override void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // The button slides out first, and the rest of the finish work runs in the tween callback
        // after 0.5 s.
        buttonFinish.transform.DOLocalMoveX(60f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {        
            HideFirSelect();
            // Only raises the stored OpenLv to 2 and never lowers a higher saved value.
            if (PlayerPrefs.GetInt("OpenLv", 1) < 2)
            {
                PlayerPrefs.SetInt("OpenLv", 2);
            }
            RoleJfController.CreateAlert().Show();
            HideFinishBtn();
        });
        // The callback runs 0.5 s later, so the button is disabled here at once rather than when
        // it is hidden.
        buttonFinish.enabled = false;
    }

    /// <summary>
    /// Slides the second panel back to x 0, then the first panel to x 465, and only after both 0.75
    /// s tweens does JudgeFinish credit the current category.
    /// </summary>
    public void BackFirSelectByDressUp()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // DOKill stops any tween still running on the panel so a half-finished slide does not
        // fight this one.
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0f, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            firSelectTrans.DOKill();
            firSelectTrans.DOAnchorPosX(465f, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
            {           
                JudgeFinish();
            });
        });
    }

    public void UnlockContents()
    {
        // Passing true includes inactive children, so icons in hidden panels are unlocked as well.
        ToolIconButton[] m_clothBtns = clothIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var item in m_clothBtns)
        {
            item.Unlock();
        }

        ToolIconButton[] m_dressBtns = dressIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var item in m_dressBtns)
        {
            item.Unlock();
        }

        ToolIconButton[] m_headBtns = headIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var item in m_headBtns)
        {
            item.Unlock();
        }

        ToolIconButton[] m_shoesBtns = shoesIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var item in m_shoesBtns)
        {
            item.Unlock();
        }

        ToolIconButton[] m_sportCoatBtns = sportCoatIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var item in m_sportCoatBtns)
        {
            item.Unlock();
        }
    }

    public void UnlockLevels()
    {

    }

    public void OnClothSelect()
    {
        // Each category handler sets m_type before opening its panel, so the later back action
        // credits the right category.
        m_type = DressUpType.Cloth;
        ShowSecSelect(clothIcons);
    }

    public void OnDressSelect()
    {
        m_type = DressUpType.Dress;
        ShowSecSelect(dressIcons);
    }

    public void OnShoesSelect()
    {
        m_type = DressUpType.Shoes;
        ShowSecSelect(shoesIcons);
    }

    public void OnSportCoatSelect()
    {
        m_type = DressUpType.SportCoat;
        ShowSecSelect(sportCoatIcons);
    }

    public void OnHeadSelect()
    {
        m_type = DressUpType.Head;
        ShowSecSelect(headIcons);
    }
    #endregion

    #region func api
    /// <summary>
    /// Builds the coach dialog in advance and hides it; CoatchD1 builds it again only if this has
    /// not run.
    /// </summary>
    public void PreLoad()
    {
        m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
        SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950),null);
        m_coathTrans.gameObject.SetActive(false);
    }

    public void CoatchD1(System.Action cb = null)
    {
        if (m_coathTrans == null)
        {
            m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950), null);
        }

        m_coathTrans.gameObject.SetActive(true); 
        SetTxtInfo(m_coathTrans, "A perfect 10 is not \nbased entirely on \nyour moves - your \noutfit must also \nsuit your routine!", new Vector2(-78, 80));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82, 107), new Vector2(-82, 49), new Vector2(-204, 49),true);
        ShowCaracter(m_coathTrans, () => {
            m_coathTrans.Find("Caracter/cObj").GetComponent<Bones2D.Armature>().sortingOrder = 2;
            m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_dress_2");
            AudioManager.Instance.PlaySoundEffect("VO/guide-coach/dress 2");
            ScaleDialogOnly(m_coathTrans, true);
        });

        // Both timers count from the call itself, so the bubble shrinks at 7.7 s and cb runs at
        // 8.2 s regardless of when ShowCaracter's callback fires.
        AfterTime(7.7f, () => {
            ScaleDialogOnly(m_coathTrans, false);
        });

        AfterTime(8.2f, () => {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Needs m_coathTrans to exist, which PreLoad or CoatchD1 provide.
    /// </summary>
    public void OverPlayCoatch()
    {
        hideObj1.SetActive(true);
        hideObj2.SetActive(true);
        hideObj3.SetActive(true);
        m_coathTrans.gameObject.SetActive(false);
    }
    /// <summary>
    /// The parameter hides the field of the same name; StarJudge passes that field in.
    /// </summary>
    private void FlyStar(GameObject fromObj)
    {
        GameObject starObj = Instantiate(starCloneObj);
        starObj.transform.parent = fromObj.transform;
        starObj.transform.localScale = Vector3.zero;
        starObj.transform.localEulerAngles = Vector3.zero;
        starObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        starObj.transform.DOKill();
        fromObj.GetComponent<ParticleSystem>().Play();
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        // The star pops to scale 2 in 0.2 s, then moves under toObj to m_toStarPos in 0.5 s, and
        // progress is counted only when it lands.
        starObj.transform.DOScale(Vector3.one * 2, 0.2f).OnComplete(() =>
        {
            // Setting transform.parent keeps the world position, so the anchored-position tween
            // starts from where the star already is.
            starObj.transform.parent = toObj.transform;
            starObj.transform.DOScale(Vector3.one, 0.7f);
            starObj.GetComponent<RectTransform>().DOAnchorPos(m_toStarPos, 0.5f).OnComplete(() =>
            {
                Destroy(starObj);
                starObj = null;
                // For example, from 90 a landing star gives 100 and triggers the award, while from
                // 100 it gives 110 and is clamped back to 100.
                m_compeleteCur = m_compeleteCur + m_compeleteAdd;
                if (m_compeleteCur >= ALLCOMPELETE)
                {
                    m_compeleteCur = ALLCOMPELETE;
                    if (!m_star)
                    {
                        m_star = true;
                        int totalStar = PlayerPrefs.GetInt("GYMStar", 0);
                        totalStar++;
                        // The saved GYMStar total goes up by one but never past 3.
                        if (totalStar >= 3)
                        {
                            totalStar = 3;
                        }
                        PlayerPrefs.SetInt("GYMStar", totalStar);
                    }                
                }
                // The bar receives the fraction, for example 40 / 100 = 0.4, while the label shows
                // the raw score.
                bar.SetProgressValue(0.1f, m_compeleteCur / ALLCOMPELETE);
                bar.transform.Find("txt/cur").GetComponent<Text>().text = m_compeleteCur.ToString();
            });
        });
    }

    public void StarJudge()
    {
        m_curClickCount++;
        // For example, calls 1, 2, 3 and 4 launch stars only on the 2nd and 4th.
        if (m_curClickCount % 2 == 0)
        {
            FlyStar(fromObj);
        }
    }

    /// <summary>
    /// Shows the done marker for m_type and plays the sound only the first time that category is
    /// completed.
    /// </summary>
    private void JudgeFinish()
    {
        // None matches no case, so backing out without a category only re-checks the finish
        // condition.
        switch (m_type)
        {
            case DressUpType.Cloth:
                if (!clothDoneObj.activeSelf)
                {
                    clothDoneObj.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Tools/gou");
                }           
                break;
            case DressUpType.Dress:
                if (!dressDoneObj.activeSelf)
                {
                    dressDoneObj.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Tools/gou");
                }
                break;
            case DressUpType.Head:
                if (!headDoneObj.activeSelf)
                {
                    headDoneObj.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Tools/gou");
                }
                break;
            case DressUpType.Shoes:
                if (!shoesDoneObj.activeSelf)
                {
                    shoesDoneObj.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Tools/gou");
                }
                break;
            case DressUpType.SportCoat:
                if (!sportCoatDoneObj.activeSelf)
                {
                    sportCoatDoneObj.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Tools/gou");
                }
                break;
        }

        // Checked after every back action, so ShowFinishBtn is called again each time all five
        // markers are active.
        if ((sportCoatDoneObj.activeSelf)
            && (shoesDoneObj.activeSelf)
            && (headDoneObj.activeSelf)
            && (dressDoneObj.activeSelf)
            && (clothDoneObj.activeSelf)
            )
        {
            ShowFinishBtn();
        }
    }
    #endregion
}

/*
 * Drives the hair salon UI. A coach dialog opens the scene, three category buttons open a second
 * selection panel and remember which category is open, and closing that panel reports the category
 * as done to HairUpController's view. A flying star fills a progress bar in steps of 10 up to 100,
 * and reaching 100 raises a saved star count once. The finish button appears only when all three
 * done markers are active.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class HairUpUi : CommonUIManager
{
    /// <summary>
    /// Progress cap; with m_compeleteAdd at 10 it takes ten stars to reach it.
    /// </summary>
    private const float ALLCOMPELETE = 100f;

    public GameObject hideObj1;
    public GameObject hideObj2;
    public GameObject hideObj3;

    /// <summary>
    /// Created on the first CoatchD1 call and reused on later calls.
    /// </summary>
    private Transform m_coathTrans = null;

    public GameObject starCloneObj;
    public GameObject toObj;
    /// <summary>
    /// Anchored position the star travels to after it is moved under toObj.
    /// </summary>
    private Vector2 m_toStarPos;
    private float m_compeleteCur = 0;
    private float m_compeleteAdd = 10;
    /// <summary>
    /// Set the first time the bar reaches 100, so GYMStar is raised at most once per instance.
    /// </summary>
    private bool m_star = false;
    public ProgressBar bar;
    public GameObject fromObj;
    public RectTransform hicons;
    public RectTransform hcicons;
    public RectTransform ticons;

    /// <summary>
    /// Counts StarJudge calls; a star flies on every second call.
    /// </summary>
    public int m_curClickCount = 0;
    /// <summary>
    /// Category last opened by the select methods; BackFirSelectByHairUp reads it to choose which
    /// completion method to call.
    /// </summary>
    public HairUpType m_huType;

    public List<Image> hairColorImgList;
    public List<Image> hairSmallColorImgList;
    public GameObject HairDyeDoneObj;
    public GameObject HighLightsDoneObj;
    public GameObject HeadStyleDoneObj;

    /// <summary>
    /// buttonFinish.enabled is cleared right after the slide starts, so the button stays off while
    /// it moves away. OpenLv is raised to 4 when it is lower and never lowered.
    /// </summary>
    public override void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        buttonFinish.transform.DOLocalMoveX(60f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                HideFirSelect();
                if (PlayerPrefs.GetInt("OpenLv", 1) < 4)
                    PlayerPrefs.SetInt("OpenLv", 4);
                RoleJfController.CreateAlert().Show();
                HideFinishBtn();
            });
        buttonFinish.enabled = false;
    }

    public void PreLoad()
    {
    }

    /// <summary>
    /// Both timers start when CoatchD1 is called, not when ShowCaracter finishes: the dialog
    /// shrinks at 4.63 s and cb runs 0.5 s later, at 5.13 s.
    /// </summary>
    public void CoatchD1(Action cb = null)
    {
        if (null == m_coathTrans)
        {
            m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150f, -950f));
        }
        m_coathTrans.gameObject.SetActive(true);
        SetTxtInfo(m_coathTrans, "You can have a great \nhair treatment here \nat our hair salon.", new Vector2(-78f, 80f));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82f, 107f), new Vector2(-82f, 49f), new Vector2(-204f, 49f));
        ShowCaracter(m_coathTrans, () =>
            {
                m_coathTrans.Find("Caracter/cObj").GetComponent<Bones2D.Armature>().sortingOrder = 2;
                m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_hair_2");
                AudioManager.Instance.PlaySoundEffect("VO/guide-coach/hair 2");
                ScaleDialogOnly(m_coathTrans, true);
            });

        AfterTime(4.63f, () =>
            {
                ScaleDialogOnly(m_coathTrans, false);
            });
        AfterTime(5.13f, () =>
            {
                if (null != cb)
                {
                    cb();
                }
            });
    }

    /// <summary>
    /// Must follow CoatchD1, since m_coathTrans is only created there; it shows the three hidden
    /// objects and hides the coach.
    /// </summary>
    public void OverPlayCoatch()
    {
        hideObj1.SetActive(true);
        hideObj2.SetActive(true);
        hideObj3.SetActive(true);
        m_coathTrans.gameObject.SetActive(false);
    }

    public void UnlockContents()
    {
        // Passing true to GetComponentsInChildren also finds inactive icons, so hidden icons get
        // unlocked too.
        foreach (var icon in hicons.GetComponentsInChildren<ToolIconButton>(true))
        {
            icon.Unlock();
        }
        foreach (var icon in hcicons.GetComponentsInChildren<ToolIconButton>(true))
        {
            icon.Unlock();
        }
        foreach (var icon in ticons.GetComponentsInChildren<ToolIconButton>(true))
        {
            icon.Unlock();
        }
    }

    public void UnlockLevels()
    {

    }

    /// <summary>
    /// hicons goes with HeadStyle, hcicons with HighLights and ticons with HairDye.
    /// </summary>
    public void OnHairStyleSelect()
    {
        m_huType = HairUpType.HeadStyle;

        ShowSecSelect(hicons);
    }

    public void OnHighLightsSelect()
    {
        m_huType = HairUpType.HighLights;

        ShowSecSelect(hcicons);
    }

    public void OnHairDyeSelect()
    {
        m_huType = HairUpType.HairDye;

        ShowSecSelect(ticons);
    }

    /// <summary>
    /// The star starts under fromObj at scale zero and grows to twice its size in 0.2 s. It then
    /// moves under toObj and shrinks back to normal over 0.7 s while travelling to m_toStarPos in
    /// 0.5 s. Progress is added only when it arrives, and cb runs after the bar update.
    /// </summary>
    void FlyStar(GameObject fromObj, Action cb = null)
    {
        GameObject starObj = Instantiate(starCloneObj);
        starObj.transform.parent = fromObj.transform;
        starObj.transform.localScale = Vector3.zero;
        starObj.transform.localEulerAngles = Vector3.zero;
        starObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        starObj.transform.DOKill();

        fromObj.GetComponent<ParticleSystem>().Play();
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        starObj.transform.DOScale(Vector3.one * 2f, 0.2f).OnComplete(() =>
            {
                starObj.transform.parent = toObj.transform;
                starObj.transform.DOScale(Vector3.one, 0.7f);
                starObj.GetComponent<RectTransform>().DOAnchorPos(m_toStarPos, 0.5f).OnComplete(() =>
                    {
                        Destroy(starObj);
                        starObj = null;
                        // For example, the tenth star takes m_compeleteCur from 90 to 100. Later
                        // stars stay clamped at 100, and GYMStar goes up by one, capped at 3.
                        m_compeleteCur += m_compeleteAdd;
                        if (m_compeleteCur >= ALLCOMPELETE)
                        {
                            m_compeleteCur = ALLCOMPELETE;
                            if (!m_star)
                            {
                                m_star = true;
                                int star = PlayerPrefs.GetInt("GYMStar", 0);
                                star++;
                                if (star >= 3)
                                    star = 3;
                                PlayerPrefs.SetInt("GYMStar", star);
                            }
                        }
                        // The bar gets the fraction, for example 30 / 100 = 0.3, while the label
                        // shows the raw value, 30.
                        bar.SetProgressValue(0.1f, m_compeleteCur / ALLCOMPELETE);
                        bar.transform.Find("txt/cur").GetComponent<Text>().text = m_compeleteCur.ToString();
                        if (null != cb)
                            cb();
                    });
            });
    }

    /// <summary>
    /// Call 1 does nothing, call 2 flies a star, call 3 does nothing and so on, so reaching 100
    /// through this method takes twenty calls.
    /// </summary>
    public void StarJudge()
    {
        m_curClickCount++;
        if (m_curClickCount % 2 == 0)
        {
            FlyStar(fromObj);
        }
    }

    public Sprite GetHairImage(Transform ob)
    {
        return ob.GetComponent<Image>().sprite;
    }

    public Material GetHairMaterail(Transform ob)
    {
        return ob.GetComponent<Image>().material;
    }

    /// <summary>
    /// Moves the bar's parent to y -300 to show it and back to y -150 to hide it, each over 0.5 s,
    /// then runs cb when the move ends.
    /// </summary>
    public void ShowStarProgress(bool isShow, Action cb = null)
    {
        Transform starTrans = bar.transform.parent;
        if (isShow)
        {
            starTrans.GetComponent<RectTransform>().DOAnchorPosY(-300f, 0.5f).OnComplete(() =>
                {
                    if (null != cb)
                    {
                        cb();
                    }
                });
        }
        else
        {
            starTrans.GetComponent<RectTransform>().DOAnchorPosY(-150f, 0.5f).OnComplete(() =>
                {
                    if (null != cb)
                    {
                        cb();
                    }
                });
        }
    }

    /// <summary>
    /// Chains showing the bar, one star, a 0.5 s wait and hiding the bar, and calls cb only after
    /// the bar is hidden again.
    /// </summary>
    public void GOStar(Action cb = null)
    {
        ShowStarProgress(true, () =>
            {
                FlyStar(fromObj, () =>
                    {
                        AfterTime(0.5f, () =>
                            {
                                ShowStarProgress(false, () =>
                                    {
                                        if (null != cb)
                                            cb();
                                    });
                            });
                    });
            });
    }

    /// <summary>
    /// DOKill stops any earlier slide before the panel slides back to x 0 over 0.75 s. Only when
    /// that slide ends is the view told that the current category is done.
    /// </summary>
    public void BackFirSelectByHairUp()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0f, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                if (m_huType == HairUpType.HeadStyle)
                {
                    HairUpController.Instance.view.OnHairUpCompelete();
                }
                if (m_huType == HairUpType.HighLights)
                {
                    HairUpController.Instance.view.OnHighLightsCompelete();
                }
                if (m_huType == HairUpType.HairDye)
                {
                    HairUpController.Instance.view.OnHairDyeCompelete();
                }
            });
    }

    /// <summary>
    /// Shows the finish button only when all three done markers are active; otherwise it does
    /// nothing.
    /// </summary>
    public void AllCopmelete()
    {
        if (HairDyeDoneObj.activeSelf && HighLightsDoneObj.activeSelf && HeadStyleDoneObj.activeSelf)
        {
            ShowFinishBtn();
        }
    }

    /// <summary>
    /// Large images are resized to the sprite's native size, while SetSmallHICSprite forces each
    /// small image to 72 by 80.
    /// </summary>
    public void SetHICSprite(Sprite spr)
    {
        foreach (var img in hairColorImgList)
        {
            img.sprite = spr;
            img.SetNativeSize();
        }
    }

    public void SetSmallHICSprite(Sprite spr)
    {
        foreach (var img in hairSmallColorImgList)
        {
            img.sprite = spr;
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(72, 80);
        }
    }
}

/*
 * Drives the map screen: it shows the stored role name and two role images, opens the shop popup,
 * plays short coach guide dialogs and switches four panels and their buttons on or off. The coach
 * is one cloned dialog transform held in m_coathTrans. PreLoad or the first coach method creates
 * it, and every coach method after that reuses it. Each coach method sets text and dialog layout,
 * plays an animator state and a voice clip, and calls ScaleDialogOnly. It then uses two AfterTime
 * calls half a second apart: the first calls ScaleDialogOnly with false, the second invokes the
 * optional callback. OnEnable and OnDisable tie the name refresh to the "UPDATE_NAME" message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapUi : CommonUIManager
{
    public Text roleName;
    public Image roleImg;
    public Image tempImg;

    /// <summary>
    /// Shared coach dialog transform. It stays null until PreLoad or a coach method clones it, and
    /// it is never cleared here.
    /// </summary>
    Transform m_coathTrans;

    public GameObject hideObj1;
    public GameObject hideObj2;
    public GameObject hideObj3;
    public GameObject hideObj4;
    /// <summary>
    /// ShowClickBc2d walks this list, so it must be assigned before ShowObj or ShowClickBc2d runs.
    /// </summary>
    public List<BoxCollider2D> clickBc2dList;

    /// <summary>
    /// Re-entry guard for OnShopClick. The flag is set back to true in the same call, so if any
    /// step in between throws, it stays false and every later shop click returns early.
    /// </summary>
    bool m_canClick = true;
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means SetRoleInfo only runs from messages
    /// while this component is enabled.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener("UPDATE_NAME", SetRoleInfo);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("UPDATE_NAME", SetRoleInfo);
    }

    public void PreLoad()
    {
        // Builds the coach with the same prefab name, animation and offset that the coach methods
        // use, then deactivates it, so those methods find it non-null and only need to reactivate
        // it.
        m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
        SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950), null);
        m_coathTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// 商城.
    /// </summary>
    public void OnShopClick()
    {
        if (!m_canClick)
        {
            return;
        }
        m_canClick = false;
        // The message goes out before the popup is created, so listeners react even if loading the
        // prefab fails afterwards.
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Transform shopPanel = Instantiate(Resources.Load<Transform>("IapPopUp"));
        // SetParent keeps world position by default, which is why scale and local position are
        // reset on the next two lines. A scene with no object tagged "Canvas" makes this line
        // throw.
        shopPanel.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        shopPanel.localScale = Vector3.one;
        shopPanel.localPosition = Vector3.zero;
        m_canClick = true;
    }

    public void SetRoleInfo()
    {
        // If no "RoleName" has been saved, the default "Shelly" is shown.
        roleName.text = PlayerPrefs.GetString("RoleName", "Shelly");
    }
    public void SetRoleImg(Sprite sr, Sprite tsr)
    {
        roleImg.sprite = sr;
        tempImg.sprite = tsr;
    }


    /// <summary>
    /// Unlike the other coach methods, this one starts the animation, voice and dialog scaling only
    /// inside the ShowCaracter callback. Its 4.87 s and 5.37 s delays are counted from this call,
    /// not from that callback.
    /// </summary>
    public void CoatchD1(Action cb = null)
    {
        if (m_coathTrans == null)
        {
            m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950), null);
        }
        m_coathTrans.gameObject.SetActive(true);
        SetTxtInfo(m_coathTrans, "A good performance will\nincrease your fan base\nand lots more.", new Vector2(-78, 80));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82, 107), new Vector2(-82, 49), new Vector2(-204, 49), true);
        ShowCaracter(m_coathTrans, () => {
            m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_top_chart_show_2");
            AudioManager.Instance.PlaySoundEffect("VO/guide-coach/top chart show 2");
            ScaleDialogOnly(m_coathTrans);
        });
        AfterTime(4.87f, () =>
        {
            ScaleDialogOnly(m_coathTrans,false);
        });
        AfterTime(5.37f, () =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }
    /// <summary>
    /// Indexes count down: 5→CoatchD2, 4→D3, 3→D4, 2→D5, 1→D6. Any other index, including 0 or 6,
    /// does nothing and never calls cb. Each target creates the coach if it is missing, so the null
    /// check here only guards the early activation.
    /// </summary>
    public void PlayByCoatch(int index, Action cb)
    {
        if (m_coathTrans != null) {
            m_coathTrans.gameObject.SetActive(true);
        }
        switch (index)
        {
            case 5:
                {
                    CoatchD2(cb);
                }
                break;
            case 4:
                {
                    CoatchD3(cb);
                }
                break;
            case 3:
                {
                    CoatchD4(cb);
                }
                break;
            case 2:
                {
                    CoatchD5(cb);
                }
                break;
            case 1:
                {
                    CoatchD6(cb);
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Example timing: the dialog is scaled back at 3.6 s and cb runs at 4.1 s, the same 0.5 s gap
    /// that every coach method keeps.
    /// </summary>
    void CoatchD2(Action cb = null)
    {
        if (m_coathTrans == null)
        {
            m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950), null);
        }
        m_coathTrans.gameObject.SetActive(true);
        SetTxtInfo(m_coathTrans, "Make sure the moves\nare combined perfectly.", new Vector2(-78, 80));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82, 107), new Vector2(-82, 49), new Vector2(-204, 49), true);
        m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_contest_1");
        AudioManager.Instance.PlaySoundEffect("VO/guide-coach/contest 3");
        ScaleDialogOnly(m_coathTrans);
        AfterTime(3.6f, () =>
        {
            ScaleDialogOnly(m_coathTrans, false);
        });
        AfterTime(4.1f, () =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }
    void CoatchD3(Action cb = null)
    {
        if (m_coathTrans == null)
        {
            m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950), null);
        }
        m_coathTrans.gameObject.SetActive(true);
        SetTxtInfo(m_coathTrans, "Hair & makeup!\nYou must have both on!", new Vector2(-78, 80));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82, 107), new Vector2(-82, 49), new Vector2(-204, 49), true);
        m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_hair_1");
        AudioManager.Instance.PlaySoundEffect("VO/guide-coach/hair 1");
        ScaleDialogOnly(m_coathTrans);
        AfterTime(4.63f, () =>
        {
            ScaleDialogOnly(m_coathTrans, false);
        });
        AfterTime(5.13f, () =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    void CoatchD4(Action cb = null)
    {
        if (m_coathTrans == null)
        {
            m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950), null);
        }
        m_coathTrans.gameObject.SetActive(true);
        // This four-line text sits higher (y 216 instead of 80), and the dialog anchors on the
        // next line move up to match.
        SetTxtInfo(m_coathTrans, "No competition is won \neasily. Keep training \nyourself till you get \nbetter scores!", new Vector2(-78, 216));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82, 250), new Vector2(-82, 190), new Vector2(-172, 152), true);
        // Resets the rotation of the "Left" child, because this layout uses different anchor
        // positions from the others.
        m_coathTrans.Find("Dialog/Left").localEulerAngles = Vector3.zero;
        m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_training_1");
        AudioManager.Instance.PlaySoundEffect("VO/guide-coach/training 1");
        ScaleDialogOnly(m_coathTrans);
        AfterTime(6.27f, () =>
        {
            ScaleDialogOnly(m_coathTrans, false);
        });
        AfterTime(6.77f, () =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    void CoatchD5(Action cb = null)
    {
        if (m_coathTrans == null)
        {
            m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950), null);
        }
        m_coathTrans.gameObject.SetActive(true);
        SetTxtInfo(m_coathTrans, "A perfect look is very \nimportant for your ice \nskating performance.", new Vector2(-78, 80));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82, 107), new Vector2(-82, 49), new Vector2(-204, 49), true);
        m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_makeup_1");
        AudioManager.Instance.PlaySoundEffect("VO/guide-coach/makeup1");
        ScaleDialogOnly(m_coathTrans);
        AfterTime(5.27f, () =>
        {
            ScaleDialogOnly(m_coathTrans, false);
        });
        AfterTime(5.77f, () =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Timing here: the dialog scales back at 4.5 s and cb runs at 5 s.
    /// </summary>
    void CoatchD6(Action cb = null)
    {
        if (m_coathTrans == null)
        {
            m_coathTrans = CloneShowDialog("Coach", Vector2.zero);
            SetCaracterInfo(m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2(-150, -950), null);
        }
        m_coathTrans.gameObject.SetActive(true);
        SetTxtInfo(m_coathTrans, "Feel free to explore till you \nfind anything you like.", new Vector2(-78, 80));
        SetDialogInfo(m_coathTrans, new Vector2(100, 100), new Vector2(-82, 107), new Vector2(-82, 49), new Vector2(-204, 49), true);
        m_coathTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("0019_coach_dress_1");
        AudioManager.Instance.PlaySoundEffect("VO/guide-coach/dress 1");
        ScaleDialogOnly(m_coathTrans);
        AfterTime(4.5f, () =>
        {
            ScaleDialogOnly(m_coathTrans, false);
        });
        AfterTime(5f, () =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// This does not disable the colliders in clickBc2dList, while ShowObj does re-enable them.
    /// Calling HideObj then ShowObj can therefore turn on colliders that were off before.
    /// </summary>
    public void HideObj()
    {
        hideObj1.SetActive(false);
        hideObj2.SetActive(false);
        hideObj3.SetActive(false);
        hideObj4.SetActive(false);
    }

    public void ShowObj()
    {
        hideObj1.SetActive(true);
        hideObj2.SetActive(true);
        hideObj3.SetActive(true);
        hideObj4.SetActive(true);
        ShowClickBc2d(true);
    }

    /// <summary>
    /// Throws if called before the coach has been created by PreLoad or a coach method.
    /// ShowCoatchPlay behaves the same.
    /// </summary>
    public void OverCoatchPlay()
    {
        m_coathTrans.gameObject.SetActive(false);
    }

    public void ShowCoatchPlay()
    {
        m_coathTrans.gameObject.SetActive(true);
    }

    /// <summary>
    /// The same flag is applied to every collider. An empty list has no effect, while a null list
    /// or a destroyed entry throws.
    /// </summary>
    public void ShowClickBc2d(bool click)
    {
        foreach (BoxCollider2D obj in clickBc2dList)
        {
            obj.enabled = click;
        }
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive skips buttons under inactive objects. After
    /// HideObj has deactivated the panels, this call finds nothing to disable.
    /// </summary>
    public void HideBtnClick()
    {
        Button[] pbm = hideObj1.GetComponentsInChildren<Button>();
        for (int i = 0; i < pbm.Length; i++)
        {
            pbm[i].enabled = false;
        }

        Button[] pdb = hideObj2.GetComponentsInChildren<Button>();
        for (int i = 0; i < pdb.Length; i++)
        {
            pdb[i].enabled = false;
        }

        Button[] ptm = hideObj3.GetComponentsInChildren<Button>();
        for (int i = 0; i < ptm.Length; i++)
        {
            ptm[i].enabled = false;
        }

        Button[] qnz = hideObj4.GetComponentsInChildren<Button>();
        for (int i = 0; i < qnz.Length; i++)
        {
            qnz[i].enabled = false;
        }
    }

    /// <summary>
    /// Mirrors HideBtnClick with the same limit: buttons under inactive children are not found, so
    /// they are not re-enabled here even if HideBtnClick disabled them earlier.
    /// </summary>
    public void ShowBtnClick()
    {
        Button[] pbm = hideObj1.GetComponentsInChildren<Button>();
        for (int i = 0; i < pbm.Length; i++)
        {
            pbm[i].enabled = true;
        }

        Button[] pdb = hideObj2.GetComponentsInChildren<Button>();
        for (int i = 0; i < pdb.Length; i++)
        {
            pdb[i].enabled = true;
        }

        Button[] ptm = hideObj3.GetComponentsInChildren<Button>();
        for (int i = 0; i < ptm.Length; i++)
        {
            ptm[i].enabled = true;
        }

        Button[] qnz = hideObj4.GetComponentsInChildren<Button>();
        for (int i = 0; i < qnz.Length; i++)
        {
            qnz[i].enabled = true;
        }

    }
}

/*
 * Shows a modal panel with the player's name, fans, rank, country flag and three skill levels,
 * built from `MainRole` and `PlayerPrefs`. Callers get an instance from `CreateAlert` and then
 * call `Show`, which fills the fields and starts a coroutine that springs the panel open. The
 * panel then locks map dragging and accepts a close. Closing dispatches `MAP_WINDOW_CLOSE`,
 * restores dragging, destroys the panel and fires the subscribed callbacks once with true. While
 * enabled, the panel listens for `UPDATE_COUNTRY` and `UPDATE_NAME` so the country and name
 * pop-ups can refresh it in place.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RoleInfoController : MonoBehaviour
{
    public static RoleInfoController instance;

    public Image maskImg;
    public Transform container;
    
    public Text nameTxt;
    public Text rankTxt;
    public Text fansTxt;
    public Text styleTxt;
    public Text FitnessTxt;
    public Text FloorTxt;

    public ProgressBar styleBar;
    public ProgressBar fitnessBar;
    public ProgressBar floorBar;

    public Image countryImg;
    public Image roleImg;
    public Image tempImg;

    public List<Sprite> countrySprList;

    public Image bgImg;
    public string bgPath;
    public event System.Action<bool> OnCallBack;
    /// <summary>
    /// Starts true, so the wait in `ShowByWait` passes at once. Only setting it to false would hold
    /// the opening animation back.
    /// </summary>
    bool m_loadCompelete = true;

    void Awake()
    {
    }

    public void LoadOrReplaceTexByUi(string url, System.Action<Sprite> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplaceByUi(url, callBack));
    }

    /// <summary>
    /// Fetches `streamingAssetPath + url` through `WWW`. On success it hands the callback a sprite
    /// over the whole texture with a centred pivot; on any error it hands over null. The `WWW`
    /// object is disposed in both cases.
    /// </summary>
    IEnumerator LoadTextureAndReplaceByUi(string url, System.Action<Sprite> callBack)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;

                if (callBack != null) callBack(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f));

                // The texture is named after the callback has run, so the callback sees it
                // unnamed.
                tex.name = url;

            }
            else
            {
                if (callBack != null) callBack(null);
            }
        }
        www.Dispose();


    }

    void OnEnable()
    {
        // These subscriptions are paired with removals in `OnDisable`, so a disabled or destroyed
        // panel stops receiving the update events.
        Messenger.AddListener("UPDATE_COUNTRY", UpdateCountry);
        Messenger.AddListener("UPDATE_NAME", UpdateName);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("UPDATE_COUNTRY", UpdateCountry);
        Messenger.RemoveListener("UPDATE_NAME", UpdateName);
    }

    public void UpdateCountry()
    {
        // `RoleCountry` is stored 1-based. The default of 4 selects index 3, and a stored value of
        // 0 or beyond the list's length would throw.
        countryImg.sprite = countrySprList[PlayerPrefs.GetInt("RoleCountry", 4)-1];
    }

    public void UpdateName()
    {
        nameTxt.text = PlayerPrefs.GetString("RoleName", "Shelly");
    }

    public void Show(Sprite sr, Sprite tsr, System.Action<bool> callBack = null)
    {
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        // The container is hidden at zero scale before any content shows, and `ShowByWait` tweens
        // it to one.
        container.localScale = Vector3.zero;
        SetRoleInfo(sr,tsr);

        StartCoroutine(ShowByWait(sr,tsr,callBack));
    }

    IEnumerator ShowByWait(Sprite sr,Sprite tsr,System.Action<bool> callBack = null)
    {
        yield return new WaitUntil(() => m_loadCompelete == true);

        this.maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            // Enabling only after the open tween finishes means `OnClickClose` ignores taps made
            // during the entrance.
            this.enabled = true;

            // Map dragging stays off while the panel is up and is turned back on in the close
            // callback.
            GameManager.Instance.canDrag=false;
            
        });

        // Called with true once the panel has closed.
        this.OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button_shop_close");

            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            this.maskImg.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                
                Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
                
                Destroy(this.gameObject);
                GameManager.Instance.canDrag=true;
                // The callback list is cleared after firing, so each subscriber is told exactly
                // once.
                if (OnCallBack != null)
                    OnCallBack(true);
                OnCallBack = null;
            });
        }
    }

    /// <summary>
    /// Loads the `RoleInfo` prefab, parents it under the Canvas-tagged object and resets its scale
    /// and position. It returns null when the prefab is missing, and callers chaining `.Show()`
    /// would then throw.
    /// </summary>
    public static RoleInfoController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("RoleInfo");
        if (prefab)
        {
            RectTransform go = Instantiate(prefab);
            go.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            go.localScale = Vector3.one;
            go.localPosition = Vector3.zero;
            return go.GetComponent<RoleInfoController>();
        }
        
        return null;
    }


    public void SetRoleInfo(Sprite sr,Sprite tsr)
    {
        // With no main role the method leaves every field as authored, although `Show` still opens
        // the panel.
        if (MainRole.Instance == null || MainRole.Instance.role == null)
            return;
        Role role = MainRole.Instance.role;
        nameTxt.text = PlayerPrefs.GetString("RoleName", "Shelly");
        fansTxt.text = role.fans.ToString();
        roleImg.sprite = sr;
        tempImg.sprite = tsr;
        countryImg.sprite = countrySprList[PlayerPrefs.GetInt("RoleCountry", 4) - 1];
        rankTxt.text = MainRole.Instance.rank.ToString();
        SetSkillProgress("StyleLv","StyleExe",ref styleBar,ref styleTxt);
        SetSkillProgress("FitnessLv","FitnessExe",ref fitnessBar,ref FitnessTxt);
        SetSkillProgress("FloorLv","FloorExe",ref floorBar,ref FloorTxt);
    }

    /// <summary>
    /// Reads a level (default 1) and experience (default 0) and promotes the level when experience
    /// reaches 100. Overflow is dropped here: level 2 with 130 experience is saved as level 3 with
    /// 0. Both values are written back so the promotion persists.
    /// </summary>
    void SetSkillProgress(string lvPath,string exePath,ref ProgressBar bar,ref Text text)
    {
        int lv = PlayerPrefs.GetInt(lvPath, 1);
        int exe = PlayerPrefs.GetInt(exePath, 0);
        if (exe >= 100)
        {
            lv++;
            exe = 0;
            PlayerPrefs.SetInt(lvPath, lv);
            PlayerPrefs.SetInt(exePath, exe);
        }
        // Experience runs from 0 to 100 per level, so 45 gives a bar at 0.45.
        float value = (float)exe / 100;
        bar.progress = value;
        text.text = "Lv."+lv;
    }

    public void OnOpenCountry()
    {
        CountryController.CreateAlert().Show();
    }

    public void OnOpenName()
    {
        NameController.CreateAlert().Show();
    }
}

/*
 * Presents a country picker. CreateAlert puts the prefab under the Canvas-tagged object, and Show
 * waits until m_loadCompelete is true before fading and scaling the picker in. When the picker is
 * fully open, the component is enabled and map dragging is turned off. Choosing a country saves
 * its numeric code from the button's name to PlayerPrefs, sends UPDATE_COUNTRY and closes. Closing
 * animates out, destroys the object, turns dragging back on and passes whether a country was
 * chosen to the listeners. Separately, LoadOrReplaceTexByUi loads an image from streaming assets
 * as a Sprite for a caller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.IO;

public class CountryController : MonoBehaviour
{
    public static CountryController instance;
    public Image maskImg;
    public Transform container;

    public Image bgImg;
    public string bgPath;

    /// <summary>
    /// ShowByWait holds the opening animation for as long as this is false.
    /// </summary>
    bool m_loadCompelete = true;
    /// <summary>
    /// Becomes true only in OnCountrySelect and is what the close callback reports.
    /// </summary>
    bool m_selected = false;

    public event System.Action<bool> OnCallBack;

    void Awake()
    {
    }

    public void LoadOrReplaceTexByUi(string url, System.Action<Sprite> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplaceByUi(url, callBack));
    }

    IEnumerator LoadTextureAndReplaceByUi(string url, System.Action<Sprite> callBack)
    {
        // url is appended to ResManager.streamingAssetPath, so callers pass a path relative to it.
        var www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // A null or empty error string counts as success.
            if (www.error == null || www.error.Length == 0)
            {
                // The texture is loaded without keeping CPU-readable pixels, and clamping stops
                // edge pixels from wrapping onto the opposite side.
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                if (callBack != null)
                {
                    // The sprite covers the whole texture with a centred pivot at 100 pixels per
                    // unit, so a 256x128 image becomes 2.56 by 1.28 units.
                    callBack(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect));
                }
                tex.name = url;
            }
            else
            {
                if (callBack != null)
                {
                    // The caller gets null on a load error, so callers must handle a missing
                    // sprite.
                    callBack(null);
                }
            }
        }
        www.Dispose();
    }

    public void Show(System.Action<bool> callBack = null)
    {
        container.localScale = Vector3.zero;
        StartCoroutine(ShowByWait(callBack));
    }

    IEnumerator ShowByWait(System.Action<bool> callBack = null)
    {
        // Checked every frame, so the picker stays hidden at zero scale until the flag is true.
        yield return new WaitUntil(() => m_loadCompelete == true);
        maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() => {
            // The component is enabled only once fully open; OnClickClose returns early while
            // enabled is false.
            enabled = true;
            GameManager.Instance.canDrag = false;
        });
        // Called once the picker has closed, with true when a country was chosen; the choice is
        // also announced through the UPDATE_COUNTRY event.
        OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (!enabled)
            return;
        // Disabled first so a second close, or a selection during the closing animation, does not
        // start another close.
        enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button_shop_close", 1, 0);
        container.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        maskImg.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(() =>
        {
            // Destroy takes effect at the end of the frame, so the lines after it in this callback
            // still run.
            Destroy(gameObject);
            GameManager.Instance.canDrag = true;
            if (OnCallBack != null)
                OnCallBack(m_selected);
            OnCallBack = null;
        });
    }

    public static CountryController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("Country");
        if (prefab)
        {
            RectTransform rect = Instantiate(prefab);
            rect.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            return rect.GetComponent<CountryController>();
        }
        return null;
    }

    public void OnCountrySelect(GameObject obj)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_shop_close", 1, 0);
        // The code is the text after the first underscore: a button named "Country_86" gives "86",
        // stored as 86. int.Parse throws if that text is not an integer.
        string code = obj.name.Substring(obj.name.IndexOf("_") + 1);
        PlayerPrefs.SetInt("RoleCountry", int.Parse(code));
        // Set before OnClickClose so the close callback reports true. The save and event still
        // happen even if the close itself returns early.
        m_selected = true;
        Messenger.DispatchEvent("UPDATE_COUNTRY");
        OnClickClose();
    }
}

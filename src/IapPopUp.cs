/*
 * Runs an in-app purchase popup. Awake hides the buttons and parks the panel above the screen,
 * then the Start coroutine fades in a dim mask, slides the panel down and pops each button in. The
 * component's enabled flag works as an input lock: every click handler does nothing while it is
 * false, and it is cleared again before any closing animation. Purchase and restore results arrive
 * through PluginManager events that are subscribed in Start and removed in OnDestroy, and each
 * product id maps to an unlock method that saves the unlock, broadcasts messages to refresh other
 * UI and, for single-category shops, closes the popup. A rewarded-ad path, armed by
 * SetVideoUnlockCallback, closes the popup and runs a stored callback once the ad reward event
 * fires.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class IapPopUp : MonoBehaviour
{
    /// <summary>
    /// Selects which category buttons InitBtns shows. All leaves the prefab's button layout
    /// untouched, uses the staggered per-button close animation, and keeps the popup open after an
    /// unlock.
    /// </summary>
    public enum IapShopType
    {
        All,
        Full_Level,
        Full_Decora,
        Full_Caracters
    }
    public IapShopType shopType = IapShopType.All;
    public Button btnClose;
    public Image mask;
    public RectTransform container;
    public Button btnFullVersion,btnAllLevel,btnAllContent,btnNoAds,btnRestore;
    /// <summary>
    /// Shown by OnClickVideo when no network is available.
    /// </summary>
    string m_Alert = "The rewarding ads is not avaliable,please check your network settings & try again later.";
    /// <summary>
    /// OnClickVideo only checks this for being non-empty; while it is null or empty, the video
    /// button does nothing.
    /// </summary>
    string m_videoId;
    /// <summary>
    /// Invoked once after a video unlock has destroyed the popup, then cleared.
    /// </summary>
    System.Action callBack;
    public Image bgImg;
    public string bgPath;
    bool m_loadCompelete;
    /// <summary>
    /// Audio volume captured in Start and written back to AudioManager when a video unlock closes
    /// the popup.
    /// </summary>
    float m_Vol = 1;

    /// <summary>
    /// Loads an image asynchronously from a path under ResManager.streamingAssetPath; callBack
    /// receives the new sprite, or null when the request reports an error.
    /// </summary>
    public void LoadOrReplaceTexByUi(string url,System.Action<Sprite> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplaceByUi(url,callBack));
    }

    IEnumerator LoadTextureAndReplaceByUi(string url,System.Action<Sprite> callBack)
    { 
        // url is appended directly to the base path, so it must carry whatever separator joins the
        // two.
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;
        if(www.isDone)
        {
            if(www.error == null || www.error.Length == 0)
            {
                // The non-readable texture keeps no CPU-side pixel copy; Repeat wrap lets it tile
                // when drawn.
                Texture2D t = www.textureNonReadable;
                t.wrapMode = TextureWrapMode.Repeat;
                if(callBack != null)
                {
                    // The sprite spans the whole texture with a centred pivot; a 512x256 texture
                    // gives Rect(0, 0, 512, 256) and pivot (0.5, 0.5).
                    callBack(Sprite.Create(t,new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f));
                }
                t.name = url;
            }else
            {
                if(callBack != null)
                {
                    callBack(null);
                }
            }
           
        }
        // Runs after both branches, so the request is released whether it succeeded or failed.
        www.Dispose();   
    }

    /// <summary>
    /// Sets the starting pose for the intro animation: buttons at zero scale, panel 950 units above
    /// its rest position and mask fully transparent. Awake runs before Start, so the first rendered
    /// frame already uses this pose.
    /// </summary>
    void Awake()
    {
        if (btnFullVersion)
        {
            btnFullVersion.transform.localScale = Vector3.zero;
        }
        if (btnAllLevel)
        {
            btnAllLevel.transform.localScale = Vector3.zero;
        }
        if (btnAllContent)
        {
            btnAllContent.transform.localScale = Vector3.zero;
        }
        if (btnNoAds)
        {
            btnNoAds.transform.localScale = Vector3.zero;
        }
        if (btnRestore)
        {
            btnRestore.transform.localScale = Vector3.zero;
        }
        container.anchoredPosition = new Vector2(0, 950);
        mask.color = new Color(0, 0, 0, 0);
    }

    /// <summary>
    /// Runs as a coroutine so the intro can span several frames. Disabling the component at the
    /// start does not stop this coroutine; it only makes the click handlers ignore input until
    /// enabled is set again at the end.
    /// </summary>
    IEnumerator Start()
    {
        // Requires a Canvas on this GameObject.
        GetComponent<Canvas>().sortingLayerName = "UI";
        // Saved so that OnUnlocked can restore it when it closes the popup.
        m_Vol = AudioManager.Instance.volume;
        Messenger.DispatchEvent("EVENT_POPUP");
        // These subscriptions are balanced by RemoveIapListener in OnDestroy.
        AddIapListener();
        InitBtns();
        // Read once, before the buttons appear; it decides whether the full-version button keeps
        // pulsing after it pops in.
        bool isFullVersion = UnlockManager.instance.GetUnlockFullVersion();
        enabled = false;
        mask.DOFade(0.5f, 0.2f);

        AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop",1,0.25f);

        // Waits for the panel slide to finish: 0.2 s delay plus 0.75 s, about 0.95 s, with an
        // OutBack overshoot.
        yield return container.DOAnchorPosY(0, 0.75f, false).SetDelay(0.2f).SetEase(Ease.OutBack).WaitForCompletion();
        // The button pops in after the panel. Unless the full version is already owned, it then
        // yoyos between scale 1 and 0.95 with no end (-1 loops). Close stops this loop with DOKill
        // before shrinking the button.
        btnFullVersion.transform
            .DOScale(1, 0.7f)
            .SetEase(Ease.OutBack)
            .OnComplete(() =>{ if (!isFullVersion) { btnFullVersion.transform.DOScale(0.95f, 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo); } });

        if(btnAllContent)
        {
            // Delays of 0.1 s and 0.2 s stagger the remaining buttons behind the full-version
            // button.
            btnAllContent.transform
            .DOScale(1, 0.7f)
            .SetEase(Ease.OutBack)
            .SetDelay(0.1f);
        }

         if(btnAllLevel)
        {
            btnAllLevel.transform
            .DOScale(1, 0.7f)
            .SetEase(Ease.OutBack)
            .SetDelay(0.1f);
        }

        if(btnRestore)
        {
            btnRestore.transform
            .DOScale(1, 0.7f)
            .SetEase(Ease.OutBack)
            .SetDelay(0.2f);
        }

        if(btnNoAds)
        {
            btnNoAds.transform
            .DOScale(1, 0.7f)
            .SetEase(Ease.OutBack)
            .SetDelay(0.2f);
        }
        // Input is unlocked as soon as the button tweens are started, not when they finish.
        enabled = true;
        // Map dragging stays off while the popup is open; each destroying close path sets canDrag
        // back to true.
        GameManager.Instance.canDrag = false;
    }

    /// <summary>
    /// Shows or hides the two category buttons according to shopType only. All leaves them as they
    /// are, and Full_Caracters hides both. The result depends on shopType and not on what is owned,
    /// so calling it again after an unlock gives the same layout.
    /// </summary>
    void InitBtns()
    {
        if(shopType == IapShopType.All)
        {

        }else if(shopType == IapShopType.Full_Decora)
        {
            btnAllContent.gameObject.SetActive(true);
            btnAllLevel.gameObject.SetActive(false);
        }else if(shopType == IapShopType.Full_Level)
        {
            btnAllContent.gameObject.SetActive(false);
            btnAllLevel.gameObject.SetActive(true);
        }else if(shopType == IapShopType.Full_Caracters)
        {
            btnAllContent.gameObject.SetActive(false);
            btnAllLevel.gameObject.SetActive(false);
        }
    }

    public void OnClickGetFullVersion()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            // In the editor the unlock is granted at once, without the store.
            if (Application.isEditor)
            {
                UnlockedFullVersion();
                return;
            }

            // If the item is already owned or the device is offline, an alert is shown. Otherwise
            // a purchase starts, and its result arrives later through OnPurchaseSuccess.
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else
            {
                if (PluginManager.netAvailable)
                {
                    PluginManager.Instance.PurchaseById(UnlockManager.full_version);
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
                }
            }
        }
    }

    public void OnClickGetAllContent()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            if (Application.isEditor)
            {
                UnlockAllContent();
                return;
            }

            // Owning the full version covers this item, so that case is checked first and has its
            // own message.
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }else if (UnlockManager.instance.GetUnlockAllContent())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
            else
            {
                if (PluginManager.netAvailable)
                {
                    PluginManager.Instance.PurchaseById(UnlockManager.all_content);
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
                }
            }
        }
    }

    public void OnClickGetAllLevel()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            if (Application.isEditor)
            {
                UnlockAllLevel();
                return;
            }

            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }else if (UnlockManager.instance.GetUnlockAllLevel())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
            else
            {
                if (PluginManager.netAvailable)
                {
                    PluginManager.Instance.PurchaseById(UnlockManager.all_level);
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
                }
            }
        }
    }

    public void OnClickGetNoAds()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            if (Application.isEditor)
            {
                UnlockNoAds();
                return;
            }

            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            } else if (PluginManager.Instance.IsAdRemovedByIAP)
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
            else
            {
                if (PluginManager.netAvailable)
                {
                    PluginManager.Instance.PurchaseById(UnlockManager.no_ads);
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
                }
            }
        }
    }

    /// <summary>
    /// There is no editor shortcut here. Restore is refused once the full version is owned, because
    /// that covers every item. Restored ids arrive in OnRestoreQuerySuccess.
    /// </summary>
    public void OnClickRestore()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else
            {
                if (PluginManager.netAvailable)
                {
                    PluginManager.Instance.RestoreAllPurchases();
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
                }
            }
        }
    }

    /// <summary>
    /// Must be called with a non-empty id before the video button does anything.
    /// </summary>
    public void SetVideoUnlockCallback(string id, System.Action callBack)
    {
        this.callBack = callBack;
        m_videoId = id;
    }

    public void OnClickVideo()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            if (!string.IsNullOrEmpty(m_videoId))
            {
                if (Application.isEditor)
                {
                    OnUnlocked();
                    return;
                }
                if (PluginManager.netAvailable)
                {
                    // The reward listener is attached only when this call returns true.
                    if (PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady(null))
                    {
                        PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
                    }
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog(m_Alert);
                }
            }
        }
    }

    /// <summary>
    /// Any reward event unlocks, even one with isSkipped set; itemName and amount are not read. The
    /// handler detaches itself first, so a single subscription unlocks only once.
    /// </summary>
    private void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        RemoveAllVideoListeners();
        OnUnlocked();
    }

    private void RemoveAllVideoListeners()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
    }

    /// <summary>
    /// Shrinks the whole panel, then finishes in the mask callback after about 0.6 s (0.3 s delay
    /// plus 0.3 s). Destroy only takes effect at the end of the frame, so the statements after it
    /// in that callback still run, including the callback invocation.
    /// </summary>
    private void OnUnlocked()
    {
        enabled = false;

        AudioManager.Instance.PlaySoundEffect("UI/button_shop_close",1,0);
        container.DOScale(0, 0.5f).SetEase(Ease.InBack);
        mask.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() => {
            AudioManager.Instance.volume = m_Vol;
            Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
            Destroy(gameObject);
            GameManager.Instance.canDrag = true;
            if(callBack != null)
            {
                callBack();
            }
            callBack = null;
        });
    }

    /// <summary>
    /// Replaces this popup with a new instance of the IapPopUp prefab under the object tagged
    /// Canvas, on sorting layer Bear at order 60. The new instance runs its own Awake and Start, so
    /// its shopType is the prefab's value. canDrag is not reset here, and the new instance's Start
    /// sets it to false again.
    /// </summary>
    public void OnClickStore()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            enabled = false;
            container.DOScale(Vector3.zero,0.5f).SetEase(Ease.InBack);
            mask.DOFade(0,0.3f).SetDelay(0.4f).OnComplete(() => {

                Messenger.DispatchEvent("MAP_WINDOW_CLOSE");

                Transform popup = Instantiate(Resources.Load<Transform>("IapPopUp"));
                popup.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
                // SetParent keeps the world transform by default, so local scale and position are
                // reset to sit the popup at the canvas origin at unit scale.
                popup.localScale = Vector3.one;
                popup.localPosition = Vector3.zero;

                Canvas c = popup.GetComponent<Canvas>();
                if(c != null)
                {
                    c.sortingLayerName = "Bear";
                    c.sortingOrder = 60;
                }

                Destroy(gameObject);
            });
        }
    }

    public void OnClickClose()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_shop_close",1,0);
            Close();
        }
    }

    /// <summary>
    /// Detaches the video listener first, so a reward that arrives during the closing animation
    /// cannot unlock. For All, the button shrinks end at 0.5 s, 0.6 s and 0.7 s, the Bg shrink ends
    /// at 0.8 s, and the mask fade waits 1 s and ends at 1.3 s, after everything else. Other shop
    /// types shrink the whole container instead.
    /// </summary>
    void Close()
    {
        RemoveAllVideoListeners();
        enabled = false;

        if(shopType == IapShopType.All)
        {
            if(btnFullVersion)
            {
                // Stops the endless pulse so it does not fight the shrink tween.
                btnFullVersion.transform.DOKill();
                btnFullVersion.transform.DOScale(0,0.5f).SetEase(Ease.InBack);
            }

            if(btnAllContent)
            {
                btnAllContent.transform.DOScale(0,0.5f).SetDelay(0.1f).SetEase(Ease.InBack);
            }

            if(btnAllLevel)
            {
                btnAllLevel.transform.DOScale(0, 0.5f).SetDelay(0.1f).SetEase(Ease.InBack);
            } 

            if(btnRestore)
            {
                btnRestore.transform.DOScale(0, 0.5f).SetDelay(0.2f).SetEase(Ease.InBack);
            }

            if(btnNoAds)
            {
                btnNoAds.transform.DOScale(0, 0.5f).SetDelay(0.2f).SetEase(Ease.InBack);
            }

            // Requires a direct child of container named Bg.
            container.Find("Bg").transform.DOScale(0,0.5f).SetDelay(0.3f).SetEase(Ease.InBack);

            mask.DOFade(0, 0.3f).SetDelay(1f).OnComplete(() => {
                Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
                Destroy(gameObject);
                GameManager.Instance.canDrag = true;
            });
        }else
        {
            container.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0, 0.3f).SetDelay(0.4f).OnComplete(() => {
                Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
                Destroy(gameObject);
                GameManager.Instance.canDrag = true;
            });
        }
    }

    void AddIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;

        // The start and end events show and remove a blocking layer over the UI while a store
        // request is in progress.
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;

        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    /// <summary>
    /// Ids that match none of the four products are ignored.
    /// </summary>
    void OnPurchaseSuccess(string iapId)
    {
        if (iapId.Equals(UnlockManager.full_version))
        {
            UnlockedFullVersion();
        }else if (iapId.Equals(UnlockManager.all_content))
        {
            UnlockAllContent();
        }else if (iapId.Equals(UnlockManager.all_level))
        {
            UnlockAllLevel();
        }else if (iapId.Equals(UnlockManager.no_ads))
        {
            UnlockNoAds();
        }
    }

    void OnPurchaseFailed(string iapId)
    {
    }

    void OnPurchaseCancelled(string iapId)
    {
    }

    void OnRestoreFailed(string iapId)
    {
    }

    /// <summary>
    /// full_version ends the loop because it covers the other items, but ids that come before it
    /// are still applied. For example, [no_ads, full_version, all_level] runs UnlockNoAds, then
    /// UnlockedFullVersion, then stops.
    /// </summary>
    void OnRestoreQuerySuccess(string[] iapIds)
    {
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];
                if (iapId.Equals(UnlockManager.full_version))
                {
                    UnlockedFullVersion();
                    break;
                }else if (iapId.Equals(UnlockManager.all_content))
                {
                    UnlockAllContent();
                }else if (iapId.Equals(UnlockManager.all_level))
                {
                    UnlockAllLevel();
                }else if (iapId.Equals(UnlockManager.no_ads))
                {
                    UnlockNoAds();
                }
            }
        }
    }

    void OnProductRequestBegin()
    {
        // pop up loading animation
        BlockLayer.Show("BlockLayer");
    }

    void OnProductRequestEnd()
    {
        // close pop up loading animation
        BlockLayer.Remove(0.5f);
    }

    void OnProductsNotReady()
    {
    }

    /// <summary>
    /// Saves the unlock and sends the refresh messages only the first time, so repeated success or
    /// restore events do not broadcast again. The full version also marks ads as removed.
    /// </summary>
    void UnlockedFullVersion()
    {
        if (!UnlockManager.instance.GetUnlockFullVersion())
        {
            UnlockManager.instance.SaveUnlockFullVersion();
            PluginManager.Instance.IsAdRemovedByIAP = true;
            // update unlock ui
            Messenger.DispatchEvent("EVENT_UNLOCK_CONTENT");
            Messenger.DispatchEvent("EVENT_UNLOCK_LEVEL");
            Messenger.DispatchEvent("EVENT_UNLOCK_CARACTERS");
        }
        InitBtns();

        // A single-category shop closes after the unlock; the All shop stays open.
        if(shopType != IapShopType.All)
        {
            Close();
        }
    }

    /// <summary>
    /// Saves and broadcasts only on the first unlock, then closes unless shopType is All.
    /// </summary>
    void UnlockAllContent()
    {
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();
            Messenger.DispatchEvent("EVENT_UNLOCK_CONTENT");
        }
        InitBtns();
        if(shopType != IapShopType.All)
        {
            Close();
        }
    }

    /// <summary>
    /// Works the same way as UnlockAllContent, but for the level unlock and its message.
    /// </summary>
    void UnlockAllLevel()
    {
        if (!UnlockManager.instance.GetUnlockAllLevel())
        {
            UnlockManager.instance.SaveUnlockAllLevel();
            Messenger.DispatchEvent("EVENT_UNLOCK_LEVEL");
        }
        InitBtns();

        if(shopType != IapShopType.All)
        {
            Close();
        }
    }

    /// <summary>
    /// Only sets the PluginManager flag and never closes the popup, whatever the shopType.
    /// </summary>
    void UnlockNoAds()
    {
        PluginManager.Instance.IsAdRemovedByIAP = true;
        InitBtns();
    }

    /// <summary>
    /// Without these removals, PluginManager's events would keep references to this destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {
        RemoveIapListener();
        RemoveAllVideoListeners();
    }
}

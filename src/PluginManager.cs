using System;
using Plugins;
using UnityEngine;

public enum AdType
{
    banner,
    interstitial,
    video
}

/// <summary>
/// The game's door to the device services: billing (purchase and restore with their events), ads
/// (show and remove events, rewarded videos), native dialogs, rating and permissions. Removing ads
/// by purchase is kept in PlayerPrefs.
/// </summary>
public class PluginManager
{
    private static PluginManager m_instance;
    public static PluginManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PluginManager();
            }
            return m_instance;
        }
    }

    /// <summary>Whether the device is online; the store and ads are asked only then.</summary>
    public static bool netAvailable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public readonly InternalSDK internalSDk = new InternalSDK();
    public readonly RuntimePermissions permissiom = new RuntimePermissions();

    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;
    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsRemoveHandler;

    public bool IsAdRemovedByIAP
    {
        get { return PlayerPrefs.GetInt("IsAdRemovedByIAP", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("IsAdRemovedByIAP", value ? 1 : 0);
            if (value && OnAdsRemoveHandler != null)
            {
                OnAdsRemoveHandler(AdType.banner);
            }
        }
    }

    public void PurchaseById(string iapId)
    {
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        // The store answers later, when its dialog closes; the request ends then, paid or not.
        Store.Purchase(iapId, id =>
        {
            if (OnPurchaseSuccessEvent != null)
            {
                OnPurchaseSuccessEvent(id);
            }
            EndIap();
        }, id => EndIap());
    }

    public void RestoreAllPurchases()
    {
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        Store.Restore(ids =>
        {
            if (OnRestoreQuerySuccessEvent != null)
            {
                OnRestoreQuerySuccessEvent(ids);
            }
            EndIap();
        });
    }

    void EndIap()
    {
        if (OnEndIapEvent != null)
        {
            OnEndIapEvent();
        }
    }

    /// <summary>
    /// Shows a rewarded video when one is ready and returns true; once it has played, the reward
    /// arrives through OnAdsRewardHandler and the video closes. Otherwise the cross-promotion is
    /// shown in its place and false is returned.
    /// </summary>
    public bool ShowRewardAdOrShowCrossIfRewardNotReady(Action onClosed)
    {
        bool shown = Ads.ShowRewardVideo((item, amount, skipped) =>
        {
            if (OnAdsRewardHandler != null)
            {
                OnAdsRewardHandler(item, amount, skipped);
            }
            if (OnAdsRemoveHandler != null)
            {
                OnAdsRemoveHandler(AdType.video);
            }
            if (onClosed != null)
            {
                onClosed();
            }
        });
        if (!shown)
        {
            Ads.ShowCross();
        }
        else if (OnAdsShowHandler != null)
        {
            OnAdsShowHandler(AdType.video);
        }
        return shown;
    }
}

/*
 * Covers a locked scene with a darkened mask and a pulsing lock button until the scene is
 * unlocked. `Start` runs a chain of steps: the mask fades in, the lock springs to its authored
 * scale and starts an endless pulse, and after a short pause the `MiniIapPopup` opens for this
 * `unlockId`. The button is then enabled and the lock subscribes to `EVENT_UNLOCK_LEVEL`. A video
 * unlock saves the id and calls `Remove`, as does the event. `Remove` stops the pulse, animates
 * out, calls `removed`, destroys the lock and clears `Instance`.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScenLockedController : MonoBehaviour
{
    public static ScenLockedController Instance;//singleton

    /// <summary>
    /// A non-null value marks the lock as ready and not yet removed, which gates `OnClickLock`.
    /// </summary>
    Tween m_yoyoTween;

    public Image mask;
    public Transform lockBtn;

    [HideInInspector]
    public string unlockId;
    
    public System.Action removed;

    Vector3 m_LockSc;
    IEnumerator Start()
    {
        Instance = this;
        m_LockSc = lockBtn.localScale;
        mask.color = new Color(0, 0, 0, 0);
        lockBtn.localScale = Vector3.zero;
        
        // The button stays off during the intro so it cannot reopen the popup before the first one
        // appears.
        lockBtn.GetComponent<Button>().enabled = false;
        yield return this.mask.DOFade(0.7f, 0.25f).WaitForCompletion();

        yield return lockBtn.DOScale(m_LockSc, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        
        m_yoyoTween = this.lockBtn.
            DOScale(m_LockSc * 1.1f, 1).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.25f);
        ShowVideoAlert();
        lockBtn.GetComponent<Button>().enabled = true;
        Messenger.AddListener("EVENT_UNLOCK_LEVEL", Remove);
    }

    void ShowVideoAlert()
    {
        string path = "MiniIapPopup";

        // The popup is placed beside the lock under the same parent, centred and at unit scale.
        Transform t = Instantiate(Resources.Load<Transform>(path));
        t.SetParent(this.transform.parent);
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;

        IapPopUp popUp = t.GetComponent<IapPopUp>();
        popUp.shopType = IapPopUp.IapShopType.Full_Level;
        // The `unlockId` must be set before `Start` reaches this point, because the popup and
        // `OnUnlock` both use it.
        popUp.SetVideoUnlockCallback(unlockId, OnUnlock);
    }

    void OnUnlock()
    {
        // The unlock is saved before the lock is removed.
        UnlockManager.instance.SaveMapSceneUnlocked(unlockId);
        Remove();

    }

    public void OnClickLock()
    {
        if (this.enabled && m_yoyoTween != null)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");

            ShowVideoAlert();
        }
    }

    public void Remove()
    {
        AudioManager.Instance.PlaySoundEffect("UI/congratulations");
        
        // Unsubscribing here keeps the event from reaching a lock that is already closing.
        Messenger.RemoveListener("EVENT_UNLOCK_LEVEL",Remove);

        this.enabled = false;
        // `Kill(false)` stops the pulse without snapping it to its end value; the shrink tween
        // then takes the scale over.
        m_yoyoTween.Kill(false);
        m_yoyoTween = null;
        lockBtn.DOScale(0, 0.4f).SetEase(Ease.InBack);
        this.mask.DOFade(0, 0.25f).SetDelay(0.3f).OnComplete(() =>
        {
            if (this.removed != null)
            {
                this.removed();
            }


            Destroy(this.gameObject);
            // `Instance` is cleared only when this lock is destroyed after its close animation.
            Instance = null;
        });
      
    }

    // A lock gone with its scene no longer answers the unlock event.
    void OnDestroy()
    {
        Messenger.RemoveListener("EVENT_UNLOCK_LEVEL",Remove);
    }
}

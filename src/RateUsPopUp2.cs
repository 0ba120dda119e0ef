/*
 * Shows a follow-up rate-the-game popup that is spawned by `RateUsPopUp.OnClickClose`. It plays
 * the same fade-and-spring entrance and the same rate action, which writes the `rateUsOk` pref.
 * Its single close path shrinks and fades the popup, destroys it and invokes `OnClose` without
 * opening any further popup. `OnClose` is never set at the spawn site, so the null check there
 * matters.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class RateUsPopUp2 : MonoBehaviour {
	public Image mask;
	public Transform container;
    public Action OnClose;
    void Start() {
        Messenger.DispatchEvent("EVENT_POPUP");
        
        this.mask.color = new Color(0,0,0,0);
        Vector3 old = container.localScale;
		container.localScale = Vector3.zero;
				  this.mask.DOFade(0.5f,0.25f);
		container.DOScale(old,1).SetEase(Ease.OutBack).SetDelay(0.1f);
    }

	public void OnClickRateUs()
	{
		if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            PluginManager.Instance.internalSDk.rateUs();
            UnlockManager.instance.SaveRateused();
            // The rate handler leaves this popup open, so only the close button dismisses it.
            PlayerPrefs.SetInt("rateUsOk", 1);
		}
	}

	public void OnClickClose()
	{
		if (this.enabled)
        {
            // Clearing `enabled` first turns both handlers into no-ops while the close tweens run.
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
            
            container.DOScale(0,0.5f).SetEase(Ease.InBack);
		    this.mask.DOFade(0,0.3f).SetDelay(0.3f).OnComplete(() => {
			    Destroy(this.gameObject);
                if(OnClose!=null)
                    OnClose();


		    });
		}
	}
}

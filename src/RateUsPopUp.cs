/*
 * Shows a rate-the-game popup that fades a mask in to half opacity and springs its container from
 * zero up to its authored scale. Once `Start` has broadcast `EVENT_POPUP`, `OnClickRateUs` calls
 * the SDK rate request, records it with `UnlockManager` and sets the `rateUsOk` pref to 1, but it
 * leaves the popup open. `OnClickClose` and `OnClickClose2` both animate the popup out, destroy it
 * and then invoke `OnClose`. Only `OnClickClose` opens a `RateUsPopUp2` under the Canvas first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class RateUsPopUp : MonoBehaviour {
	public Image mask;
	public Transform container;
    public Action OnClose;
    void Start() {
        Messenger.DispatchEvent("EVENT_POPUP");
        
        this.mask.color = new Color(0,0,0,0);
        // The scale is captured before it is zeroed so the open tween grows back to the prefab's
        // own scale rather than to one.
        Vector3 old = container.localScale;
		container.localScale = Vector3.zero;
				  this.mask.DOFade(0.5f,0.25f);
		container.DOScale(old,1).SetEase(Ease.OutBack).SetDelay(0.1f);
    }

	public void OnClickRateUs()
	{
		// Every handler checks `enabled`, and both close paths clear it, so taps made while the
		// popup is closing do nothing.
		if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            PluginManager.Instance.internalSDk.rateUs();
            UnlockManager.instance.SaveRateused();
            PlayerPrefs.SetInt("rateUsOk", 1);
		}
	}

	public void OnClickClose()
	{
		if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
            
            container.DOScale(0,0.5f).SetEase(Ease.InBack);
		    // The fade waits 0.3s and runs 0.3s, ending at 0.6s, after the 0.5s shrink has
		    // finished, so the popup is removed only once it is invisible.
		    this.mask.DOFade(0,0.3f).SetDelay(0.3f).OnComplete(() => {
			    // Unity defers `Destroy` to the end of the frame, so the lines below still run in
			    // this callback.
			    Destroy(this.gameObject);
                RateUsPopUp2 popUp = Instantiate(Resources.Load<RateUsPopUp2>("RateUsPopUp2"));
                popUp.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
                popUp.transform.localScale=Vector3.one;
                popUp.transform.localPosition=Vector3.zero;
                // This runs after `RateUsPopUp2` has been created, so `OnClose` listeners see the
                // second popup already on screen.
                if(OnClose!=null)
                    OnClose();


		    });
		}

    }
    public void OnClickClose2()
	{
		if (this.enabled)
        {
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

/*
 * A single-button tip popup: CreateAlert places the prefab under the Canvas-tagged object, and
 * either Show overload sets the message (one also sets the font size), adds a no-argument listener
 * and animates in. The close button disables the component, plays the exit animation and, when the
 * mask fade ends, calls the listeners and destroys the popup. Unlike the confirm popups, no result
 * is passed back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameTipAlertPopController : MonoBehaviour
{
    public static GameTipAlertPopController instance;
    public Image mask;
    public RectTransform container;

    public Text word;

    public event System.Action OnCallBack;

    void Awake()
    {
        // Holds the latest tip popup until OnDestroy clears it.
        instance = this;
        var color = mask.color;
        color.a = 0;
        mask.color = color;

        container.localScale = Vector3.zero;
    }

    public void Show(string tip ,System.Action callBack)
    {
        Messenger.DispatchEvent("EVENT_POPUP");
        // The tip is always assigned, even if it is null or empty, unlike the confirm popups,
        // which keep the prefab's text in that case.
        word.text = tip;
        mask.DOFade(0.5f, 0.25f);
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f);
        // Listeners build up across Show calls and all fire on close.
        OnCallBack += callBack;
    }

	/// <summary>
	/// Show the specified tip, fontSize and callBack.
	/// </summary>
	/// <param name="tip">Tip.</param>
	/// <param name="fontSize">Font size.</param>
	/// <param name="callBack">Call back.</param>
	public void Show(string tip ,int fontSize ,System.Action callBack)
	{
		Messenger.DispatchEvent("EVENT_POPUP");
		// The font size stays on the Text component for this popup's lifetime, because Show
		// without a size never resets it.
		word.fontSize = fontSize;
		word.text = tip;
		mask.DOFade(0.5f, 0.25f);
		container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f);
		OnCallBack += callBack;
	}

    /// <summary>
    /// 点击确定
    /// </summary>
    public void OnClickClose()
    {
        // Close clears enabled, so taps during the closing animation are ignored.
        if (!enabled)
            return;
        AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
        Close();
    }

    void Close()
    {
        enabled = false;
        container.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        // Completes about 0.6 s after the tap, just after the 0.5 s shrink ends.
        mask.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(() => 
            {
            // Listeners run before Destroy is requested, so they can still reach this popup during
            // the call.
            if (OnCallBack != null)
                OnCallBack();
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Returns null when the GameTipAlertPop prefab is not found under Resources.
    /// </summary>
    public static GameTipAlertPopController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("GameTipAlertPop");
        if (prefab)
        {
            RectTransform rect = Instantiate(prefab);
            rect.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            return rect.GetComponent<GameTipAlertPopController>();
        }
        return null;
    }

    void OnDestroy()
    {
        instance = null;
    }
}

/*
 * Shows a yes/no prompt built from the ConfirmPopUp prefab. CreateAlert places it under the root
 * Canvas, and Show applies optional text, adds a listener and plays the open animation. A click
 * records true or false and closes the prompt. The close fade then calls the listeners once,
 * clears them and destroys the object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ConfirmPopUpController : MonoBehaviour
{
	public static ConfirmPopUpController instance;
	public Image mask;
	public RectTransform container;
    public Text txtInfo;

	bool m_result = false;

	public event System.Action <bool> OnCallBack;

	private void Awake(){
		// Set for each new prompt and reset to null when the prompt is destroyed.
		instance = this;
		var color = mask.color;
		color.a = 0;
		mask.color = color;

		container.localScale = Vector3.zero;
	}

	public void Show(string info, System.Action <bool> callBack)
	{
        // A null or empty info keeps the prefab's own text.
        if (!string.IsNullOrEmpty(info))
            txtInfo.text = info;

		Messenger.DispatchEvent("EVENT_POPUP");
		// Reset so that showing again replays the scale-in from nothing.
		container.localScale = Vector3.zero;
		// Several Show calls add several listeners, and each receives the answer.
		OnCallBack += callBack;

		mask.DOFade(0.5f, 0.25f);
		container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f);
	}

	/// <summary>
	/// 点击确定
	/// </summary>
	public void OnClickYES()
	{
		// Blocks double handling: Close sets enabled false before it animates.
		if (!enabled)
			return;
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		m_result = true;

		Close();
	}

	/// <summary>
	/// 点击取消
	/// </summary>
	public void OnClickNO()
	{
		if (!enabled)
			return;
		AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
		m_result = false;

		Close();
	}

	void Close()
	{
		enabled = false;
		container.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
		// The 0.3 s delay plus the 0.3 s fade ends after the 0.5 s shrink, so listeners hear the
		// answer once the prompt is visually gone.
		mask.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(() =>{
			if(OnCallBack != null)
				OnCallBack(m_result);
			OnCallBack = null;
			Destroy(gameObject);});
	}

	/// <summary>
	/// Returns null if the ConfirmPopUp prefab is not found under Resources.
	/// </summary>
	public static ConfirmPopUpController CreateAlert()
	{
		RectTransform prefab = Resources.Load<RectTransform>("ConfirmPopUp");
		if (prefab)
		{
			RectTransform rect = Instantiate(prefab);
			rect.SetParent(GameObject.Find("/Canvas").transform);
			rect.localScale = Vector3.one;
			rect.localPosition = Vector3.zero;
			return rect.GetComponent<ConfirmPopUpController>();
		}
		return null;
	}

	void OnDestroy(){
		instance = null;
	}
}

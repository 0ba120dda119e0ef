/*
 * Asks a question whose text can be replaced and reports the answer as a bool. CreateAlert
 * instantiates the prefab under the root object named Canvas. Show sets the text, adds the
 * listener and animates the popup in. A Yes or No click records the result, disables the component
 * and animates out. At the end of the fade, the listeners get the result and are cleared, and the
 * popup is destroyed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ConfirmPopUpByYesController : MonoBehaviour
{
	public static ConfirmPopUpByYesController instance;
	public Image mask;
	public RectTransform container;
    public Text txtInfo;

	bool m_result = false;

	public event System.Action <bool> OnCallBack;

	private void Awake(){
		// Points at the newest popup and is cleared again in OnDestroy.
		instance = this;
		var color = mask.color;
		color.a = 0;
		mask.color = color;

		container.localScale = Vector3.zero;
	}

	public void Show(string info, System.Action <bool> callBack)
	{
        // A null or empty string leaves the text the prefab already has.
        if (!string.IsNullOrEmpty(info))
            txtInfo.text = info;

		Messenger.DispatchEvent("EVENT_POPUP");
		// Resetting the scale here makes a repeated Show start its grow animation from zero again.
		container.localScale = Vector3.zero;
		// Each Show adds another listener; all of them get the same result once.
		OnCallBack += callBack;

		mask.DOFade(0.5f, 0.25f);
		container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f);
	}

	/// <summary>
	/// 点击确定
	/// </summary>
	public void OnClickYES()
	{
		// false once Close has started, so extra clicks during the animation are ignored.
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
		// Finishes about 0.6 s after the click, once the 0.5 s scale-out is over, and only then
		// reports the answer.
		mask.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(() =>{
			if(OnCallBack != null)
				OnCallBack(m_result);
			OnCallBack = null;
			Destroy(gameObject);});
	}

	public static ConfirmPopUpByYesController CreateAlert()
	{
		RectTransform prefab = Resources.Load<RectTransform>("ConfirmPopUpByYes");
		if (prefab)
		{
			RectTransform rect = Instantiate(prefab);
			// Finds a root-level object named Canvas, not one found by tag as in the other popups.
			// Returns null if the prefab is missing.
			rect.SetParent(GameObject.Find("/Canvas").transform);
			rect.localScale = Vector3.one;
			rect.localPosition = Vector3.zero;
			return rect.GetComponent<ConfirmPopUpByYesController>();
		}
		return null;
	}

	void OnDestroy(){
		instance = null;
	}
}

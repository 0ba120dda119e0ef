/*
 * Animates the home screen's corner buttons in from off their places. Start records each button's
 * laid-out position, then moves story, sound and privacy 200 units up and shop 200 units left;
 * rate-us is placed on shop's offset spot. ShowOtherButtons tweens them back over half a second,
 * and shows the story button only when the story is unlocked. The sound toggle shows the muted
 * state kept in the "audio" pref. The other handlers open the shop or rate-us popup under the
 * Canvas-tagged object, or open the privacy page.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeUI : MonoBehaviour
{
	public RectTransform btnShop;
	public RectTransform btnSound;
	public RectTransform btnPrivacy;
	public RectTransform btnRateus;
	public RectTransform btnStory;

	private Vector2 m_shopPos;
	private Vector2 m_soundPos;
	private Vector2 m_privacyPos;
	private Vector2 m_rateUsPos;
	private Vector2 m_storyPos;

	private void Start()
	{
		m_shopPos = btnShop.anchoredPosition;
		m_soundPos = btnSound.anchoredPosition;
		m_privacyPos = btnPrivacy.anchoredPosition;
		m_rateUsPos = btnRateus.anchoredPosition;
		m_storyPos = btnStory.anchoredPosition;

		btnStory.anchoredPosition += Vector2.up * 200;
		btnSound.anchoredPosition += Vector2.up * 200;
		btnPrivacy.anchoredPosition += Vector2.up * 200;

		btnShop.anchoredPosition += Vector2.left * 200;
		btnRateus.anchoredPosition = btnShop.anchoredPosition;

		int audioFlag = PlayerPrefs.GetInt("audio",1);
		// The default of 1 means sound on, so the toggle starts off unless the pref holds 0; isOn
		// stands for muted.
		btnSound.GetComponent<Toggle>().isOn = audioFlag == 0;
		btnSound.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioChange);
	}

	public void ShowOtherButtons()
	{
		btnPrivacy.DOAnchorPos(m_privacyPos, 0.5f);
		btnSound.DOAnchorPos(m_soundPos, 0.5f);
		if (GameManager.Instance.unlockStory)
		{
			btnStory.DOAnchorPos(m_storyPos, 0.5f);
		}
		btnShop.DOAnchorPos(m_shopPos, 0.5f).SetEase(Ease.OutBack);
		btnRateus.DOAnchorPos(m_rateUsPos, 0.5f).SetEase(Ease.OutBack);

		AudioManager.Instance.PlaySoundEffect("Tools/fly");
	}


	public void OnClickShop()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		var prefab = Instantiate(Resources.Load<Transform>("IapPopUp"));
		prefab.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		prefab.localScale = Vector3.one;
		prefab.localPosition =Vector3.zero;
	}


	void OnAudioChange(bool flag)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		btnSound.GetComponent<Toggle>().isOn = flag;
		// Toggle on writes 0 and silences the listener, and toggle off writes 1 and restores full
		// volume, which matches how Start reads the pref.
		PlayerPrefs.SetInt("audio", flag ?0:1);
		AudioListener.volume = flag?0:1;
		PlayerPrefs.Save();
	}

	public void ShowPrivacy()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		Application.OpenURL("http://www.studio.example/privacy/");
	}

	public void ShowRateus()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		var prefab = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
		prefab.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		prefab.transform.localScale = Vector3.one;
		prefab.transform.localPosition = Vector3.zero;
	}

}

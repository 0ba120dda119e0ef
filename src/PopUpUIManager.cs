/*
 * Base for animated pop-ups. Show instantiates a prefab, signals CAMERA_START and stores the close
 * callback; Awake finds the optional buttons and plays the opening fade and scale; Close reverses
 * both animations, then signals CAMERA_END, destroys the pop-up and runs the callback.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class PopUpUIManager :UIManager
{

	protected Button ConfirmBtn;
	protected Button CancelBtn;
	protected Button CloseBtn;
	protected Transform PopUp;
	protected Image Mask;


	/// <summary>
	/// Static, so one callback is shared by all pop-ups and each Show replaces the previous one.
	/// </summary>
	private static Action _callBack;
	protected static void Show (string resName ,Action cb){
		Messenger.DispatchEvent(GameManager.CAMERA_START);
		UnityEngine.Object obj = ResourcesLoader.loadResources (resName);
		GameObject newObj = Instantiate (obj) as GameObject;
		newObj.transform.GetComponent<Canvas> ().worldCamera = Camera.main;
		_callBack = cb;
	}

	protected override void Awake(){
		base.Awake ();

		// Confirm, Cancel and Close are optional children; Mask and PopUp below must exist.
		Transform tf = _transform.Find ("PopUp/Confirm");
		if (tf != null)	ConfirmBtn = tf.GetComponent<Button> ();
		tf = _transform.Find ("PopUp/Cancel");
		if (tf != null)	CancelBtn = tf.GetComponent<Button> ();
		tf = _transform.Find ("PopUp/Close");	
		if (tf != null)	CloseBtn = tf.GetComponent<Button> ();

		Mask = _transform.Find("Mask").GetComponent<Image>();
		PopUp = _transform.Find("PopUp");
		PopUp.localScale = Vector3.zero;
		Color mask = Mask.color;
		mask.a = 0;
		Mask.color = mask;
		SoundManager.PlayOneShot("UI/pop_up_open");	
		// The mask fades from 0 to 0.6 over 0.25 s while the panel grows from 0 to 1 after a 0.2 s
		// delay, overshooting slightly with OutBack.
		Mask.DOFade(.6f, 0.25f);		
		PopUp.DOScale(1,0.3f).SetDelay(0.2f).SetEase(Ease.OutBack);
	}


	protected override void addListener(){
		AddButtonClick (ConfirmBtn, Confrim);
		AddButtonClick (CancelBtn, Cancel);
		AddButtonClick (CloseBtn, Close);
	}
	protected override void removeListener()
	{
		removeButtonClick(ConfirmBtn, Confrim);
		removeButtonClick(CancelBtn, Cancel);
		removeButtonClick(CloseBtn, Close);
	}
	/// <summary>
	/// Confirm and Cancel both just close unless a subclass overrides them.
	/// </summary>
	protected virtual void Confrim(){
		Close ();
	}
	protected virtual void Cancel(){
		Close ();
	}
	private bool m_closing;
	protected virtual void Close(){
		// A second tap while closing is ignored, so the callback and CAMERA_END come once.
		if (m_closing) return;
		m_closing = true;
		SoundManager.PlayOneShot("UI/pop_up_close");
		PopUp.DOScale (Vector3.zero, 0.3f).SetDelay(0.2f).SetEase(Ease.InBack).OnComplete (delegate {					
			Mask.DOFade (0, 0.3f).OnComplete (delegate {
				Messenger.DispatchEvent (GameManager.CAMERA_END);
				Destroy (this.gameObject);
				if (_callBack != null)
					_callBack ();
			});
		});		
	}
}

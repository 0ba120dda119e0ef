/*
 * Shows a yes/no popup for leaving to the map or home page. CreateAlert loads the prefab and
 * parents it under the Canvas-tagged object, and Show then fades the mask and scales the panel in.
 * Once the scale-in finishes, map dragging is turned off. A Yes or No click stores the result and
 * calls Close, which animates out. When the mask fade ends, Close sends CAMERA_END and
 * MAP_WINDOW_CLOSE, gives the result to every listener, turns dragging back on and destroys the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BackMapAlertPopController : MonoBehaviour
{
    public static BackMapAlertPopController instance;
    public Image mask;
    public RectTransform container;
    public GameObject Word1;
    public GameObject Word2;

	/// <summary>
	/// Set by the click handlers just before Close, and passed to the listeners when the closing
	/// fade ends.
	/// </summary>
	bool m_result = false;

    public event System.Action <bool> OnCallBack;

    void Awake(){
        // Start fully transparent and at zero scale, so the tweens in Show grow the popup from
        // hidden.
        var color = mask.color;
        color.a = 0;
        mask.color = color;

        container.localScale = Vector3.zero;
    }

    public void Show(System.Action <bool> callBack)
    {
        Messenger.DispatchEvent("EVENT_POPUP");
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        Canvas cnvs = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        if (cnvs) {
            cnvs.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);
        }
        mask.DOFade(0.5f, 0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
        // Dragging is turned off only when the 0.7 s scale-in (started after a 0.1 s delay)
        // completes, and it is turned back on in Close's completion callback.
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        GameManager.Instance.canDrag = false);
		// Listeners pile up with +=, so each Show call adds one more; all of them run once on
		// close and are then cleared.
		OnCallBack += callBack;
    }
        
    /// <summary>
    /// 点击确定
    /// </summary>
    public void OnClickYES()
    {
        // Close sets enabled to false, so a second click during the closing animation returns here
        // and cannot close twice.
        if (!enabled)
            return;
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0);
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
        AudioManager.Instance.PlaySoundEffect("UI/button_pop up close", 1, 0);
        m_result = false;
        Close();
    }

	void Close()
	{
		enabled = false;
		container.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
		// The fade starts 0.3 s in and lasts 0.3 s, so this completion runs at about 0.6 s, after
		// the 0.5 s scale-out has ended.
		mask.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(() =>{
            Messenger.DispatchEvent("CAMERA_END");
            if(OnCallBack != null)
                OnCallBack(m_result);
            OnCallBack = null;
            Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
            GameManager.Instance.canDrag = true;
            Destroy(gameObject);

        });
	}

	/// <summary>
	/// Returns null when the prefab can't be loaded. SetParent keeps world position, so scale and
	/// position are reset to centre the popup at 1x under the canvas.
	/// </summary>
	public static BackMapAlertPopController CreateAlert()
	{
		RectTransform prefab = Resources.Load<RectTransform>("BackMapAlertPop");
		if (prefab)
		{
			RectTransform rect = Instantiate(prefab);
            rect.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
			rect.localScale = Vector3.one;
			rect.localPosition = Vector3.zero;
			return rect.GetComponent<BackMapAlertPopController>();
		}
		return null;
	}

	void OnDestroy(){
		instance = null;
	}

    /// <summary>
    /// true shows Word1 and hides Word2, and false does the reverse.
    /// </summary>
    public void OnChangeWord(bool isMap){
        Word1.SetActive(isMap);
        Word2.SetActive(!isMap);
    }
}

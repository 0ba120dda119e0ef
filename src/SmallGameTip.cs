/*
 * A pop-up alert built from a Resources prefab. CreateAlert places it under the Canvas, Show fades
 * in a half-transparent mask and scales the panel in, and the close button shrinks it, fades the
 * mask, fires the registered callbacks and destroys the object. The static instance refers to the
 * live pop-up from Awake until it is destroyed.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 弹出小窗口类
/// </summary>
public class SmallGameTip : MonoBehaviour
{
    public static SmallGameTip instance;

    public Image mask;

    public RectTransform container;

    public event Action OnCallBack;

    void Awake()
    {
        instance = this;
        // The mask starts fully transparent and the panel at zero scale, so Show animates both
        // from nothing.
        Color col = mask.color;
        col.a = 0;
        mask.color = col;
        container.localScale = Vector3.zero;
    }

    /// <summary>
    /// 展示窗口
    /// </summary>
    public void Show(string tip, Action callBack)
    {
        Messenger.DispatchEvent("EVENT_POPUP");
        mask.DOFade(.5f, .25f);
        container.DOScale(Vector3.one, .7f).SetEase(Ease.OutBack).SetDelay(.1f);
        // Callbacks accumulate through +=, and each one passed to Show runs when the close fade
        // completes.
        OnCallBack += callBack;
    }

    public void Show(string tip, int fontSize, Action callBack)
    {
		Messenger.DispatchEvent("EVENT_POPUP");
        mask.DOFade(.5f, .25f);
        container.DOScale(Vector3.one, .7f).SetEase(Ease.OutBack).SetDelay(.1f);
        OnCallBack += callBack;
    }

    /// <summary>
    /// ClosedBtn 的点击事件
    /// </summary>
    public void OnClickClose()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_pop up close", 1f, 0f);
            Close();
        }
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    void Close()
    {
        // Disabling first makes OnClickClose ignore further clicks, so the close sequence runs
        // once.
        enabled = false;

        container.DOScale(0f, .5f).SetEase(Ease.InBack);

        // The fade starts at 0.3 s and ends at 0.6 s, after the 0.5 s shrink, so the callbacks and
        // Destroy follow the finished animation.
        mask.DOFade(.0f, .3f).SetDelay(.3f).OnComplete(() =>
        {
            if (OnCallBack != null)
                OnCallBack();
            Destroy(gameObject);
        });
    }

    public static SmallGameTip CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("GameTipAlertPopByPic");
        if (prefab)
        {
            RectTransform instance = GameObject.Instantiate<RectTransform>(prefab);
            // SetParent keeps the world transform, so scale and position are reset to local values
            // afterwards.
            instance.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            instance.localScale = Vector3.one;
            instance.localPosition = Vector3.zero;
            return instance.GetComponent<SmallGameTip>();
        }
        else
        {
            return null;
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

}

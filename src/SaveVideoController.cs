/*
 * Shows a modal with a message and a fill bar for save progress taken from
 * `GameManager.Instance.saveValue`. `Show` springs it open and then calls `cb`; the `endCb` passed
 * to `Show` is kept and called after the panel closes. `CreateBar` copies the progress into the
 * bar and closes the panel by itself once progress reaches 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SaveVideoController : MonoBehaviour
{
    public static SaveVideoController instance;

    public Image maskImg;
    public Transform container;
    public Image bar;
    public Text txt;

    /// <summary>
    /// Holds the `endCb` from `Show` until the close animation finishes.
    /// </summary>
    System.Action m_cb;
    public void Show(string str,System.Action cb=null,System.Action endCb=null)
    {
        m_cb = endCb;
        txt.text = str;
        container.localScale = Vector3.zero;

        this.maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            // Close requests are honoured only after this point, once the entrance has finished.
            this.enabled = true;
            if(cb!=null)
                cb();
        });
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button_shop_close");

            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            this.maskImg.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                Destroy(this.gameObject);
                if (m_cb != null) m_cb();
            });
        }

    }

    public static SaveVideoController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("VideoSave");
        if (prefab)
        {
            RectTransform go = Instantiate(prefab);
            go.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            go.localScale = Vector3.one;
            go.localPosition = Vector3.zero;
            return go.GetComponent<SaveVideoController>();
        }

        return null;
    }


    /// <summary>
    /// Meant to be called repeatedly. Because the first close clears `enabled`, later calls at a
    /// progress of 1 or more only update the bar.
    /// </summary>
    public void CreateBar()
    {
        if (this.bar != null)
        {
            this.bar.fillAmount = GameManager.Instance.saveValue;
        }
        if (GameManager.Instance.saveValue >= 1)
        {
            OnClickClose();
        }
    }
}

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Name entry pop-up; the name is saved to PlayerPrefs under RoleName and announced with
/// UPDATE_NAME.
/// </summary>
public class NameController : MonoBehaviour
{
    public Image maskImg;
    public Transform container;
    public InputField nameInput;

    bool m_canDragBefore = true;
    System.Action<bool> m_onClosed;

    /// <summary>
    /// callBack runs once the pop-up has closed, with true when a name was saved.
    /// </summary>
    public void Show(System.Action<bool> callBack = null)
    {
        container.localScale = Vector3.zero;
        // The field starts with the current name, the same default the map and profile show.
        nameInput.text = PlayerPrefs.GetString("RoleName", "Shelly");
        enabled = false;
        m_canDragBefore = GameManager.Instance.canDrag;
        m_onClosed = callBack;
        maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() => {
            // Taps count only once the scale-in has finished.
            enabled = true;
            GameManager.Instance.canDrag = false;
        });
    }


    /// <summary>
    /// Saves the typed name, trimmed, and closes; a blank name is not saved and the pop-up stays.
    /// </summary>
    public void OnClickOk()
    {
        if (!enabled)
            return;
        string roleName = nameInput.text.Trim();
        if (roleName.Length == 0)
        {
            return;
        }
        PlayerPrefs.SetString("RoleName", roleName);
        Messenger.DispatchEvent("UPDATE_NAME");
        Close(true);
    }

    public void OnClickClose()
    {
        if (!enabled)
            return;
        Close(false);
    }

    void Close(bool saved)
    {
        enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button_shop_close", 1, 0);
        container.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        maskImg.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(() =>
        {
            Destroy(gameObject);
            // Dragging goes back to what it was before the pop-up opened.
            GameManager.Instance.canDrag = m_canDragBefore;
            if (m_onClosed != null)
            {
                m_onClosed(saved);
            }
        });
    }

    public static NameController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("Name");
        if (prefab)
        {
            RectTransform rect = Instantiate(prefab);
            rect.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            return rect.GetComponent<NameController>();
        }
        return null;
    }
}

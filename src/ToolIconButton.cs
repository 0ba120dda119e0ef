using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item icon that can be locked: while its lock is shown the icon's Button takes no taps.
/// Unlock hides the lock for good; icons also open by themselves once all content is bought.
/// </summary>
public class ToolIconButton : MonoBehaviour
{
    /// <summary>
    /// The lock drawn over the icon. An icon is locked while this is active; an icon without one is
    /// free.
    /// </summary>
    public GameObject lockObj;

    public bool isLocked
    {
        get { return lockObj != null && lockObj.activeSelf; }
    }

    void Awake()
    {
        if (isLocked && UnlockManager.instance.GetUnlockAllContent())
        {
            Unlock();
        }
        else
        {
            ShowState();
        }
    }

    public void Unlock()
    {
        if (lockObj != null)
        {
            lockObj.SetActive(false);
        }
        ShowState();
    }

    void ShowState()
    {
        Button btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.interactable = !isLocked;
        }
    }
}

using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The "Loading" prefab: it fades in, waits delay seconds, loads nextScene and survives the load.
/// When the scene is loaded it raises OnLoadEnd; the new page calls Remove, which fades out, raises
/// OnRemoved and destroys it.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading current;

    public string nextScene;
    public float delay;
    public bool loadingProgressIsEnd;
    public CanvasGroup canvasGroup;

    public event Action<Loading> OnLoadEnd;
    public event Action<Loading> OnRemoved;

    private bool m_removing;

    IEnumerator Start()
    {
        DontDestroyOnLoad(gameObject);
        current = this;
        Debug.Log("loading: " + nextScene);
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 0;
            DOTween.To(a => canvasGroup.alpha = a, 0f, 1f, 0.3f);
        }
        yield return new WaitForSeconds(delay);
        yield return SceneManager.LoadSceneAsync(nextScene);
        loadingProgressIsEnd = true;
        if (OnLoadEnd != null)
        {
            OnLoadEnd(this);
        }
    }

    public void Remove()
    {
        if (m_removing)
        {
            return;
        }
        m_removing = true;
        if (canvasGroup != null)
        {
            DOTween.To(a => canvasGroup.alpha = a, canvasGroup.alpha, 0f, 0.3f).OnComplete(Removed);
        }
        else
        {
            Removed();
        }
    }

    void Removed()
    {
        if (current == this)
        {
            current = null;
        }
        if (OnRemoved != null)
        {
            OnRemoved(this);
        }
        Destroy(gameObject);
    }
}

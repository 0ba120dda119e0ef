/*
 * A pop-up window that can load sprites from streaming assets and opens and closes with
 * animations. Show announces MAP_WINDOW_OPEN and starts ShowByWait, which fades the mask in,
 * scales the container up and turns off map dragging once open. OnClickClose reverses this: it
 * announces MAP_WINDOW_CLOSE, reports false to the callbacks, destroys the window and restores
 * dragging. CreateAlert builds the window from the VideoShow prefab under the Canvas.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 弹出小窗口类
/// </summary>
public class VideoShowController : MonoBehaviour
{
    public static VideoShowController instance;

    public Image maskImg;

    public Transform container;

    public Image bgImg;
    public string bgPath;

    public event Action<bool> OnCallBack;

    private bool m_loadCompelete = true;

    void Awake()
    {

    }

    public void LoadOrReplaceTexByUi(string url, Action<Sprite> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplaceByUi(url, callBack));
    }

    IEnumerator LoadTextureAndReplaceByUi(string url, Action<Sprite> callBack)
    {
        // The url is appended to ResManager.streamingAssetPath exactly as given. The callback gets
        // a sprite covering the whole texture with a centered pivot, or null if the download
        // failed.
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D t2d = www.textureNonReadable;
                t2d.wrapMode = TextureWrapMode.Clamp;
                if (callBack != null)
                {
                    callBack(Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), Vector2.one * 0.5f));
                }
                t2d.name = url;
            }
            else
            {
                //The Error of www download.
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        // Disposed on both outcomes, after the callback has run.
        www.Dispose();
    }

    /// <summary>
    /// 展示窗口
    /// </summary>
    public void Show(Action<bool> callBack = null)
    {
		Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        // Zero scale hides the panel while ShowByWait waits, and the tween grows it from nothing.
        container.localScale = Vector3.zero;

        StartCoroutine(ShowByWait(callBack));
    }

    IEnumerator ShowByWait(Action<bool> callBack = null)
    {
        // Nothing in this class sets m_loadCompelete false, so this wait passes on its first
        // check.
        yield return new WaitUntil(() => m_loadCompelete == true);

        maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 0f);

        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
            {
                enabled = true;
                // Map dragging stays off from the end of the open tween until the close fade
                // finishes.
                GameManager.Instance.canDrag = false;
            });
        OnCallBack += callBack;
    }

    /// <summary>
    /// ClosedBtn 的点击事件
    /// </summary>
    public void OnClickClose()
    {
        if (enabled)
        {
            // Disabling at once makes repeat clicks do nothing, so the close sequence and
            // callbacks run a single time.
            enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button_shop_close", 1f, 0f);
            container.DOScale(0f, 0.5f).SetEase(Ease.InBack);

            maskImg.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(() =>
                {
					Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
                    // The window has no choice to report: closing answers false, as the other
                    // pop-ups' close buttons do.
                    if (OnCallBack != null)
                        OnCallBack(false);
                    // Cleared so the same subscribers cannot be invoked again.
                    OnCallBack = null;
                    Destroy(gameObject);
                    GameManager.Instance.canDrag = true;
                });
        }
    }

    public static VideoShowController CreateAlert()
    {
		RectTransform prefab = Resources.Load<RectTransform>("VideoShow");
        if (prefab)
        {
			RectTransform instance = GameObject.Instantiate<RectTransform>(prefab);
            // SetParent keeps world scale and position, so both are reset to local values after
            // parenting. Null is returned if the prefab is missing.
            instance.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            instance.localScale = Vector3.one;
            instance.localPosition = Vector3.zero;
			return instance.GetComponent<VideoShowController>();
        }
        else
        {
            return null;
        }
    }

}

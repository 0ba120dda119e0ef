/*
 * Shows a level picker. The panel slides in; choosing a level flips that level's icon to reveal a
 * randomly chosen boy or girl figure that plays a random animation and a voice line. The popup
 * then fades out and spawns a Loading object aimed at the matching scene. The component's enabled
 * flag blocks input while animations run and after a level has been picked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class LevelSelectPopup : MonoBehaviour
{
    public Image mask;
    public RectTransform container;

    public GameObject boy,girl;

    void Awake()
    {
        Color tmp = mask.color;
        tmp.a = 0;
        mask.color = tmp;
        container.anchoredPosition = new Vector2(0, 950);
    }

    /// <summary>
    /// Input stays locked until the panel finishes sliding in, after the 0.6 s delay plus 0.75 s.
    /// </summary>
    void Start()
    {
        mask.DOFade(0.5f, 0.25f);
        enabled = false;
        container.DOAnchorPosY(0, 0.75f, false).SetDelay(0.6f).SetEase(Ease.OutBack).OnComplete(() => {
            enabled = true;
        });
    }

    public void OnClickClose()
    {
        if (enabled)
        {
            enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button_pop up close", 1, 0);
            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }

    /// <summary>
    /// lv must be 0 to 3, because ShowIcon indexes a four-entry scene array with it, and container
    /// must have a child named "L" + lv.
    /// </summary>
    public void OnSelectLv(int lv)
    {

        if(enabled )
        {
            nextLv = lv;
            enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0);

            Transform icon = container.Find("L" + lv);
            StartCoroutine(ShowIcon(icon));
        }
    }

    int nextLv;

    IEnumerator ShowIcon(Transform icon)
    {
        // Random.value > 0.5 picks the boy about half the time. The figure is reparented into the
        // icon and centred there.
        Transform child = Random.value > 0.5 ? boy.transform : girl.transform;
        child.parent = icon;
        child.localPosition = Vector3.zero;
        child.localScale = Vector3.one * 100;

        // Flip effect: X scale goes to 0, the icon's Image child is removed, the figure's Animator
        // is shown, and X scale returns to 1.
        yield return icon.DOScaleX(0, 0.5f).WaitForCompletion();
        Destroy(icon.Find("Image").gameObject);

        Animator anim = icon.GetComponentInChildren<Animator>(true);
        anim.gameObject.SetActive(true);
        anim.Play("None");
        yield return icon.DOScaleX(1, 0.5f).WaitForCompletion();
        yield return new WaitForSeconds(0.1f);
        anim.enabled = true;
        // The integer Random.Range excludes its upper bound, so this plays one of anim1 to anim4.
        int animIdx = Random.Range(1, 5);
        anim.Play("anim" + animIdx);

        if(nextLv == 0)
        {
            AudioManager.Instance.PlaySoundEffect("VO/map/map bath", 1, 0);
        }else if(nextLv == 1)
        {
            AudioManager.Instance.PlaySoundEffect("VO/map/map kitchen", 1, 0);
        }else if(nextLv == 2)
        {
            AudioManager.Instance.PlaySoundEffect("VO/map/map dress up", 1, 0);
        }else if(nextLv == 3)
        {
            AudioManager.Instance.PlaySoundEffect("VO/map/map sleep", 1, 0);
        }

        yield return new WaitForSeconds(1f);

        AudioManager.Instance.PlaySoundEffect("UI/button_pop up close", 1, 0);
        container.DOScale(0, 0.5f).SetEase(Ease.InBack);
        yield return mask.DOFade(0, 0.3f).SetDelay(0.3f).WaitForCompletion();
        // Indexed by nextLv; for example, lv 2 loads Training.
        string[] lvs = { "DressUp", "MakeUp", "Training", "HairUp" };
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = lvs[nextLv];
    }

    /// <summary>
    /// Instantiates the prefab under the root object named Canvas, at the canvas origin and unit
    /// scale; does nothing if the prefab fails to load.
    /// </summary>
    public static void Show()
    {
        RectTransform rt = Resources.Load<RectTransform>("LevelSelectPopup");
        if (rt)
        {
            RectTransform info = (RectTransform)Instantiate(rt);

            info.SetParent(GameObject.Find("/Canvas").transform);
            info.localScale = Vector3.one;
            info.localPosition = Vector3.zero;
        }
    }
}

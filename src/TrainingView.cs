/*
 * Drives the training page's scene view. PreLoad sets the background, preloads cloth, makeup and
 * hair, and hides three objects. StartUp randomly plays one of two coach dialogs, and when it ends
 * CloseGuidAndNext hides the coach, walks the girl into place and opens the difficulty tip. It
 * listens for LV_FINISH while enabled, and on each physics step it shows or hides the necklace
 * slot to match whether MainRole has a necklace path.
 */
using DG.Tweening;
using UnityEngine;

public class TrainingView : CommonViewManager
{
    public GameObject hide1Obj;
    public GameObject hide2Obj;
    public GameObject hide3Obj;

    public override void PreLoad()
    {
        bgSr.sprite = ResManager.Instance.GetAsset("C19_Bg/C19_TrainingBg.png", ResManager.AssetPath.StreamingAssets).sprite;

        PreLoadByCloth();
        PreLoadByMakeUp();
        PreLoadByHairUp();

        hide1Obj.SetActive(false);
        hide2Obj.SetActive(false);
        hide3Obj.SetActive(false);
    }

    public override void StartUp()
    {
        TrainingUi tUi = TrainingController.Instance.ui;
        //教练说话
        int num = Random.Range(1, 10);
        if (num % 2 == 0)
        {
            tUi.CoatchD2(() =>
            {
                CloseGuidAndNext();
            });
        }
        else
        {
            tUi.CoatchD1(() =>
                     {
                         CloseGuidAndNext();
                     });
        }
    }

    private void CloseGuidAndNext()
    {
        TrainingUi tUi = TrainingController.Instance.ui;
        tUi.OverPlayCoatch();

        // The walk clip plays during the 3 s move to local (0, -3.38); the breath clip and the
        // difficulty tip wait until the move ends. DOKill first stops any earlier tween on the
        // parent.
        Transform tempTrans = girlArm.transform.parent;
        girlArm.GetComponent<Animator>().Play("walk");
        tempTrans.DOKill();
        tempTrans.DOLocalMove(new Vector3(0, -3.38f, 0), 3f).OnComplete(() =>
       {
           girlArm.GetComponent<Animator>().Play("breath");
           tUi.TipWindowOpen(tUi.difficultObj);
       });
    }

    private void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
    }

    private void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {

    }

    void Update()
    {
    }

    void OnEnable()
    {
        Messenger.AddListener("LV_FINISH", PlayFinishPs);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("LV_FINISH", PlayFinishPs);
    }

    public void UnlockContents()
    {

    }

    public void UnlockLevels()
    {

    }

    /// <summary>
    /// Runs on every physics step and does nothing until MainRole exists. The activeSelf checks
    /// call SetActive only when the state must change, and a missing slot is skipped.
    /// </summary>
    private void FixedUpdate()
    {
        MainRole mr = MainRole.Instance;
        if (mr == null)
        {
            return;
        }
        //项链
        Transform erhuanTrans1 = girlArm.transform.Find("slots/necklace_09/necklace_09");

        if (!string.IsNullOrEmpty(mr.neckLacePath))
        {
            if (erhuanTrans1 != null)
            {
                if (!erhuanTrans1.gameObject.activeSelf)
                {
                    erhuanTrans1.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (erhuanTrans1 != null)
            {
                if (erhuanTrans1.gameObject.activeSelf)
                {
                    erhuanTrans1.gameObject.SetActive(false);
                }
            }
        }
    }
}

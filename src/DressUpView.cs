/*
 * Dresses the girl character in the dress-up scene. Each pick handler takes the item number from
 * the clicked button's name and builds one asset path per body slot. It then swaps those slot
 * textures on girlArm and records each path on MainRole.Instance inside that slot's load callback.
 * Reset handlers put the slots back to fixed default textures or to the xxx texture, and clear or
 * overwrite the stored paths. StartUp plays the coach intro through DressUpController's UI, walks
 * the girl into place and only then opens the first selection menu. Every pick handler also calls
 * StarJudge on that UI and plays a particle effect from one of its callbacks.
 */
using UnityEngine;
using Bones2D;
using System;
using DG.Tweening;

/// <summary>
/// girlArm, bgSr, LoadTexture2DReplaceCloth, LoadOrReplaceTex, AfterTime and
/// RandomPlayAnimatorByGirl are inherited from CommonViewManager. This class supplies the slot
/// names, paths and what to do once each texture is applied.
/// </summary>
public class DressUpView : CommonViewManager
{
    /// <summary>
    /// The transform tweened into place in StartUp; animations are played on girlArm, not on this.
    /// </summary>
    public Transform girlTrans;
    /// <summary>
    /// One particle effect per item category, each played from a load callback of its pick handler;
    /// sodingPs goes with the stockings.
    /// </summary>
    public ParticleSystem clothPs;
    public ParticleSystem shoesePs;
    public ParticleSystem dressPs;
    public ParticleSystem neckLacePs;
    public ParticleSystem sodingPs;

    /// <summary>
    /// Left and right frames for three shoe states: the plain frames take the shoe_ texture, H
    /// frames the shoe_h_ texture and Q frames the fool_q_ texture. OnResetShoesClick sets all six
    /// frames to xxx.
    /// </summary>
    public SpriteFrame ShoesLFrame;
    public SpriteFrame ShoesRFrame;
    public SpriteFrame ShoesHLFrame;
    public SpriteFrame ShoesHRFrame;
    public SpriteFrame ShoesQLFrame;
    public SpriteFrame ShoesQRFrame;

    /// <summary>
    /// Texture put on the necklace slot by PreLoad and OnResetNeckLaceClick, and on every shoe
    /// frame by OnResetShoesClick.
    /// </summary>
    public Texture2D xxx;

    /// <summary>
    /// Clears the necklace before the category preloads run: the slot mesh gets xxx and
    /// neckLacePath is emptied, so neither the slot nor MainRole keeps a necklace when the scene
    /// loads.
    /// </summary>
    public override void PreLoad()
    {
        bgSr.sprite = ResManager.Instance.GetAsset("C19_Bg/C19_DressUpBg.png", ResManager.AssetPath.StreamingAssets).sprite;
        girlArm.ChangeSpriteMesh("necklace_09", xxx);
        MainRole.Instance.neckLacePath = string.Empty;
        ResetSoundCount();
        PreLoadByCloth();
        PreLoadByMakeUp();
        PreLoadByHairUp();
    }

    public override void StartUp()
    {
        // The whole walk-in waits for the coach dialog's callback, and the first selection menu is
        // opened only after the 3-second move completes.
        DressUpController.Instance.ui.CoatchD1(() =>
            {
                DressUpController.Instance.ui.OverPlayCoatch();
                girlArm.GetComponent<Animator>().Play("0019_girl_walk");
                // Stops any tween still running on girlTrans so that the new move is the only one
                // driving its local position.
                girlTrans.DOKill();
                girlTrans.DOLocalMove(new Vector3(0.33f, -3.91f, 0f), 3f).OnComplete(() =>
                    {
                        girlArm.GetComponent<Animator>().Play("breath");
                        AudioManager.Instance.PlaySoundEffect("Tools/fly");
                        DressUpController.Instance.ui.ShowFirSelect();
                    });
            });
    }

    /// <summary>
    /// Subscribes here and unsubscribes in OnDisable, so an LV_FINISH message reaches PlayFinishPs
    /// only while this view is enabled.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener("LV_FINISH", PlayFinishPs);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("LV_FINISH", PlayFinishPs);
    }

    /// <summary>
    /// The id is the text after the first underscore in the button name: a button named cloth_7
    /// gives id 7 and paths such as cloth_7.png and back_cloth_7.png. A name with no underscore
    /// gives IndexOf -1, so the whole name becomes the id.
    /// </summary>
    public void OnClothClick(GameObject ob)
    {
        RandomPlayAnimatorByGirl();
        DressUpController.Instance.ui.StarJudge();
        string id = ob.name.Substring(ob.name.IndexOf("_") + 1);
        string hClothUrl = "C19_DressUp/C19_Cloth/C19_HC/cloth_" + id + ".png";
        string bClothUrl = "C19_DressUp/C19_Cloth/C19_BC/back_cloth_" + id + ".png";
        string armLUrl = "C19_DressUp/C19_Cloth/C19_ArmL/cloth_arm_l_" + id + ".png";
        string armRUrl = "C19_DressUp/C19_Cloth/C19_ArmR/cloth_arm_r_" + id + ".png";
        string foreArmRUrl = "C19_DressUp/C19_Cloth/C19_ForeArmL/forearm_l_" + id + ".png";
        // Each slot writes its MainRole path only inside its own callback, so a path changes once
        // that slot's texture is applied; only the body_0 callback plays clothPs.
        LoadTexture2DReplaceCloth(hClothUrl, girlArm, "body_0", () => {
            MainRole.Instance.clothPath = hClothUrl;
            clothPs.Play();
        });
        LoadTexture2DReplaceCloth(bClothUrl, girlArm, "back_body", () => {
            MainRole.Instance.bClothPath = bClothUrl;
        });

        LoadTexture2DReplaceCloth(armLUrl, girlArm, "arm_l", () => {
            MainRole.Instance.armLPath = armLUrl;
        });

        LoadTexture2DReplaceCloth(armRUrl, girlArm, "arm_r", () => {
            MainRole.Instance.armRPath = armRUrl;
        });

        // forearm_l and forearm_dr both receive the same texture from the C19_ForeArmL folder, so
        // both MainRole forearm fields end up holding the same path.
        LoadTexture2DReplaceCloth(foreArmRUrl, girlArm, "forearm_l", () => {
            MainRole.Instance.forearmLPath = foreArmRUrl;
        });

        LoadTexture2DReplaceCloth(foreArmRUrl, girlArm, "forearm_dr", () => {
            MainRole.Instance.forearmRPath = foreArmRUrl;
        });
    }

    /// <summary>
    /// Loads fixed defaults: cloth 13 for body and back, 2 for both arms, 1 for both forearms. Body
    /// and back paths are emptied, but the arm and forearm paths are set to these default paths.
    /// </summary>
    public void OnResetClothClick()
    {
        string hClothUrl = "C19_DressUp/C19_Cloth/C19_HC/cloth_13.png";
        string bClothUrl = "C19_DressUp/C19_Cloth/C19_BC/back_cloth_13.png";
        string armLUrl = "C19_DressUp/C19_Cloth/C19_ArmL/cloth_arm_l_2.png";
        string armRUrl = "C19_DressUp/C19_Cloth/C19_ArmR/cloth_arm_r_2.png";
        string foreArmRUrl = "C19_DressUp/C19_Cloth/C19_ForeArmL/forearm_l_1.png";
        LoadTexture2DReplaceCloth(hClothUrl, girlArm, "body_0", () => {
            MainRole.Instance.clothPath = string.Empty;
        });
        LoadTexture2DReplaceCloth(bClothUrl, girlArm, "back_body", () => {
            MainRole.Instance.bClothPath = string.Empty;
        });
        LoadTexture2DReplaceCloth(armLUrl, girlArm, "arm_l", () => {
            MainRole.Instance.armLPath = armLUrl;
        });

        LoadTexture2DReplaceCloth(armRUrl, girlArm, "arm_r", () => {
            MainRole.Instance.armRPath = armRUrl;
        });

        LoadTexture2DReplaceCloth(foreArmRUrl, girlArm, "forearm_l", () => {
            MainRole.Instance.forearmLPath = foreArmRUrl;
        });

        LoadTexture2DReplaceCloth(foreArmRUrl, girlArm, "forearm_dr", () => {
            MainRole.Instance.forearmRPath = foreArmRUrl;
        });
    }

    /// <summary>
    /// Uses the same name-to-id rule as OnClothClick: dress_0 gets the q_ front texture and
    /// back_ass the pants_h_ texture. It plays its sound right away instead of a random girl
    /// animation.
    /// </summary>
    public void OnDressClick(GameObject ob)
    {
        AudioManager.Instance.PlaySoundEffect("Tools/dress-bd");
        DressUpController.Instance.ui.StarJudge();
        string id = ob.name.Substring(ob.name.IndexOf("_") + 1);
        string hClothUrl = "C19_DressUp/C19_Cloth/C19_HPants/q_" + id + ".png";
        string bClothUrl = "C19_DressUp/C19_Cloth/C19_BPants/pants_h_" + id + ".png";
        LoadTexture2DReplaceCloth(hClothUrl, girlArm, "dress_0", () => {
            MainRole.Instance.dressPath = hClothUrl;
            dressPs.Play();
        });
        LoadTexture2DReplaceCloth(bClothUrl, girlArm, "back_ass", () => {
            MainRole.Instance.assPath = bClothUrl;
        });
    }

    /// <summary>
    /// Loads default item 13 into both dress slots and empties each MainRole path once that slot's
    /// texture is applied.
    /// </summary>
    public void OnResetDressClick()
    {
        string hClothUrl = "C19_DressUp/C19_Cloth/C19_HPants/q_13.png";
        string bClothUrl = "C19_DressUp/C19_Cloth/C19_BPants/pants_h_13.png";
        LoadTexture2DReplaceCloth(hClothUrl, girlArm, "dress_0", () => {
            MainRole.Instance.dressPath = string.Empty;
        });
        LoadTexture2DReplaceCloth(bClothUrl, girlArm, "back_ass", () => {
            MainRole.Instance.assPath = string.Empty;
        });
    }

    /// <summary>
    /// Loads each of the three shoe textures twice, once per foot, into the matching left and right
    /// SpriteFrame. Both calls of a pair write the same MainRole path, so it does not matter which
    /// one finishes first.
    /// </summary>
    public void OnShoesClick(GameObject ob)
    {
        RandomPlayAnimatorByGirl();
        DressUpController.Instance.ui.StarJudge();
        string index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        string hClothUrl = "C19_DressUp/C19_Shoes/C19_Shoes_1/shoe_" + index + ".png";
        string bClothUrl = "C19_DressUp/C19_Shoes/C19_Shoes_2/shoe_h_" + index + ".png";
        string normalUrl = "C19_DressUp/C19_Shoes/C19_Shoes_3/fool_q_" + index + ".png";

        LoadOrReplaceTex(hClothUrl, (tt) => {
            girlArm.ChangeSpriteFrame(ShoesLFrame, tt);
            MainRole.Instance.shoesState1Path = hClothUrl;
            shoesePs.Play();
        });

        LoadOrReplaceTex(hClothUrl, (tt) => {
            girlArm.ChangeSpriteFrame(ShoesRFrame, tt);
            MainRole.Instance.shoesState1Path = hClothUrl;
        });

        LoadOrReplaceTex(bClothUrl, (tt) => {
            girlArm.ChangeSpriteFrame(ShoesHLFrame, tt);
            MainRole.Instance.shoesState2Path = bClothUrl;
        });

        LoadOrReplaceTex(bClothUrl, (tt) => {
            girlArm.ChangeSpriteFrame(ShoesHRFrame, tt);
            MainRole.Instance.shoesState2Path = bClothUrl;
        });

        // The Q frames are made active only after their texture has been applied.
        LoadOrReplaceTex(normalUrl, (tt) => {
            girlArm.ChangeSpriteFrame(ShoesQLFrame, tt);
            MainRole.Instance.shoesState3Path = normalUrl;
            ShoesQLFrame.gameObject.SetActive(true);
        });

        LoadOrReplaceTex(normalUrl, (tt) => {
            girlArm.ChangeSpriteFrame(ShoesQRFrame, tt);
            MainRole.Instance.shoesState3Path = normalUrl;
            // After 0.1 seconds the right Q frame is given the same texture a second time, on top
            // of the change made just above.
            AfterTime(0.1f, () => {
                girlArm.ChangeSpriteFrame(ShoesQRFrame, tt);
            });
            ShoesQRFrame.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Empties all three shoe paths and sets every shoe frame to xxx directly, with no load step;
    /// the Q frames keep whatever active state they had.
    /// </summary>
    public void OnResetShoesClick()
    {
        MainRole.Instance.shoesState3Path = string.Empty;
        MainRole.Instance.shoesState1Path = string.Empty;
        MainRole.Instance.shoesState2Path = string.Empty;
        girlArm.ChangeSpriteFrame(ShoesLFrame, xxx);
        girlArm.ChangeSpriteFrame(ShoesRFrame, xxx);
        girlArm.ChangeSpriteFrame(ShoesHLFrame, xxx);
        girlArm.ChangeSpriteFrame(ShoesHRFrame, xxx);
        girlArm.ChangeSpriteFrame(ShoesQLFrame, xxx);
        girlArm.ChangeSpriteFrame(ShoesQRFrame, xxx);
    }

    /// <summary>
    /// The necklace_09 slot is activated before the load so the new texture shows; the Find check
    /// skips this step when the armature has no such slot.
    /// </summary>
    public void OnNeckLaceClick(GameObject ob)
    {
        RandomPlayAnimatorByGirl();
        DressUpController.Instance.ui.StarJudge();
        string index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        string neckLaceUrl = "C19_DressUp/C19_NeckLace/necklace_" + index + ".png";
        if (girlArm.transform.Find("slots/necklace_09") != null)
        {
            girlArm.transform.Find("slots/necklace_09").gameObject.SetActive(true);
        }
        LoadTexture2DReplaceCloth(neckLaceUrl, girlArm, "necklace_09", () => {
            MainRole.Instance.neckLacePath = neckLaceUrl;
            neckLacePs.Play();
        });
    }

    /// <summary>
    /// Undoes OnNeckLaceClick: xxx goes on the slot mesh, the slot is hidden when present, and the
    /// path is emptied.
    /// </summary>
    public void OnResetNeckLaceClick()
    {
        girlArm.ChangeSpriteMesh("necklace_09", xxx);
        if (girlArm.transform.Find("slots/necklace_09") != null)
        {
            girlArm.transform.Find("slots/necklace_09").gameObject.SetActive(false);
        }
        MainRole.Instance.neckLacePath = string.Empty;
    }

    /// <summary>
    /// Leg textures from C19_LegL go to leg_dr and leg_dl, and the same index from C19_FLegL goes
    /// to the four foreleg slots. sockingPath and foreSockingPath are each written by several
    /// callbacks with the same value.
    /// </summary>
    public void OnSockingClick(GameObject ob)
    {
        RandomPlayAnimatorByGirl();
        DressUpController.Instance.ui.StarJudge();
        string index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        string socketUrl = "C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_" + index + ".png";
        LoadTexture2DReplaceCloth(socketUrl, girlArm, "leg_dr", () => {
            MainRole.Instance.sockingPath = "C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_" + index + ".png";
            sodingPs.Play();
        });
        LoadTexture2DReplaceCloth(socketUrl, girlArm, "leg_dl", () => {
            MainRole.Instance.sockingPath = "C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_" + index + ".png";
        });

        // socketUrl is reused for the foreleg load; the callbacks below build their own copies of
        // the path rather than reading this variable.
        socketUrl = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_" + index + ".png";
        LoadTexture2DReplaceCloth(socketUrl, girlArm, "back_foreleg_dr", () => {
            MainRole.Instance.foreSockingPath = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_" + index + ".png";
        });

        LoadTexture2DReplaceCloth(socketUrl, girlArm, "back_foreleg_dl", () => {
            MainRole.Instance.foreSockingPath = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_" + index + ".png";
        });

        LoadTexture2DReplaceCloth(socketUrl, girlArm, "foreleg_dl", () => {
            MainRole.Instance.foreSockingPath = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_" + index + ".png";
        });

        LoadTexture2DReplaceCloth(socketUrl, girlArm, "foreleg_dr", () => {
            MainRole.Instance.foreSockingPath = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_" + index + ".png";
        });
    }

    /// <summary>
    /// Applies default stockings number 13 to all six leg slots, and stores the default paths
    /// rather than empty ones.
    /// </summary>
    public void OnResetSockingClick()
    {
        string socketUrl = "C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_13.png";
        LoadTexture2DReplaceCloth(socketUrl, girlArm, "leg_dr", () => {
            MainRole.Instance.sockingPath = "C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_13.png";
            dressPs.Play();
        });
        LoadTexture2DReplaceCloth(socketUrl, girlArm, "leg_dl", () => {
            MainRole.Instance.sockingPath = "C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_13.png";
        });

        socketUrl = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_13.png";
        LoadTexture2DReplaceCloth(socketUrl, girlArm, "back_foreleg_dr", () => {
            MainRole.Instance.foreSockingPath = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_13.png";
        });

        LoadTexture2DReplaceCloth(socketUrl, girlArm, "back_foreleg_dl", () => {
            MainRole.Instance.foreSockingPath = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_13.png";
        });

        LoadTexture2DReplaceCloth(socketUrl, girlArm, "foreleg_dl", () => {
            MainRole.Instance.foreSockingPath = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_13.png";
        });

        LoadTexture2DReplaceCloth(socketUrl, girlArm, "foreleg_dr", () => {
            MainRole.Instance.foreSockingPath = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_13.png";
        });
    }
}

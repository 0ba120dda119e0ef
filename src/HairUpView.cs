/*
 * Runs a step-by-step hair salon scene: after dressing two armatures from the outfit saved on
 * MainRole, it walks the player through shampoo, sprinkler, blower, curler placement, the
 * rebonding tool, curler pickup, hairstyle, highlights and dye. Each tool is dragged onto a target
 * collider, and ToolDoListener raises that tool's flag in m_toolsTriggerList. On release, OnUp
 * calls every OnXChange handler, and only handlers whose flag is set act. The active step's
 * progress lives in the shared clipValue, which fills to 1 and is reset to 0 before a chain of
 * check mark, GOStar, ToolFly and UnlockStep opens the next step. Style, highlight and dye choices
 * are written to MainRole.Instance paths and hue/saturation values.
 */
using Bones2D;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HairUpView : CommonViewManager
{

    /// <summary>
    /// Panel holding the hairstyle, highlights and dye tools. It flies to (-1, -5.5) when one of
    /// those tools is dropped, and back to (0.63, -5.5) when that step completes or when curler
    /// pickup ends.
    /// </summary>
    public Transform toolsTrans;

    /// <summary>
    /// Indexed throughout in step order: 0 shampoo, 1 sprinkler, 2 blower, 3 the curler step's
    /// icon, 4 rebonding, 5 hairstyle, 6 highlights, 7 dye. LockStepByIndex uses a HairStep value
    /// directly as an index into this list.
    /// </summary>
    public List<Transform> useToolsTransList;

    /// <summary>
    /// Drop targets indexed like useToolsTransList; all five curlers test against entry 3.
    /// </summary>
    public List<Collider2D> triggerBc2dList;

    /// <summary>
    /// Five pick targets whose names OnDown matches. OnDown disables all of them on a pick and
    /// re-enables only entry saveTrans.childCount - 1, so pickup moves from the last index toward
    /// the first.
    /// </summary>
    public List<Collider2D> hairBc2dList;

    /// <summary>
    /// One flag per tool, written through a ref by ToolDoListener and cleared by the matching
    /// handler when it consumes a drop. InitTrigger creates it, so it stays null until StartUp's
    /// callback chain reaches that call.
    /// </summary>
    private bool[] m_toolsTriggerList;

    private bool[] m_hairTriggerList;

    public Armature backGirlArm;

    /// <summary>
    /// Number of the last coloured hairstyle picked, 1 by default. OnHairDyeClick builds the
    /// hc1_/hc2_/hc3_ paths from it, so the dye follows the style chosen earlier.
    /// </summary>
    private int m_cIndex = 1;

    /// <summary>
    /// Progress of whichever step is active, from 0 to 1, shown through SetProgress. Every step
    /// shares it, so each completion path sets it back to 0 before the next step starts.
    /// </summary>
    private float clipValue = 0;

    public Sprite bubbleSpr;

    /// <summary>
    /// True while the sprinkler faces left. It flips only when the tool crosses world x = 0, so the
    /// rotation is written once per crossing and not on every drag update.
    /// </summary>
    private bool m_isLeft;

    /// <summary>
    /// Hair parts flipped vertically (y scale -1) while the blower is left of x = 0. They return to
    /// scale one on the right, on release and when drying ends.
    /// </summary>
    public List<Transform> hairMirrorList;

    /// <summary>
    /// Parent for placed curlers. OnHairCurlerChange parks each curler here and OnDown takes child
    /// 0 back out, so the child count is the number still waiting to be picked up.
    /// </summary>
    public Transform saveTrans;

    /// <summary>
    /// The rebonding tool is moved onto this transform, which is shown only while the Rebonding
    /// coroutine runs.
    /// </summary>
    public Transform rebondingRootTrans;

    /// <summary>
    /// Curlers placed so far. It selects the slot (0 to 4) and the curly_hair_N animation, then
    /// increments.
    /// </summary>
    private int m_hairCurCount = 0;

    public GameObject ob1;

    public GameObject ob2;

    public SpriteRenderer wSr;

    public Sprite oldHairSpr;

    public SpriteRenderer hairIconSpr;

    public SpriteRenderer hairColorSpr;

    public Armature blackGirlArm;

    public Transform pzTrans;

    /// <summary>
    /// Its alpha follows progress: it rises to 1 as bubbles are rinsed and falls back toward 0 as
    /// the blower dries.
    /// </summary>
    public SpriteRenderer waterSr;

    public GameObject windLObj;

    public GameObject windRObj;

    /// <summary>
    /// GUID returned by PlayMusic for the looping blower sound, or empty when none plays. Checking
    /// it before PlayMusic keeps a second drag from starting a second loop.
    /// </summary>
    private string m_mId1 = string.Empty;

    /// <summary>
    /// Same role as m_mId1, for the sprinkler's looping water sound.
    /// </summary>
    private string m_Id2 = string.Empty;

    /// <summary>
    /// Each of the five curlers gets its own drag and drop listener, but all share trigger flag 3
    /// and m_sTrans.
    /// </summary>
    public Transform hairCur1Trans;

    public Transform hairCur2Trans;

    public Transform hairCur3Trans;

    public Transform hairCur4Trans;

    public Transform hairCur5Trans;

    /// <summary>
    /// The curler that last reached the curler target, written through a ref by ToolDoListener.
    /// OnHairCurlerChange moves it and clears it 1.3 s after the move ends.
    /// </summary>
    private Transform m_sTrans;

    public GameObject gzObj;

    /// <summary>
    /// Finger hint positions for the curler pickups still to do. Each entry equals one fromPos in
    /// OnDown and is removed when that curler is picked.
    /// </summary>
    private List<Vector3> m_fingerScaleList;

    public ParticleSystem hairPs;

    public ParticleSystem hhairPs;

    /// <summary>
    /// aPath1 to aPath3 are once-only flags. They gate the voice lines in OnAddBubblesChange,
    /// Rebonding and OnHeadStyleClick so each line plays only the first time.
    /// </summary>
    public bool aPath1 = false;

    public bool aPath2 = false;

    public bool aPath3 = false;

    public bool aPath4 = false;

    public bool aPath5 = false;

    /// <summary>
    /// Mesh renderers hidden when the Rebonding coroutine finishes; each one's child named h is
    /// shown in its place.
    /// </summary>
    public List<MeshRenderer> hairjuanSprList;

    /// <summary>
    /// Shown for one second when the highlights tool is dropped.
    /// </summary>
    public GameObject tmObj;

    /// <summary>
    /// Order matters here. ResetHairUp overwrites MainRole's head paths and hue/saturation values
    /// before PreLoadByHairUp runs, so from that call on they hold these defaults rather than
    /// whatever MainRole held before.
    /// </summary>
    public override void PreLoad()
    {
        bgSr.sprite = ResManager.Instance.GetAsset("C19_Bg/C19_HairBg.png",ResManager.AssetPath.StreamingAssets).sprite;
        PreLoadData();
        PreLoadByCloth();
        PreLoadByBlackCloth();
        PreLoadByMakeUp();
        ResetHairUp();
        PreLoadByHairUp();
        ResetSoundCount();
    }

    /// <summary>
    /// Five hint positions, one per curler pick target, in the same order as hairBc2dList. They
    /// must equal OnDown's fromPos literals exactly, because entries are removed by value.
    /// </summary>
    private void PreLoadData()
    {
        m_fingerScaleList = new List<Vector3>();
        m_fingerScaleList.Clear();
        m_fingerScaleList.Add(new Vector3(-1.15f, 1.46f, 0));
        m_fingerScaleList.Add(new Vector3(-0.7f, 1.78f, 0));
        m_fingerScaleList.Add(new Vector3(-0.15f, 1.98f, 0));
        m_fingerScaleList.Add(new Vector3(0.4f, 1.75f, 0));
        m_fingerScaleList.Add(new Vector3(1, 1.6f, 0));
    }

    /// <summary>
    /// 重置发型
    /// </summary>
    private void ResetHairUp()
    {
        // Skips everything when there is no MainRole instance; otherwise it writes the default
        // layer paths and sets all four hue/saturation values to 1.
        MainRole main = MainRole.Instance;
        if (main != null)
        {
            main.headStyle1Path = "C19_HairUp/C19_UI_Change_Hair/head1_hair9.png";
            main.headStyle2Path = "C19_HairUp/C19_UI_Change_Hair/head2_hair1.png";
            main.headStyle3Path = "C19_HairUp/C19_UI_Change_Hair/head3_hair1.png";
            main.headStyle12Path = "C19_HairUp/C19_UI_Change_Hair/head1_hair2.png";
            main.headStyle22Path = "C19_HairUp/C19_UI_Change_Hair/head2_hair2.png";
            main.headStyle41Path = "C19_HairUp/C19_UI_Change_Hair/head4_hair1.png";
            main.headStyle42Path = "C19_HairUp/C19_UI_Change_Hair/head4_hair2.png";
            main.headColorPath1 = "C19_HairUp/C19_HairColor/C19_HairColor1/xxxx.png";
            main.headColorPath2 = "C19_HairUp/C19_HairColor/C19_HairColor2/xxxx.png";
            main.headColorPath3 = "C19_HairUp/C19_HairColor/C19_HairColor3/xxxx.png";
            main.headS = 1;
            main.headH = 1;
            main.headColorS = 1;
            main.headColorH = 1;
        }
    }

    /// <summary>
    /// Copies the saved outfit onto blackGirlArm one slot at a time. A null or empty path leaves
    /// that slot's own art, and the stocking path is applied to both leg slots.
    /// </summary>
    private void PreLoadByBlackCloth()
    {
        MainRole main = MainRole.Instance;
        if (!string.IsNullOrEmpty(main.bClothPath))
        {
            LoadTexture2DReplaceCloth(main.bClothPath, blackGirlArm, "back_body", null);
        }

        if (!string.IsNullOrEmpty(main.armLPath))
        {
            LoadT2DReplaceFrame(main.armLPath, blackGirlArm, "arm_l", null);
        }
        if (!string.IsNullOrEmpty(main.armRPath))
        {
            LoadT2DReplaceFrame(main.armRPath, blackGirlArm, "arm_r", null);
        }
        if (!string.IsNullOrEmpty(main.forearmLPath))
        {
            LoadT2DReplaceFrame(main.forearmLPath, blackGirlArm, "forearm_l", null);
        }
        if (!string.IsNullOrEmpty(main.forearmRPath))
        {
            LoadT2DReplaceFrame(main.forearmRPath, blackGirlArm, "forearm_dr", null);
        }
        if (!string.IsNullOrEmpty(main.dressPath))
        {
            LoadT2DReplaceFrame(main.dressPath, blackGirlArm, "dress_0", null);
        }
        if (!string.IsNullOrEmpty(main.assPath))
        {
            LoadT2DReplaceFrame(main.assPath, blackGirlArm, "back_ass", null);
        }
        if (!string.IsNullOrEmpty(main.sockingPath))
        {
            LoadT2DReplaceFrame(main.sockingPath, blackGirlArm, "leg_dr", null);
            LoadT2DReplaceFrame(main.sockingPath, blackGirlArm, "leg_dl", null);
        }
    }

    /// <summary>
    /// Runs as nested callbacks in this order: coach dialogue, body slide, tool panel flight, then
    /// the setup calls. Nothing is draggable until the last callback runs.
    /// </summary>
    public override void StartUp()
    {
        HairUpController.Instance.ui.CoatchD1(() =>
        {
            HairUpController.Instance.ui.OverPlayCoatch();
            Transform bodyTrans = backGirlArm.transform.parent;
            // The body slides to y -1.05 over 1 s before the tools arrive.
            bodyTrans.DOLocalMove(new Vector3(0, -1.05f, 0), 1f).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect("Tools/fly");
                ToolFly(pzTrans, Vector3.zero, () =>
                {
                    // The finger hint points the player at the first tool.
                    FingerPToPByOne(new Vector3(-1f, -2.55f, 0), new Vector3(0.28f, 1.27f, 0), true);
                    // Unlocks every tool, then relocks the one at the Sprinkler index and all
                    // later ones, leaving earlier tools usable.
                    LockStep(HairStep.Sprinkler);
                    // Must run before any drag can fire the listeners below, because their
                    // callbacks index m_toolsTriggerList when they run.
                    InitTrigger();
                    ToolDragListener();
                    ToolListener();
                });
            });
        });
    }

    /// <summary>
    /// Adding here and removing in OnDisable keeps a re-enabled view from holding duplicate
    /// listeners.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener("LV_FINISH", PlayFinishPs);
        Messenger.AddListener("EVENT_POPUP", FingerAbout);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("LV_FINISH", PlayFinishPs);
        Messenger.RemoveListener("EVENT_POPUP", FingerAbout);
    }

    private void FingerAbout()
    {
        // Its tweens are killed first so nothing keeps animating the hint after it is hidden.
        finger.DOKill();
        finger.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every release calls all five handlers, and each returns unless its own trigger flag (and,
    /// for curlers, m_sTrans) is set. The blower is not here, because it advances during dragging
    /// through OnBlowerChange.
    /// </summary>
    private void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        OnHairCurlerChange();
        OnRebondingChange();
        OnHeadStyleChange();
        OnHighLightsChange();
        OnHairDyeChange();
    }

    private void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        // Presses on nothing, and on anything whose name lacks hair, are ignored.
        if (null == evt.pressObject)
        {
            return;
        }
        string name = evt.pressObject.name;
        if (!name.Contains("hair"))
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
        finger.DOKill();
        finger.gameObject.SetActive(false);
        // All pick targets stay disabled during the 1 s move, so a second pick cannot start until
        // the completion callback enables the next one.
        foreach (Collider2D bc2d in hairBc2dList)
        {
            bc2d.enabled = false;
        }
        Vector3 fromPos = Vector3.zero;
        Vector3 toPos = Vector3.zero;
        Vector3 angles = Vector3.zero;
        string animName = string.Empty;
        // The pressed name selects the start point, end pose and animation. Example: hair3Bc2d
        // places the curler at (-0.15, 1.98), moves it to (0, -0.08) and turns it -38 degrees. An
        // unlisted name leaves every value zero and animName empty.
        switch (name)
        {
            case "hair1Bc2d":
                fromPos = new Vector3(-1.15f, 1.46f, 0);
                toPos = new Vector3(0, -0.12f, 0);
                angles = Vector3.zero;
                animName = "b_curly_hair_0";
                break;
            case "hair2Bc2d":
                fromPos = new Vector3(-0.7f, 1.78f, 0);
                toPos = Vector3.zero;
                angles = Vector3.zero;
                animName = "b_curly_hair_1";
                break;
            case "hair3Bc2d":
                fromPos = new Vector3(-0.15f, 1.98f, 0);
                toPos = new Vector3(0, -0.08f, 0);
                angles = new Vector3(0, 0, -38);
                animName = "b_curly_hair_2";
                break;
            case "hair4Bc2d":
                fromPos = new Vector3(0.4f, 1.75f, 0);
                toPos = new Vector3(-0.35f, -0.12f, 0);
                angles = new Vector3(0, 0, 52);
                animName = "b_curly_hair_3";
                break;
            case "hair5Bc2d":
                fromPos = new Vector3(1f, 1.6f, 0);
                toPos = new Vector3(0, -0.28f, 0);
                angles = Vector3.zero;
                animName = "b_curly_hair_4";
                break;
        }
        // Find returns Vector3.zero when nothing matches, and zero is not in the list, so an
        // unknown name removes nothing.
        m_fingerScaleList.Remove(m_fingerScaleList.Find(t => t == fromPos));
        evt.pressObject.transform.parent.gameObject.SetActive(false);
        if (saveTrans.childCount > 0)
        {
            // Reparenting child 0 away lowers saveTrans.childCount by one, and the completion test
            // below relies on that count.
            Transform targetTrans = saveTrans.GetChild(0);
            targetTrans.localPosition = fromPos;
            targetTrans.gameObject.SetActive(true);
            targetTrans.parent = pzTrans.Find("pz3Tool/HaircurlerTool");
            blackGirlArm.GetComponent<Animator>().Play(animName);
            targetTrans.transform.DOLocalMove(toPos, 1f);
            targetTrans.transform.DOLocalRotate(angles, 1f).OnComplete(() =>
            {
                targetTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                // When no parked curlers remain, the curler step is marked done. The chain then
                // runs the star, the panel flight to x 24, the background change and the tools
                // panel flight in.
                if (saveTrans.childCount <= 0)
                {
                    pzTrans.Find("pz3Tool/HaircurlerTool/RightSpr").gameObject.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Tools/gou");
                    HairUpUi ui = HairUpController.Instance.ui;
                    ui.GOStar(()=> {
                        AudioManager.Instance.PlaySoundEffect("Tools/fly");
                        ToolFly(pzTrans, new Vector3(24, 0, 0), () =>
                         {
                             wSr.gameObject.SetActive(true);
                             BgChangeAni(ob1, ob2, wSr, () =>
                             {
                                 wSr.gameObject.SetActive(false);
                                 AudioManager.Instance.PlaySoundEffect("Tools/fly");
                                 ToolFly(toolsTrans, new Vector3(0.63f, -5.5f, 0), () =>
                                 {
                                     AudioManager.Instance.PlaySoundEffect("Tools/hair6");
                                     ui.ShowStarProgress(true);
                                 });
                             });
                         });
                    });
                   
                }
                else
                {
                    // Example: with five parked, the first pick leaves four, so hairBc2dList[3]
                    // and hint entry 3 are enabled. The hint list also shrank by one, so its index
                    // keeps matching the collider.
                    if (saveTrans.childCount - 1 >= 0)
                    {
                        hairBc2dList[saveTrans.childCount - 1].enabled = true;
                        FingerScaleByOne(m_fingerScaleList[saveTrans.childCount - 1], true);
                    }
                }
            });
        }
    }

    /// <summary>
    /// curStep is the step being opened and sr its tool's sprite; nextStep is the first step that
    /// stays locked. If the check mark stepDoneName under rootTrans is active, it plays the opening
    /// effect and then locks from nextStep, or unlocks all tools when nextStep is None. If the
    /// check mark is not active, it relocks from curStep.
    /// </summary>
    private void UnlockStep(Transform rootTrans, string stepDoneName, SpriteRenderer sr, HairStep curStep, HairStep nextStep = HairStep.None)
    {
        bool isStepDown = rootTrans.Find(stepDoneName).gameObject.activeSelf;
        if (isStepDown)
        {
            ParticleSystem ps = sr.transform.parent.GetComponent<ParticleSystem>();
            // A white tint means the step was already opened, so the particles, squash and hint
            // play only once per step.
            if (ps != null && sr.color != Color.white)
            {
                ps.Play();
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
                // Example: a parent scale of 0.5 goes to (0.55, 0.45) in 0.15 s, then (0.45, 0.55)
                // in 0.2 s, then back to 0.5 in 0.15 s. Only y is read, so a non-uniform parent
                // ends up uniform.
                float scale = sr.transform.parent.localScale.y;
                Sequence mySequence = DOTween.Sequence();
                mySequence.Append(sr.transform.parent.DOScale(new Vector3(scale + 0.05f, scale - 0.05f, 1), 0.15f));
                mySequence.Append(sr.transform.parent.DOScale(new Vector3(scale - 0.05f, scale + 0.05f, 1), 0.2f));
                mySequence.Append(sr.transform.parent.DOScale(new Vector3(scale, scale, 1), 0.15f));
                mySequence.Play();
                mySequence.OnComplete(() =>
                {
                    switch (curStep)
                    {
                        case HairStep.Sprinkler:
                            FingerPToPByOne(new Vector3(1.7f, -2.3f, 0), new Vector3(0.2f, 1, 0), true);
                            sr.color = Color.white;
                            AudioManager.Instance.PlaySoundEffect("Tools/Wash my hair");
                            break;
                        case HairStep.Blower:
                            FingerPToPByOne(new Vector3(-1f, -2.55f, 0), new Vector3(0.28f, 1.27f, 0), true);
                            sr.color = Color.white;
                            break;
                        case HairStep.HairCurler:
                            FingerPToPByOne(new Vector3(1.7f, -2.3f, 0), new Vector3(0.2f, 1, 0), true);
                            // For the curler step, the tint, collider and drag are switched on for
                            // every child of the icon's parent, not only for the icon.
                            Transform trans = sr.transform.parent;
                            int iCount = trans.childCount;
                            for (int i = 0; i < iCount; i++)
                            {
                                Transform itemTrans = trans.GetChild(i);
                                itemTrans.GetComponent<SpriteRenderer>().color = Color.white;
                                BoxCollider2D bc2d = itemTrans.GetComponent<BoxCollider2D>();
                                if (bc2d != null)
                                {
                                    bc2d.enabled = true;
                                }
                                SpriteDrag sDrag = itemTrans.GetComponent<SpriteDrag>();
                                if (sDrag != null)
                                {
                                    sDrag.enabled = true;
                                }
                            }
                            AudioManager.Instance.PlaySoundEffect("Tools/hair4");
                            break;
                        case HairStep.Rebonding:
                            FingerPToPByOne(new Vector3(0.35f, -2.3f, 0), new Vector3(0.2f, 1, 0), true);
                            sr.color = Color.white;
                            break;
                        case HairStep.HeadStyle:
                            sr.color = Color.white;
                            break;
                        case HairStep.HighLights:
                            AudioManager.Instance.PlaySoundEffect("Tools/I want some highlights in my hair");
                            sr.color = Color.white;
                            break;
                        case HairStep.HairDye:
                            AudioManager.Instance.PlaySoundEffect("Tools/hair8");
                            sr.color = Color.white;
                            break;
                    }
                });
            }
            // This lock runs immediately and does not wait for the 0.5 s effect to finish.
            if (nextStep != HairStep.None)
            {
                LockStep(nextStep);
            }
            else
            {
                UnLockTools(useToolsTransList);
            }
        }
        else
        {
            LockStep(curStep);
        }
    }

    /// <summary>
    /// 锁住指定步骤
    /// </summary>
    private void LockStep(HairStep step)
    {
        UnLockTools(useToolsTransList);
        LockStepByIndex((int)step);
    }

    private void LockStepByIndex(int index)
    {
        // Locks the tool at index and every later one. A missing list or an out-of-range index
        // locks nothing, and LockStep has already unlocked all tools before this runs.
        if (null == useToolsTransList)
        {
            return;
        }
        if (index < 0 || index >= useToolsTransList.Count)
        {
            return;
        }
        for (int i = index; i < useToolsTransList.Count; i++)
        {
            LockToolsOnlyOne(useToolsTransList[i]);
        }
    }

    private void InitTrigger()
    {
        // With a null or empty tool list both arrays stay null; otherwise it builds all-false
        // flags, one per tool plus five for hair.
        if (null == useToolsTransList)
        {
            return;
        }
        if (useToolsTransList.Count <= 0)
        {
            return;
        }
        m_toolsTriggerList = new bool[useToolsTransList.Count];
        for (int i = 0; i < m_toolsTriggerList.Length; i++)
        {
            m_toolsTriggerList[i] = false;
        }
        m_hairTriggerList = new bool[5];
        for (int i = 0; i < m_hairTriggerList.Length; i++)
        {
            m_hairTriggerList[i] = false;
        }
    }

    //挂监听
    private void ToolListener()
    {
        // Shared dummy ref target for the non-curler tools. Only the curlers need to report which
        // transform hit the target.
        Transform tt = null;
        //洗发水
        ToolAddListener(useToolsTransList[0], (t) =>
        {
            ToolDoListener(t, triggerBc2dList[0].transform, "ShampooBc2d", ref m_toolsTriggerList[0],ref tt);
        });
        //喷水器
        ToolAddListener(useToolsTransList[1], (t) =>
        {
            ToolDoListener(t, triggerBc2dList[1].transform, "SprinklerBc2d", ref m_toolsTriggerList[1], ref tt);
        });
        //吹风机
        ToolAddListener(useToolsTransList[2], (t) =>
        {
            // The blower tests its child BlowerTriggerPos instead of its own pivot.
            ToolDoListener(t.Find("BlowerTriggerPos"), triggerBc2dList[2].transform, "BlowerBc2d", ref m_toolsTriggerList[2], ref tt);
        });
        //烫发夹
        ToolAddListener(hairCur1Trans, (t) =>
        {
            // All five curlers write flag 3 and m_sTrans, so the last curler to reach the target
            // is the one OnHairCurlerChange moves.
            ToolDoListener(t, triggerBc2dList[3].transform, "HairCurlerBc2d", ref m_toolsTriggerList[3], ref m_sTrans);
        });
        ToolAddListener(hairCur2Trans, (t) =>
        {
            ToolDoListener(t, triggerBc2dList[3].transform, "HairCurlerBc2d", ref m_toolsTriggerList[3], ref m_sTrans);
        });
        ToolAddListener(hairCur3Trans, (t) =>
        {
            ToolDoListener(t, triggerBc2dList[3].transform, "HairCurlerBc2d", ref m_toolsTriggerList[3], ref m_sTrans);
        });
        ToolAddListener(hairCur4Trans, (t) =>
        {
            ToolDoListener(t, triggerBc2dList[3].transform, "HairCurlerBc2d", ref m_toolsTriggerList[3], ref m_sTrans);
        });
        ToolAddListener(hairCur5Trans, (t) =>
        {
            ToolDoListener(t, triggerBc2dList[3].transform, "HairCurlerBc2d", ref m_toolsTriggerList[3], ref m_sTrans);
        });
        //卷发桶
        ToolAddListener(useToolsTransList[4], (t) =>
        {
            ToolDoListener(t, triggerBc2dList[4].transform, "RebondingBc2d", ref m_toolsTriggerList[4], ref tt);
        });
        //发株选择
        ToolAddListener(useToolsTransList[5], (t) =>
        {
            ToolDoListener(t, triggerBc2dList[5].transform, "HeadStyleBc2d", ref m_toolsTriggerList[5], ref tt);
        });
        //挑染
        ToolAddListener(useToolsTransList[6], (t) =>
        {
            ToolDoListener(t, triggerBc2dList[6].transform, "HighLightsBc2d", ref m_toolsTriggerList[6], ref tt);
        });
        //染发剂
        ToolAddListener(useToolsTransList[7], (t) =>
        {
            ToolDoListener(t, triggerBc2dList[7].transform, "HairDyeBc2d", ref m_toolsTriggerList[7], ref tt);
        });
    }

    private void ToolDragListener()
    {
        // Registers each tool's drag behaviour in step order; drop detection is registered
        // separately in ToolListener.
        ShampooToolListener();
        SprinklerToolListener();
        BlowerToolListener();
        HairCurlerToolListener();
        RebondingToolListener();
        HairstyleToolListener();
        HighlightsToolListener();
        HairDyeToolListener();
    }

    //洗发水
    private void ShampooToolListener()
    {
        // The first callback shows the bar at the current clipValue and hides the hint. The second
        // hides the bar and reruns UnlockStep, which relocks from Sprinkler while the shampoo
        // check mark is still off.
        LocalByDifOne(useToolsTransList, useToolsTransList[0], () =>
        {
            HairUpController.Instance.ui.ShowProgress(true);
            HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
            finger.DOKill();
            finger.gameObject.SetActive(false);
        }, () =>
        {
            HairUpController.Instance.ui.ShowProgress(false);
            UnlockStep(pzTrans.Find("pz1Tool"), "ShampooTool/RightSpr", useToolsTransList[1].GetComponent<SpriteRenderer>(), HairStep.Sprinkler, HairStep.Blower);
        });
    }

    //喷水器
    private void SprinklerToolListener()
    {
        LocalByDifOne(useToolsTransList, useToolsTransList[1], () =>
        {
            // A loop starts only when none is recorded; the water line and particles are shown
            // while the sprinkler is held.
            if (string.IsNullOrEmpty(m_Id2))
            {
                m_Id2 = AudioManager.Instance.PlayMusic("Tools/water", 1, true);
            }
            finger.DOKill();
            finger.gameObject.SetActive(false);
            m_isLeft = true;
            HairUpController.Instance.ui.ShowProgress(true);
            HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
            Transform trans = useToolsTransList[1];
            trans.Find("lineObj").gameObject.SetActive(true);
            trans.Find("ps").GetComponent<ParticleSystem>().Play();
        }, () =>
        {
            // The loop stops only if one is running, and the GUID is cleared so the next drag can
            // start a new one.
            if (!string.IsNullOrEmpty(m_Id2))
            {
                AudioManager.Instance.StopMusicByGUID(m_Id2);
                m_Id2 = string.Empty;
            }
            m_isLeft = true;
            HairUpController.Instance.ui.ShowProgress(false);
            Transform trans = useToolsTransList[1];
            trans.Find("lineObj").gameObject.SetActive(false);
            trans.Find("ps").GetComponent<ParticleSystem>().Stop();
            UnlockStep(pzTrans.Find("pz1Tool"), "SprinklerTool/RightSpr", useToolsTransList[2].GetComponent<SpriteRenderer>(), HairStep.Blower, HairStep.HairCurler);
        }, ()=> {
            finger.DOKill();
            finger.gameObject.SetActive(false);
            Transform trans = useToolsTransList[1];
            // Turns the sprinkler to face the side of the screen it is on. Using m_isLeft means
            // the rotation is set only on the update that crosses x = 0.
            if (m_isLeft)
            {
                if (trans.position.x > 0)
                {
                    trans.localEulerAngles = new Vector3(0, 180, 0);
                    m_isLeft = false;
                }
            }
            else
            {
                if (trans.position.x < 0)
                {
                    trans.localEulerAngles = Vector3.zero;
                    m_isLeft = true;
                }
            }
        });
    }

    //吹风机
    private void BlowerToolListener()
    {
        LocalByDifOne(useToolsTransList, useToolsTransList[2], () =>
        {
            finger.DOKill();
            finger.gameObject.SetActive(false);
            if (string.IsNullOrEmpty(m_mId1))
            {
                m_mId1 = AudioManager.Instance.PlayMusic("Tools/dry", 1, true);
            }
            Transform trans = useToolsTransList[2];
            HairUpController.Instance.ui.ShowProgress(true);
            HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
        }, () =>
        {
            // On release, both wind objects are hidden, the loop is stopped, the hair is unflipped
            // and the armature returns to daiji.
            windRObj.SetActive(false);
            windLObj.SetActive(false);
            if (!string.IsNullOrEmpty(m_mId1))
            {
                AudioManager.Instance.StopMusicByGUID(m_mId1);
                m_mId1 = string.Empty;
            }
            foreach (Transform trans in hairMirrorList)
            {
                trans.transform.localScale = Vector3.one;
            }
            backGirlArm.GetComponent<Animator>().Play("daiji");
            HairUpController.Instance.ui.ShowProgress(false);
            UnlockStep(pzTrans.Find("pz2Tool"), "BlowerTool/RightSpr", useToolsTransList[3].GetComponent<SpriteRenderer>(), HairStep.HairCurler, HairStep.Rebonding);
        }, ()=> {
            Transform trans = useToolsTransList[2];
            // Shows the wind object on the blower's side and tilts the blower -28 degrees,
            // mirrored on the left. At exactly x = 0 neither branch runs, but drying still
            // advances.
            if (trans.position.x < 0)
            {
                if (!windLObj.activeSelf)
                {
                    windLObj.SetActive(true);
                }
                if (windRObj.activeSelf)
                {
                    windRObj.SetActive(false);
                }
                trans.localEulerAngles = new Vector3(0, 180, -28);
            }
            else if (trans.position.x > 0)
            {
                if (!windRObj.activeSelf)
                {
                    windRObj.SetActive(true);
                }
                if (windLObj.activeSelf)
                {
                    windLObj.SetActive(false);
                }
                trans.localEulerAngles = new Vector3(0, 0, -28);
            }
            OnBlowerChange();
        });
    }

    //烫发夹
    private void HairCurlerToolListener()
    {
        DragLister(hairCur1Trans);
        DragLister(hairCur2Trans);
        DragLister(hairCur3Trans);
        DragLister(hairCur4Trans);
        DragLister(hairCur5Trans);
    }

    //卷发桶
    private void RebondingToolListener()
    {
        // The first callback shows the bar and gzObj; the second hides them and relocks from
        // HeadStyle until the rebonding check mark is on.
        LocalByDifOne(useToolsTransList, useToolsTransList[4], () =>
        {
            HairUpController.Instance.ui.ShowProgress(true);
            HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
            gzObj.SetActive(true);
        }, () =>
        {
            gzObj.SetActive(false);
            HairUpController.Instance.ui.ShowProgress(false);
            UnlockStep(pzTrans.Find("pz3Tool"), "RebondingTool/RightSpr", useToolsTransList[5].GetComponent<SpriteRenderer>(), HairStep.HeadStyle, HairStep.HighLights);
        }, () =>
        {
            finger.DOKill();
            finger.gameObject.SetActive(false);
        });
    }

    //发株选择
    private void HairstyleToolListener()
    {
        LocalByDifOne(useToolsTransList, useToolsTransList[5], () =>
        {
        }, () =>
        {
            // Relocks from HighLights until the hairstyle check mark is on; once it is on, HairDye
            // stays locked.
            UnlockStep(toolsTrans, "HairstyleTool/RightSpr", useToolsTransList[6].GetComponent<SpriteRenderer>(), HairStep.HighLights,HairStep.HairDye);
        });
    }

    //挑染
    private void HighlightsToolListener()
    {
        LocalByDifOne(useToolsTransList, useToolsTransList[6], () =>
        {
        }, () =>
        {
            UnlockStep(toolsTrans, "HighlightsTool/RightSpr", useToolsTransList[7].GetComponent<SpriteRenderer>(), HairStep.HairDye);
        });
    }

    //染发剂
    private void HairDyeToolListener()
    {
        LocalByDifOne(useToolsTransList, useToolsTransList[7], () =>
        {
        }, () => { UnLockTools(useToolsTransList); });
    }

    public void OnAddBubblesChange(GameObject ob)
    {
        // Ignores objects without SpriteAddBubbleTool. Otherwise it mirrors that tool's progress
        // into clipValue, and at 1 it turns the shampoo into a bubble and hands the bubble tool to
        // the sprinkler.
        SpriteAddBubbleTool sabt = ob.GetComponent<SpriteAddBubbleTool>();
        if (sabt == null)
        {
            return;
        }
        // The voice line plays on the first change of progress, and aPath1 keeps it from
        // repeating.
        if (clipValue != sabt.progress && !aPath1)
        {
            aPath1 = true;
            AudioManager.Instance.PlaySoundEffect("Tools/hair1");
        }
        clipValue = sabt.progress;
        HairUpController.Instance.ui.SetProgress(clipValue, "Tools/pp");
        if (clipValue >= 1)
        {
            Transform targetTrans = useToolsTransList[0];
            // The completion block runs only while the shampoo still has a BoxCollider2D, and
            // RemoveSdAndBc2d is the first call inside it.
            if (targetTrans.GetComponent<BoxCollider2D>() != null)
            {
                RemoveSdAndBc2d(targetTrans);
                SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
                sr.sprite = bubbleSpr;
                targetTrans.localScale = Vector3.one * 0.5f;
                targetTrans.DOKill();
                targetTrans.DOLocalMove(Vector3.zero, 1f).OnComplete(() =>
                {
                    if (sr != null)
                    {
                        sr.sortingOrder = 33;
                    }
                    pzTrans.Find("pz1Tool/ShampooTool/RightSpr").gameObject.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Tools/gou");
                    HairUpUi ui = HairUpController.Instance.ui;
                    SpriteRemoveBubbleTool srbt = useToolsTransList[1].GetComponent<SpriteRemoveBubbleTool>();
                    srbt.bubbleTool = sabt;
                    // Subscribed only here, after shampooing ends, so rinse progress cannot reach
                    // OnRemoveBullesChange any earlier.
                    srbt.onProgress += OnRemoveBullesChange;
                    ui.GOStar(()=> {
                        UnlockStep(pzTrans.Find("pz1Tool"), "ShampooTool/RightSpr", useToolsTransList[1].GetComponent<SpriteRenderer>(), HairStep.Sprinkler, HairStep.Blower);
                        clipValue = 0;
                        HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
                    });
                   
                });
            }

        }
    }

    public void OnRemoveBullesChange(float value)
    {
        // Receives rinse progress from the sprinkler's remover. It is clamped to 1 before becoming
        // waterSr's alpha, so 0.4 gives alpha 0.4 and the wet overlay fades in as bubbles go.
        clipValue = value;
        HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
        if (clipValue >= 1)
        {
            clipValue = 1f;
        }
        waterSr.color = new Color(1, 1, 1, clipValue);
        if (clipValue >= 1)
        {
            // Reset before the collider test, so the bar shows 0 from here on.
            clipValue = 0;
            Transform targetTrans = useToolsTransList[1];
            if (targetTrans.GetComponent<BoxCollider2D>() != null)
            {
                RemoveSdAndBc2d(targetTrans);
                // Destroying the remover stops further progress events for this step.
                Destroy(targetTrans.GetComponent<SpriteRemoveBubbleTool>());
                if (!string.IsNullOrEmpty(m_Id2))
                {
                    AudioManager.Instance.StopMusicByGUID(m_Id2);
                    m_Id2 = string.Empty;
                }
                targetTrans.localEulerAngles = Vector3.zero;
                targetTrans.DOKill();
                targetTrans.Find("ps").GetComponent<ParticleSystem>().Stop();
                SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.sortingOrder = 33;
                }
                // After 0.5 s the water line is hidden, the check mark is shown and the star
                // plays. The panel then flies to x 8 and UnlockStep opens the blower.
                AfterTime(0.5f, () =>
                {
                    targetTrans.Find("lineObj").gameObject.SetActive(false);
                    pzTrans.Find("pz1Tool/SprinklerTool/RightSpr").gameObject.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Tools/gou");
                    HairUpUi ui = HairUpController.Instance.ui;
                    ui.GOStar(()=> {
                        AudioManager.Instance.PlaySoundEffect("Tools/fly");
                        ToolFly(pzTrans, new Vector3(8, 0, 0), () =>
                        {
                            UnlockStep(pzTrans.Find("pz1Tool"), "SprinklerTool/RightSpr", useToolsTransList[2].GetComponent<SpriteRenderer>(), HairStep.Blower, HairStep.HairCurler);
                            HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
                        });
                    });
                   
                });
            }
        }
    }

    /// <summary>
    /// 吹风机
    /// </summary>
    public void OnBlowerChange()
    {
        // Called on every blower drag update. While flag 2 is set, each call adds 0.003, so about
        // 334 updates dry the hair. Without the flag it only returns the armature to daiji.
        Transform targetTrans = useToolsTransList[2];
        if (m_toolsTriggerList[2] && targetTrans != null)
        {
            clipValue += 0.003f;
            // The hair faces the blower's side: unflipped on the right and flipped on y on the
            // left.
            if (targetTrans.position.x > 0)
            {
                foreach (Transform trans in hairMirrorList)
                {
                    trans.transform.localScale = Vector3.one;
                }
            }
            else if (targetTrans.position.x < 0)
            {
                foreach (Transform trans in hairMirrorList)
                {
                    trans.transform.localScale = new Vector3(1, -1, 1);
                }
            }
            int aniHash = Animator.StringToHash("blow_hair");
            // The state hash is compared so Play is called only when another state is current.
            if (backGirlArm.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash != aniHash)
            {
                backGirlArm.GetComponent<Animator>().Play("blow_hair");
            }
            HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
            if (clipValue >= 1)
            {
                clipValue = 1f;
            }
            // The alpha runs opposite to the rinse: progress 0.25 leaves alpha 0.75.
            waterSr.color = new Color(1, 1, 1, 1 - clipValue);
            if (clipValue >= 1)
            {
                hairPs.Play();
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
                foreach (Transform trans in hairMirrorList)
                {
                    trans.transform.localScale = Vector3.one;
                }
                backGirlArm.GetComponent<Animator>().Play("daiji");
                clipValue = 0;
                // The completion block runs only while the blower still has a BoxCollider2D. It
                // hides the wind, stops the loop, parks the blower at half scale and then opens
                // the curlers.
                if (targetTrans.GetComponent<BoxCollider2D>() != null)
                {
                    RemoveSdAndBc2d(targetTrans);
                    windRObj.SetActive(false);
                    windLObj.SetActive(false);
                    if (!string.IsNullOrEmpty(m_mId1))
                    {
                        AudioManager.Instance.StopMusicByGUID(m_mId1);
                        m_mId1 = string.Empty;
                    }
                    targetTrans.Find("BlowerTriggerPos").gameObject.SetActive(false);
                    targetTrans.localEulerAngles = new Vector3(0, 0, 28);
                    targetTrans.DOKill();
                    targetTrans.localScale = Vector3.one * 0.5f;
                    targetTrans.localEulerAngles = Vector3.zero;
                    targetTrans.DOLocalMove(Vector3.zero, 1f).OnComplete(() =>
                    {
                        SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
                        if (sr != null)
                        {
                            sr.sortingOrder = 33;
                        }
                        pzTrans.Find("pz2Tool/BlowerTool/RightSpr").gameObject.SetActive(true);
                        AudioManager.Instance.PlaySoundEffect("Tools/gou");
                        HairUpUi ui = HairUpController.Instance.ui;
                        ui.GOStar(()=> {
                            UnlockStep(pzTrans.Find("pz2Tool"), "BlowerTool/RightSpr", useToolsTransList[3].GetComponent<SpriteRenderer>(), HairStep.HairCurler, HairStep.Rebonding);
                            HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
                        });
                    });
                }
            }
        }
        else
        {
            int aniHash = Animator.StringToHash("daiji");
            if (backGirlArm.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash != aniHash)
            {
                backGirlArm.GetComponent<Animator>().Play("daiji");
            }
        }
    }

    /// <summary>
    /// 烫发夹
    /// </summary>
    public void OnHairCurlerChange()
    {
        Transform targetTrans = m_sTrans;
        // Consumes a curler drop. Flag 3 is cleared at once, and the curler is parked under
        // saveTrans and moved to slot m_hairCurCount.
        if (m_sTrans != null && m_toolsTriggerList[3])
        {
            m_toolsTriggerList[3] = false;
            RemoveSdAndBc2d(targetTrans);
            targetTrans.parent = saveTrans;
            Vector3 toPos = Vector3.zero;
            // Slots run left to right at y -0.2, so 0 gives x -1.2 and 4 gives x 1.2. A count
            // above 4 leaves toPos at zero.
            switch (m_hairCurCount)
            {
                case 0:
                    toPos = new Vector3(-1.2f, -0.2f, 0);
                    break;
                case 1:
                    toPos = new Vector3(-0.7f, -0.2f, 0);
                    break;
                case 2:
                    toPos = new Vector3(-0.15f, -0.2f, 0);
                    break;
                case 3:
                    toPos = new Vector3(0.45f, -0.2f, 0);
                    break;
                case 4:
                    toPos = new Vector3(1.2f, -0.2f, 0);
                    break;
            }
            targetTrans.DOKill();
            AudioManager.Instance.PlaySoundEffect("Tools/pc");
            targetTrans.DOLocalMove(toPos, 1f).OnComplete(() =>
            {
                targetTrans.gameObject.SetActive(false);
                blackGirlArm.GetComponent<Animator>().Play("curly_hair_" + m_hairCurCount);
                m_hairCurCount++;
                // Five placements of 0.2 each bring progress to 1. The 1.3 s wait lets the
                // curly_hair animation play before the check.
                clipValue += 0.2f;
                AfterTime(1.3f, () =>
                {
                    if (clipValue >= 1)
                    {
                        clipValue = 0;
                        pzTrans.Find("pz2Tool/HaircurlerTool/RightSpr").gameObject.SetActive(true);
                        HairUpUi ui = HairUpController.Instance.ui;
                        ui.GOStar(()=> {
                            AudioManager.Instance.PlaySoundEffect("Tools/fly");
                            ToolFly(pzTrans, new Vector3(16, 0, 0), () =>
                            {
                                UnlockStep(pzTrans.Find("pz2Tool"), "HaircurlerTool/RightSpr", useToolsTransList[4].GetComponent<SpriteRenderer>(), HairStep.Rebonding, HairStep.HeadStyle);
                                HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
                            });
                        });
                        
                    }
                    // Cleared after the wait on every placement, whether or not the step
                    // completed.
                    m_sTrans = null;
                });
            });
        }
    }

    /// <summary>
    /// 卷发桶
    /// </summary>
    private void OnRebondingChange()
    { 
        // Consumes the rebonding drop. The tool moves onto rebondingRootTrans and turns invisible
        // while the Rebonding coroutine fills progress, then returns home and starts curler
        // pickup.
        Transform targetTrans = useToolsTransList[4];
        if (m_toolsTriggerList[4] && targetTrans != null)
        {
            m_toolsTriggerList[4] = false;
            RemoveSdAndBc2d(targetTrans);
            // Reparenting to rebondingRootTrans's parent first puts both in the same space, so a
            // move to its localPosition lands the tool exactly on it.
            targetTrans.parent = rebondingRootTrans.parent;
            targetTrans.DOKill();
            targetTrans.DOLocalMove(rebondingRootTrans.localPosition, 1f).OnComplete(() =>
            {
                // Assigning Transform.parent keeps the world position, so the tool stays where it
                // landed.
                targetTrans.parent = pzTrans.Find("pz3Tool/RebondingTool");
                rebondingRootTrans.gameObject.SetActive(true);
                // gzObj is sent behind (-2) while the coroutine runs and restored to 32
                // afterwards.
                gzObj.GetComponent<SpriteRenderer>().sortingOrder = -2;
                targetTrans.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                AudioManager.Instance.PlaySoundEffect("Tools/thair");
                StartCoroutine(Rebonding(0f, () =>
                {
                    foreach (MeshRenderer item in hairjuanSprList)
                    {
                        item.enabled = false;
                        item.transform.Find("h").gameObject.SetActive(true);
                    }
                    gzObj.GetComponent<SpriteRenderer>().sortingOrder = 32;
                    rebondingRootTrans.gameObject.SetActive(false);
                    targetTrans.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                    targetTrans.DOKill();
                    targetTrans.DOScale(Vector3.one * 0.3f, 1f);
                    // The rebonding panel moves to (-1.7, 0.64) while the tool shrinks to 0.3 and
                    // returns to its local origin.
                    pzTrans.Find("pz3Tool/RebondingTool").DOLocalMove(new Vector3(-1.7f, 0.64f, 0), 1f);
                    targetTrans.DOLocalMove(Vector3.zero, 1f).OnComplete(() =>
                    {
                        gzObj.SetActive(false);
                        SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
                        if (sr != null)
                        {
                            sr.sortingOrder = 33;
                        }
                        pzTrans.Find("pz3Tool/RebondingTool/RightSpr").gameObject.SetActive(true);
                        AudioManager.Instance.PlaySoundEffect("Tools/gou");
                        HairUpUi ui = HairUpController.Instance.ui;
                        ui.GOStar(()=> {
                            clipValue = 0;
                            UnlockStep(pzTrans.Find("pz3Tool"), "RebondingTool/RightSpr", useToolsTransList[5].GetComponent<SpriteRenderer>(), HairStep.HeadStyle, HairStep.HighLights);
                            HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
                            ui.ShowStarProgress(true);
                            // Opens the first curler pickup. With five parked curlers, this
                            // enables hairBc2dList[4] and the hint at (1, 1.6).
                            if (saveTrans.childCount - 1 >= 0)
                            {
                                hairBc2dList[saveTrans.childCount - 1].enabled = true;
                                FingerScaleByOne(m_fingerScaleList[saveTrans.childCount - 1], true);
                            }
                        });
                        
                    });
                }));
            });
        }
    }

    /// <summary>
    /// 发株选择
    /// </summary>
    private void OnHeadStyleChange()
    {
        // Drop on the style target. The tool is disabled and hidden, the tools panel flies to (-1,
        // -5.5), and then a new object named item_1 is passed to OnHeadStyleClick. That object has
        // no Icon child, so the first uncoloured style is applied by default.
        Transform targetTrans = useToolsTransList[5];
        if (m_toolsTriggerList[5] && targetTrans != null)
        {
            m_toolsTriggerList[5] = false;
            targetTrans.GetComponent<SpriteDrag>().enabled = false;
            targetTrans.GetComponent<BoxCollider2D>().enabled = false;
            targetTrans.gameObject.SetActive(false);
            targetTrans.localPosition = Vector3.zero;
            targetTrans.localScale = Vector3.one;
            ToolFly(toolsTrans, new Vector3(-1, -5.5f, 0), () =>
            {
                SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.sortingOrder = 33;
                }
                targetTrans.gameObject.SetActive(true);
                GameObject ob = new GameObject();
                ob.name = "item_1";
                OnHeadStyleClick(ob);
            });
        }
    }

    /// <summary>
    /// 挑染
    /// </summary>
    private void OnHighLightsChange()
    {
        // Same flow as the hairstyle drop, with tmObj shown for one second and the first highlight
        // option applied.
        Transform targetTrans = useToolsTransList[6];
        if (m_toolsTriggerList[6] && targetTrans != null)
        {
            m_toolsTriggerList[6] = false;
            targetTrans.GetComponent<SpriteDrag>().enabled = false;
            targetTrans.GetComponent<BoxCollider2D>().enabled = false;
            targetTrans.gameObject.SetActive(false);
            targetTrans.localPosition = Vector3.zero;
            targetTrans.localScale = Vector3.one;
            tmObj.SetActive(true);
            AfterTime(1, () => { tmObj.SetActive(false); });
            ToolFly(toolsTrans, new Vector3(-1, -5.5f, 0), () =>
            {
                SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.sortingOrder = 33;
                }
                targetTrans.gameObject.SetActive(true);
                GameObject ob = new GameObject();
                ob.name = "item_1";
                OnHighLightsClick(ob);
            });
        }
    }

    /// <summary>
    /// 染发剂
    /// </summary>
    private void OnHairDyeChange()
    {
        // Same flow as the hairstyle drop; the tool is reset to 0.35 scale and the first dye
        // option is applied.
        Transform targetTrans = useToolsTransList[7];
        if (m_toolsTriggerList[7] && targetTrans != null)
        {
            m_toolsTriggerList[7] = false;
            targetTrans.GetComponent<SpriteDrag>().enabled = false;
            targetTrans.GetComponent<BoxCollider2D>().enabled = false;
            targetTrans.gameObject.SetActive(false);
            targetTrans.localPosition = Vector3.zero;
            targetTrans.localScale = Vector3.one * 0.35f;
            ToolFly(toolsTrans, new Vector3(-1, -5.5f, 0), () =>
            {
                SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.sortingOrder = 33;
                }
                targetTrans.gameObject.SetActive(true);
                GameObject ob = new GameObject();
                ob.name = "item_1";
                OnHairDyeClick(ob);
            });
        }
    }

    private IEnumerator Rebonding(float value, Action cb)
    {
        // Each call waits 0.02 s and adds 0.005, so about 200 steps take at least 4 s; one more
        // wait follows before cb runs. Each step starts a new coroutine instead of looping, and
        // value is clamped so progress never passes 1.
        yield return new WaitForSeconds(0.02f);
        if (value >= 1)
        {
            if (cb != null)
            {
                cb();
            }
        }
        else
        {
            value += 0.005f;
            // aPath2 lets the voice line play only on the first step.
            if (!aPath2)
            {
                aPath2 = true;
                AudioManager.Instance.PlaySoundEffect("Tools/So warm");
            }
            if (value >= 1)
            {
                value = 1;
            }
            clipValue = value;
            HairUpController.Instance.ui.SetProgress(clipValue, string.Empty);
            StartCoroutine(Rebonding(value, cb));
        }
    }

    public void OnHeadStyleClick(GameObject ob)
    {
        HairUpController.Instance.ui.StarJudge();
        // Takes the text after the first underscore, so item_3 gives 3. A name without an
        // underscore yields the whole name.
        string index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        //若Icon存在就说明是带颜色的发株
        if (ob.transform.Find("Icon") != null)
        {
            HairUpController.Instance.ui.SetHICSprite(HairUpController.Instance.ui.GetHairImage(ob.transform.Find("Icon")));
            MainRole.Instance.headColorPath1 = "C19_HairUp/C19_HairColor/C19_HairColor1/hc1_" + index + ".png";
            MainRole.Instance.headColorPath2 = "C19_HairUp/C19_HairColor/C19_HairColor2/hc2_" + index + ".png";
            MainRole.Instance.headColorPath3 = "C19_HairUp/C19_HairColor/C19_HairColor3/hc3_" + index + ".png";
            // Remembered so that later dye picks rebuild their paths with this style's number; a
            // non-numeric suffix makes int.Parse throw.
            m_cIndex = int.Parse(index);
            LoadOrReplaceTex("C19_HairUp/C19_HairColor/C19_HairColor1/hc1_" + index + ".png", hairColorSpr, (t) =>
            {
                HairUpController.Instance.ui.SetSmallHICSprite(hairColorSpr.sprite);
            });
        }
        // Three layers are replaced: head2 and head3 in girlArm's slots named ..._hair1, and head1
        // in myHairSr. Each layer's MainRole path is written in its own load callback.
        string path = "C19_HairUp/C19_Hair/C19_Hair2/head2_hair" + index + ".png";
        LoadTexture2DReplaceCloth(path, girlArm, "head2_hair1", () => {
            MainRole.Instance.headStyle2Path = "C19_HairUp/C19_Hair/C19_Hair2/head2_hair" + index + ".png";
            hhairPs.Play();
            // The particles play on every pick, but the sound and the UI's OnHairStyleSelect run
            // only when the UI is not already in HeadStyle mode.
            if (HairUpController.Instance.ui.m_huType != HairUpType.HeadStyle)
            {
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
                HairUpController.Instance.ui.OnHairStyleSelect();
            }
        });
        path = "C19_HairUp/C19_Hair/C19_Hair1/head1_hair" + index + ".png";
        LoadOrReplaceTex(path, myHairSr, (t) => {
            MainRole.Instance.headStyle1Path = "C19_HairUp/C19_Hair/C19_Hair1/head1_hair" + index + ".png";
            if (!aPath3)
            {
                aPath3 = true;
                AudioManager.Instance.PlaySoundEffect("Tools/What kind of hairstyle will match my new look");
            }
        });
        path = "C19_HairUp/C19_Hair/C19_Hair3/head3_hair" + index + ".png";
        LoadTexture2DReplaceCloth(path, girlArm, "head3_hair1", () => {
            MainRole.Instance.headStyle3Path = "C19_HairUp/C19_Hair/C19_Hair3/head3_hair" + index + ".png";
        });
    }

    public void OnHeadStyleResetClick()
    {
        // Restores hair9 on all three layers and colour index 1, and resets the icon to
        // oldHairSpr.
        HairUpController.Instance.ui.SetHICSprite(oldHairSpr);
        MainRole.Instance.headColorPath1 = "C19_HairUp/C19_HairColor/C19_HairColor1/hc1_1.png";
        MainRole.Instance.headColorPath2 = "C19_HairUp/C19_HairColor/C19_HairColor2/hc2_1.png";
        MainRole.Instance.headColorPath3 = "C19_HairUp/C19_HairColor/C19_HairColor3/hc3_1.png";
        m_cIndex = 1;
        LoadOrReplaceTex("C19_HairUp/C19_HairColor/C19_HairColor1/hc1_1.png", hairColorSpr, (t) =>
        {
            HairUpController.Instance.ui.SetSmallHICSprite(hairColorSpr.sprite);
        });
        string path = "C19_HairUp/C19_Hair/C19_Hair2/head2_hair9.png";
        LoadTexture2DReplaceCloth(path, girlArm, "head2_hair1", () => {
            MainRole.Instance.headStyle2Path = "C19_HairUp/C19_Hair/C19_Hair2/head2_hair9.png";
        });
        path = "C19_HairUp/C19_Hair/C19_Hair1/head1_hair9.png";
        LoadOrReplaceTex(path, myHairSr, (t) => {
            MainRole.Instance.headStyle1Path = "C19_HairUp/C19_Hair/C19_Hair1/head1_hair9.png";
        });
        path = "C19_HairUp/C19_Hair/C19_Hair3/head3_hair9.png";
        LoadTexture2DReplaceCloth(path, girlArm, "head3_hair1", () => {
            MainRole.Instance.headStyle3Path = "C19_HairUp/C19_Hair/C19_Hair3/head3_hair9.png";
        });
    }

    public void OnHairUpCompelete()
    {
        // Closes the hairstyle step. Once the panel returns to (0.63, -5.5), the tool is draggable
        // again and checked, and UnlockStep opens highlights while dye stays locked.
        Transform targetTrans = useToolsTransList[5];
        ToolFly(toolsTrans, new Vector3(0.63f, -5.5f, 0), () =>
        {
            targetTrans.GetComponent<SpriteDrag>().enabled = true;
            targetTrans.GetComponent<BoxCollider2D>().enabled = true;
            toolsTrans.Find("HairstyleTool/RightSpr").gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/gou");
            UnlockStep(toolsTrans, "HairstyleTool/RightSpr", useToolsTransList[6].GetComponent<SpriteRenderer>(), HairStep.HighLights,HairStep.HairDye);
        });
    }

    public void OnHighLightsClick(GameObject ob)
    {
        // Maps options 1 to 8 to a hue and saturation stored on MainRole and pushed to hairMt. For
        // example, item_4 gives hue 260 and saturation 1, and item_1 gives saturation 0. A number
        // outside 1 to 8 changes nothing on MainRole, but the current values are still pushed.
        HairUpController.Instance.ui.StarJudge();
        string index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        switch (int.Parse(index))
        {
            case 1:
                MainRole.Instance.headH = 0;
                MainRole.Instance.headS = 0;
                break;
            case 2:
                MainRole.Instance.headH = 110;
                MainRole.Instance.headS = 1f;
                break;
            case 3:
                MainRole.Instance.headH = 200;
                MainRole.Instance.headS = 1f;
                break;
            case 4:
                MainRole.Instance.headH = 260;
                MainRole.Instance.headS = 1f;
                break;
            case 5:
                MainRole.Instance.headH = 20;
                MainRole.Instance.headS = 1f;
                break;
            case 6:
                MainRole.Instance.headH = 60;
                MainRole.Instance.headS = 1f;
                break;
            case 7:
                MainRole.Instance.headH = 150;
                MainRole.Instance.headS = 1f;
                break;
            case 8:
                MainRole.Instance.headH = 200;
                MainRole.Instance.headS = 0.7f;
                break;
        }
        if (null != hairMt)
        {
            hairMt.SetFloat("_Hue", MainRole.Instance.headH);
            hairMt.SetFloat("_Saturation", MainRole.Instance.headS);
        }
        hhairPs.Play();
        // The particles play on every pick; the sound and OnHighLightsSelect run only outside
        // HighLights mode.
        if (HairUpController.Instance.ui.m_huType != HairUpType.HighLights)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/particle");
            HairUpController.Instance.ui.OnHighLightsSelect();
        }
    }

    public void OnHighLightsResetClick()
    {
        // Reset differs from option 1: hue 0 with saturation 1 instead of saturation 0.
        MainRole.Instance.headH = 0;
        MainRole.Instance.headS = 1;
        if (null != hairMt)
        {
            hairMt.SetFloat("_Hue", MainRole.Instance.headH);
            hairMt.SetFloat("_Saturation", MainRole.Instance.headS);
        }
    }

    public void OnHighLightsCompelete()
    {
        // Passing None makes UnlockStep unlock every tool once the highlights check mark is on,
        // leaving dye open.
        Transform targetTrans = useToolsTransList[6];
        ToolFly(toolsTrans,new Vector3(0.63f,-5.5f,0), () =>
        {
            targetTrans.GetComponent<SpriteDrag>().enabled = true;
            targetTrans.GetComponent<BoxCollider2D>().enabled = true;
            toolsTrans.Find("HighlightsTool/RightSpr").gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/gou");
            UnlockStep(toolsTrans, "HighlightsTool/RightSpr", useToolsTransList[7].GetComponent<SpriteRenderer>(), HairStep.HairDye, HairStep.None);
        });
    }

    public void OnHairDyeClick(GameObject ob)
    {
        // Uses the same option table as highlights, but writes the headColor values and
        // hairColorMt.
        HairUpController.Instance.ui.StarJudge();
        string index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        switch (int.Parse(index))
        {
            case 1:
                MainRole.Instance.headColorH = 0;
                MainRole.Instance.headColorS = 0;
                break;
            case 2:
                MainRole.Instance.headColorH = 110;
                MainRole.Instance.headColorS = 1f;
                break;
            case 3:
                MainRole.Instance.headColorH = 200;
                MainRole.Instance.headColorS = 1f;
                break;
            case 4:
                MainRole.Instance.headColorH = 260;
                MainRole.Instance.headColorS = 1f;
                break;
            case 5:
                MainRole.Instance.headColorH = 20;
                MainRole.Instance.headColorS = 1f;
                break;
            case 6:
                MainRole.Instance.headColorH = 60;
                MainRole.Instance.headColorS = 1f;
                break;
            case 7:
                MainRole.Instance.headColorH = 150;
                MainRole.Instance.headColorS = 1f;
                break;
            case 8:
                MainRole.Instance.headColorH = 200;
                MainRole.Instance.headColorS = 0.7f;
                break;
        }
        if (null != hairColorMt)
        {
            hairColorMt.SetFloat("_Hue", MainRole.Instance.headColorH);
            hairColorMt.SetFloat("_Saturation", MainRole.Instance.headColorS);
        }
        // The colour layer paths are rebuilt from m_cIndex, so dye 5 picked after coloured style 3
        // loads hc1_3.png into hc1.
        MainRole.Instance.headColorPath1 = "C19_HairUp/C19_HairColor/C19_HairColor1/hc1_" + m_cIndex + ".png";
        MainRole.Instance.headColorPath2 = "C19_HairUp/C19_HairColor/C19_HairColor2/hc2_" + m_cIndex + ".png";
        MainRole.Instance.headColorPath3 = "C19_HairUp/C19_HairColor/C19_HairColor3/hc3_" + m_cIndex + ".png";
        LoadOrReplaceTex(MainRole.Instance.headColorPath1, hc1, (t) => {
            hhairPs.Play();
            if (HairUpController.Instance.ui.m_huType != HairUpType.HairDye)
            {
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
                HairUpController.Instance.ui.OnHairDyeSelect();
            }
        });
    }

    public void OnHairDyeResetClick()
    {
        // Returns the dye values and colour paths to the ones ResetHairUp sets; the reload has no
        // callback, so no particles or UI change follow.
        MainRole.Instance.headColorH = 0;
        MainRole.Instance.headColorS = 1f;
        if (null != hairColorMt)
        {
            hairColorMt.SetFloat("_Hue", MainRole.Instance.headColorH);
            hairColorMt.SetFloat("_Saturation", MainRole.Instance.headColorS);
        }
        MainRole.Instance.headColorPath1 = "C19_HairUp/C19_HairColor/C19_HairColor1/xxxx.png";
        MainRole.Instance.headColorPath2 = "C19_HairUp/C19_HairColor/C19_HairColor2/xxxx.png";
        MainRole.Instance.headColorPath3 = "C19_HairUp/C19_HairColor/C19_HairColor3/xxxx.png";
        LoadOrReplaceTex(MainRole.Instance.headColorPath1, hc1);
    }

    public void OnHairDyeCompelete()
    {
        // Ends the sequence: after the panel returns, the dye tool is enabled and checked, and
        // AllCopmelete is called instead of UnlockStep.
        Transform targetTrans = useToolsTransList[7];
        ToolFly(toolsTrans,new Vector3(0.63f,-5.5f,0), () =>
        {
            targetTrans.GetComponent<SpriteDrag>().enabled = true;
            targetTrans.GetComponent<BoxCollider2D>().enabled = true;
            toolsTrans.Find("HairDyeTool/RightSpr").gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/gou");
            HairUpController.Instance.ui.AllCopmelete();
        });
    }
}

/*
 * Runs a staged performance scene with a dance editor, a recorded playback and an award stage.
 * Preloading fills shoe textures, backgrounds, a fixed eight-entry action list, capture settings
 * and podium positions. The intro pans the scene and walks the girl in, then opens an editor in
 * which picked actions fill six placeholder slots. Playback steps through the list with one
 * coroutine per action, using a duration table and a movement table to tween the scene and the
 * girl, while a second coroutine writes camera frames to disk until the last step clears m_isVCR.
 * A "LAST_LV_FINISH" message then fades to an award stage with three podium spots, and dropping
 * the prize ends the scene.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

public class MatchView : CommonViewManager
{

        public Transform girlTrans;
        /// <summary>
        /// Stays -1 until the capture loop in ScreenPlayShow sets it to 0; both playback paths play
        /// skill particles only while it is still -1.
        /// </summary>
        private int m_play = -1;//判断是不是在vcr中玩过吧
        private List<string> m_playAnimatorList;//播放器底层链表
        public Sprite oldSr;

        /// <summary>
        /// Not used by the shown methods; frame capture uses a temporary render texture taken and
        /// released inside ScreenPlayShow.
        /// </summary>
        private RenderTexture m_Rt;
        private Dictionary<string, MatchMoveType> m_myDir;//动作对应的移动方向
        private bool m_isVCR = true;
        /// <summary>
        /// Holds one encoded frame at a time and is set back to null after each file write.
        /// </summary>
        private byte[] m_photoBytes;
        /// <summary>
        /// Not used by the shown methods.
        /// </summary>
        private int m_saveId;
        /// <summary>
        /// Index of the next texture SaveToLocalByIen encodes; once it reaches m_picCur, that loop
        /// ends.
        /// </summary>
        private int m_saveCount;
        private const int MAXPIC = 300;
        public List<ParticleSystem> skillParList;
        /// <summary>
        /// Texture source for SaveToLocalByIen; each entry is destroyed and set to null once it has
        /// been encoded.
        /// </summary>
        private Texture2D[] m_texture2DArray;
        /// <summary>
        /// Same half-screen size as m_tex2d and the temporary render texture, so ReadPixels copies
        /// the whole capture.
        /// </summary>
        private Rect m_rect;
        /// <summary>
        /// Count of frames written so far; it is also the next file name, so frames land as 0, 1, 2
        /// and so on.
        /// </summary>
        private int m_picCur;
        private string m_path;
        private Texture2D m_tex2d;

        public Transform uiRoot;
        public Transform sceneTrans;

        public SpriteRenderer floorSr;
        public SpriteRenderer bridgeSr;
        public SpriteRenderer bjtSr;

        /// <summary>
        /// Three podium positions; BgChangeAniByAward gives each one to a different figure, with a
        /// matching prize image.
        /// </summary>
        private Vector3 m_a1stPos;
        private Vector3 m_a2sePos;
        private Vector3 m_a3thPos;
        public GameObject ob1;
        public GameObject ob2;
        //开奖
        public SpriteRenderer wSr;
        public SpriteRenderer jpSr;
        public BoxCollider2D jpColliderBc2d;
        /// <summary>
        /// Set through ToolDoListener's ref parameter and read and cleared by OnJpChange, so one
        /// drop of the prize triggers the finish once.
        /// </summary>
        private bool m_jpTrigger = false;
        public Transform jpTrans;
        public SpriteRenderer slSr;
        public SpriteRenderer srSr;
        public SpriteRenderer srf;
        public GameObject pdObj;
        public ParticleSystem pzPs;
        public GameObject camera3dObj;
        public Camera Camera2d;
        private SaveVideoController svc;
        private string hbPath;


        /// <summary>
        /// Order matters for later stages: PreLoadAnimator builds the slot list and movement table
        /// that the editor and playback index, and PreLoadPath and PreLoadScreen prepare the folder
        /// and texture the capture loop writes with.
        /// </summary>
        public override void PreLoad()
        {
            //背景
            bgSr.sprite = ResManager.Instance.GetAsset("C19_Bg/C19_MatchBg.png", ResManager.AssetPath.StreamingAssets).sprite;
            bjtSr.sprite = ResManager.Instance.GetAsset("C19_Match/C19_Award/ljt.png", ResManager.AssetPath.StreamingAssets).sprite;

            PreLoadShoes();
            PreLoadByCloth();
            PreLoadByMakeUp();
            PreLoadByHairUp();
            PreLoadAnimator();
            PreLoadScreen();
            PreLoadPath();
            ResetSoundCount();

            PreLoadPos();
        }

        /// <summary>
        /// The same image is loaded into both the left and right frame of each pair. The three shoe
        /// renderers take the role's saved paths when MainRole exists and holds a non-empty path,
        /// and otherwise take the default images.
        /// </summary>
        private void PreLoadShoes()
        {
            LoadT2DReplaceFrame("C19_DressUp/C19_Shoes/C19_Shoes_1/shoe_5.png", girlArm, "shoe_ql_05");
            LoadT2DReplaceFrame("C19_DressUp/C19_Shoes/C19_Shoes_1/shoe_5.png", girlArm, "shoe_qr_05");
            LoadT2DReplaceFrame("C19_DressUp/C19_Shoes/C19_Shoes_2/shoe_h_5.png", girlArm, "shoe_hl_05");
            LoadT2DReplaceFrame("C19_DressUp/C19_Shoes/C19_Shoes_2/shoe_h_5.png", girlArm, "shoe_hr_05");
            LoadT2DReplaceFrame("C19_DressUp/C19_Shoes/C19_Shoes_3/fool_q_5.png", girlArm, "fool_ql_05");
            LoadT2DReplaceFrame("C19_DressUp/C19_Shoes/C19_Shoes_3/fool_q_5.png", girlArm, "fool_qr_05");
            MainRole mainRole = MainRole.Instance;
            if (mainRole != null && !string.IsNullOrEmpty(mainRole.shoesState3Path))
            {
                LoadOrReplaceTex(mainRole.shoesState3Path, slSr);
            }
            else
            {
                LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_3/fool_q_5.png", slSr);
            }

            if (mainRole != null && !string.IsNullOrEmpty(mainRole.shoesState1Path))
            {
                LoadOrReplaceTex(mainRole.shoesState1Path, srSr);
                LoadOrReplaceTex(mainRole.shoesState1Path, srf);
            }
            else
            {
                LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_1/shoe_5.png", srSr);
                LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_1/shoe_5.png", srf);
            }
        }

        private void PreLoadPos()
        {
            m_a1stPos = new Vector3(0, -1.3f, 0);
            m_a2sePos = new Vector3(-2, -2.1f, 0);
            m_a3thPos = new Vector3(1.8f, -2.38f, 0);
        }

        /// <summary>
        /// In the editor, Application.dataPath ends in "Assets", so cutting 6 characters leaves the
        /// project folder with its trailing slash, and frames go beside Assets. On devices they go
        /// under the persistent data folder.
        /// </summary>
        private void PreLoadPath()
        {
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                m_path = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "LocalSave/";
            }
            else
            {
                m_path = Application.persistentDataPath + "/LocalSave/";
            }
        }

        /// <summary>
        /// Captures at half the screen size, with integer division: 1920x1080 gives 960x540, and an
        /// odd 1081 gives 540.
        /// </summary>
        private void PreLoadScreen()
        {
            m_tex2d = new Texture2D(Screen.width / 2, Screen.height / 2, TextureFormat.RGB24, false);
            m_rect = new Rect(0, 0, Screen.width / 2, Screen.height / 2);
        }

        private void PreLoadAnimator()
        {
            // Eight entries: indices 0–5 are the editable slots, with "xxx" marking an empty one,
            // and the last two are fixed closing actions that always play after the chosen ones.
            m_playAnimatorList = new List<string>();
            m_playAnimatorList.Clear();
            m_playAnimatorList.Add("xxx");
            m_playAnimatorList.Add("xxx");
            m_playAnimatorList.Add("xxx");
            m_playAnimatorList.Add("xxx");
            m_playAnimatorList.Add("xxx");
            m_playAnimatorList.Add("xxx");
            m_playAnimatorList.Add("antionEnd");
            m_playAnimatorList.Add("action_breath2");

            // Every name that can reach playback needs an entry here, because
            // SceneAndCameraShowByNew looks names up with the indexer. "xxx" has no entry, so all
            // slots must be filled before that playback starts.
            m_myDir = new Dictionary<string, MatchMoveType>();
            m_myDir.Add("action1", MatchMoveType.Left);
            m_myDir.Add("action2", MatchMoveType.Near);
            m_myDir.Add("action3", MatchMoveType.Right);
            m_myDir.Add("action4", MatchMoveType.Left);
            m_myDir.Add("action5", MatchMoveType.Right);
            m_myDir.Add("action6", MatchMoveType.Left);
            m_myDir.Add("action7", MatchMoveType.Near);
            m_myDir.Add("action8", MatchMoveType.Near);

            m_myDir.Add("action9", MatchMoveType.Near);
            m_myDir.Add("action10", MatchMoveType.Near);
            m_myDir.Add("action11", MatchMoveType.Near);

            m_myDir.Add("action12", MatchMoveType.Right);
            m_myDir.Add("antionEnd", MatchMoveType.Left);
            m_myDir.Add("action_breath1", MatchMoveType.None);
            m_myDir.Add("action_breath2", MatchMoveType.None);
        }

        public override void StartUp()
        {
            pzPs.Play();
            MatchUi ui = MatchController.Instance.ui;
            // Range on ints excludes the upper bound, so ii is 1–9: the four even values pick
            // CoatchD2 and the five odd values pick CoatchD1.
            int ii = UnityEngine.Random.Range(1, 10);
            if (ii % 2 == 0)
            {
                ui.CoatchD2(() =>
                {
                    ui.OverPlayCoatch();
                    CloseGuidAndNext();
                });
            }
            else
            {
                ui.CoatchD1(() =>
                {
                    ui.OverPlayCoatch();
                    CloseGuidAndNext();
                });
            }
        }

        private void CloseGuidAndNext()
        {
            // Kills running tweens first so the new pan does not fight an older tween on the same
            // transform.
            sceneTrans.DOKill();
            // Pans to x 6.5 over 6s and back over 3s, then walks the girl's parent to (0,-3) over
            // 3s. Only after that walk does the girl go to breathing and the editor open.
            sceneTrans.DOLocalMove(new Vector3(6.5f, 0, 0), 6f).OnComplete(() =>
            {
                sceneTrans.DOLocalMove(Vector3.zero, 3f).OnComplete(() =>
                {
                    Transform parent1 = girlArm.transform.parent;
                    girlArm.GetComponent<Animator>().Play("0019_action_walk");
                    parent1.DOLocalMove(new Vector3(0, -3, 0), 3f).OnComplete(() =>
                    {
                        girlArm.GetComponent<Animator>().Play("action_breath2");
                        MatchController.Instance.ui.ShowDanceAnimatorEditor();
                    });
                });
            });
        }

        private void OnUp(SpriteLayerInputManager.TouchEvent evt)
        {
            OnJpChange();
        }

        private void OnDown(SpriteLayerInputManager.TouchEvent evt)
        {
        }

        public void UnlockContents()
        {
        }

        public void UnlockLevels()
        {
        }



        //CHANGE part2

        private IEnumerator ScreenPlayShow()
        {
            // The texture size matches m_rect, so ReadPixels reads the full target. The camera
            // keeps this target for the whole loop, so each frame it renders into it, and the
            // target is released only after the loop ends.
            RenderTexture m_tempRt = RenderTexture.GetTemporary(Screen.width / 2, Screen.height / 2, 0);
            m_tempRt.DiscardContents();
            Camera cam2d = Camera2d;
            cam2d.targetTexture = m_tempRt;
            cam2d.Render();

            // m_isVCR is set false only when SceneAndCameraShowByNew reaches the end of the list,
            // so capture lasts the whole playback.
            while (m_isVCR)
            {
                GL.Clear(true, true, Color.clear);
                if (m_play == -1)
                {
                    m_play = 0;
                }
                // ReadPixels reads from the active render texture, so it is set just before the
                // read and cleared after. Each pass writes one file and then yields until a later
                // frame.
                RenderTexture.active = m_tempRt;
                m_tex2d.ReadPixels(m_rect, 0, 0);
                m_tex2d.Apply();
                m_photoBytes = m_tex2d.EncodeToJPG(90);
                File.WriteAllBytes(m_path + m_picCur + ".png", m_photoBytes);
                m_photoBytes = null;
                m_picCur++;
                // Stores the running frame count so the number of written frames survives after
                // this object is gone.
                PlayerPrefs.SetInt("SaveSprCount", m_picCur);
                RenderTexture.active = null;
                yield return 0.3f;
            }
            cam2d.targetTexture = null;
            RenderTexture.ReleaseTemporary(m_tempRt);
            yield break;
        }

        /// <summary>
        /// Encodes each stored texture in order, destroys it right after encoding to free memory,
        /// and writes it under its index. GameManager.saveValue gets the fraction done: with
        /// m_picCur 4, the second save sets it to 0.5.
        /// </summary>
        private IEnumerator SaveToLocalByIen()
        {
            if (m_texture2DArray == null)
            {
                yield return null;
            }
            if (m_picCur <= 0) yield return null;

            while (m_saveCount < m_picCur)
            {
                yield return 0.0001f;
                if (m_texture2DArray[m_saveCount] != null && !string.IsNullOrEmpty(m_path))
                {
                    m_photoBytes = m_texture2DArray[m_saveCount].EncodeToJPG(90);
                    DestroyImmediate(m_texture2DArray[m_saveCount]);
                    m_texture2DArray[m_saveCount] = null;
                    File.WriteAllBytes(m_path + m_saveCount + ".png", m_photoBytes);
                    m_saveCount++;
                    m_photoBytes = null;
                    PlayerPrefs.SetInt("SaveSprCount", m_saveCount);
                    //进度条改变
                    float a = (float)m_saveCount / (float)m_picCur;
                    GameManager.Instance.saveValue = a;
                    if (svc != null)
                    {
                        svc.CreateBar();
                    }
                    Resources.UnloadUnusedAssets();
                    GC.Collect();
                }
                else
                {
                    m_saveCount = m_picCur;
                }
            }
        }


        /// <summary>
        /// 进行第二部分
        /// </summary>
        /// <param name="cb"></param>
        public void StartPart2(Action cb = null)
        {
            // Walks girlTrans to (0,-3) over 4s, then switches to breathing and runs the optional
            // callback once the move completes.
            girlArm.GetComponent<Animator>().Play("0017_girl_walk");
            girlTrans.DOKill();
            girlTrans.DOLocalMove(new Vector3(0, -3, 0), 4f).OnComplete(() =>
            {
                girlArm.GetComponent<Animator>().Play("breath");
                if (cb != null) cb();
            }
            );
        }

        /// <summary>
        /// 有选中标题的加入
        /// </summary>
        /// <param name="ob"></param>
        public void EditorAnimation(GameObject ob)
        {
            // Hides the pointing finger as soon as any action is picked.
            finger.DOKill();
            finger.gameObject.SetActive(false);
            int nullIndex = -1;
            for (int i = 0; i < m_playAnimatorList.Count; i++)
            {
                if (m_playAnimatorList[i].Equals("xxx"))
                {
                    nullIndex = i;
                    break;
                }
            }
            if (nullIndex == -1)
                return;

            // The text after the first "_" in the object's name must parse as an int: "icon_3"
            // gives "3", so action3 plays in the first empty slot. With no "_", IndexOf is -1 and
            // the whole name is parsed.
            string curTitle = ob.name.Substring(ob.name.IndexOf("_") + 1);
            // The slot number passed to the UI is 1-based: filling index 0 sends 1.
            MatchController.Instance.ui.FlyIconToEditor(ob, nullIndex + 1, int.Parse(curTitle));
            string actionName = "action" + curTitle;
            girlArm.GetComponent<Animator>().Play(actionName);
            m_playAnimatorList[nullIndex] = actionName;
            nullIndex = -1;
            // Searches again after filling; when no "xxx" slot is left, all six are chosen and the
            // UI enables playback and the finish button.
            for (int i = 0; i < m_playAnimatorList.Count; i++)
            {
                if (m_playAnimatorList[i].Equals("xxx"))
                {
                    nullIndex = i;
                    break;
                }
            }
            if (nullIndex == -1)
            {
                MatchController.Instance.ui.SetBtnList();
                MatchController.Instance.ui.AfterEditorCanPlay();
                MatchController.Instance.ui.ShowFinishBtn();
            }

        }

        //找到哪个放回图标
        public void SubEditorANimation(GameObject ob)
        {
            // Here the name's suffix is used directly as a 0-based list index: "slot_2" clears
            // index 2. Clearing happens only when that slot holds an action, so a second click on
            // an empty slot plays no sound.
            string stitle = ob.name.Substring(ob.name.IndexOf("_") + 1);
            if (!m_playAnimatorList[int.Parse(stitle)].Equals("xxx"))
            {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");
                m_playAnimatorList[int.Parse(stitle)] = "xxx";
                MatchController.Instance.ui.BeChange(ref ob, oldSr);
            }
        }

        /// <summary>
        /// 实际模型动作时间表
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        private float ActionNameToTime(string actionName)
        {
            float playTime = 0;
            switch (actionName)
            {
                case "action1":
                    playTime = 2;
                    break;
                case "action2":
                    playTime = 2;
                    break;
                case "action3":
                    playTime = 2;
                    break;
                case "action4":
                    playTime = 2.27f;
                    break;
                case "action5":
                    playTime = 2.33f;
                    break;
                case "action6":
                    playTime = 2;
                    break;
                case "action7":
                    playTime = 1.23f;
                    break;
                case "action8":
                    playTime = 1.4f;
                    break;
                case "action9":
                    playTime = 2;
                    break;
                case "action10":
                    playTime = 2;
                    break;
                case "action11":
                    playTime = 2.67f;
                    break;
                case "action12":
                    playTime = 2.67f;
                    break;
                case "antionEnd":
                    playTime = 1.33f;
                    break;
                case "action_breath1":
                    playTime = 1.33f;
                    break;
                case "action_breath2":
                    playTime = 1.33f;
                    break;
            }
            return playTime;
        }

        public void PlayPreEditorAnimator()
        {
            MatchController.Instance.ui.EditorCanNotPlay();
            // Schedules every entry at its cumulative start time. For action1, action4 and then
            // the rest, starts fall at 0s, 2s and 4.27s.
            float all = 0;
            int index = 0;
            foreach (string actionName in m_playAnimatorList)
            {
                AfterTime(all, () =>
                {
                    // index is captured by every scheduled callback and advances only when a
                    // particle plays, so the particles play in list order.
                    if (skillParList != null && skillParList.Count > 0 && index >= 0 && index < skillParList.Count)
                    {
                        if (m_play == -1)
                        {
                            skillParList[index++].Play();
                            AudioManager.Instance.PlaySoundEffect("Add/shiny");
                        }
                    }
                    // The last fixed entry clears the particle list and unlocks the editor again.
                    // From then on, both particle checks see an empty list.
                    if (actionName.Equals("action_breath2"))
                    {
                        skillParList.Clear();
                        MatchController.Instance.ui.EditorCanPlay();
                    }
                    girlArm.GetComponent<Animator>().Play(actionName);
                });
                all += ActionNameToTime(actionName);
            }
        }

        /// <summary>
        /// 得到播放时间
        /// </summary>
        /// <returns></returns>
        public float GetAllTime()
        {
            // Example: six slots of action1 give 6 × 2 = 12s, plus 1.33s for each of the two fixed
            // entries, which is 14.66s.
            float all = 0;
            foreach (string actionName in m_playAnimatorList)
            {
                all += ActionNameToTime(actionName);
            }
            return all;
        }

        /// <summary>
        /// 闯关动作播放
        /// </summary>
        public void PlayEditorAnimator()
        {
            // Stops any earlier capture or playback coroutine before starting capture, so only one
            // capture loop writes frames.
            StopAllCoroutines();
            StartCoroutine(ScreenPlayShow());

            // Playback starts 1s after capture begins, and the end of the sequence runs
            // CallBackEvent.
            AfterTime(1f, () =>
            {
                pdObj.SetActive(true);
                StartCoroutine(SceneAndCameraShowByNew(0, () =>
                {
                    CallBackEvent();
                }));
            });
        }

        private void CallBackEvent()
        {
            // Runs after the last step: hides the editor UI, shows the recording alert, and 1s
            // later shows the finger hint at the given point.
            MatchController.Instance.ui.HideFirSelect();
            MatchController.Instance.ui.OnHideBarRect();
            VideoTapeController.CreateAlert().Show(null);
            AfterTime(1f, () =>
            {
                FingerScaleByOne(new Vector3(-0.85f, -2.55f, 0), true);
            });
        }


        /// <summary>
        /// Plays the action at index cur, waits its duration, then starts a new coroutine for cur +
        /// 1. The chain ends when cur passes the last index, and that final step runs the callback.
        /// </summary>
        private IEnumerator SceneAndCameraShowByNew(int cur, Action cb = null)
        {
            yield return new WaitForSeconds(0.01f);
            if (cur >= m_playAnimatorList.Count)
            {
                // Ending the capture loop here stops frame writing at the same moment the sequence
                // finishes.
                m_isVCR = false;

                Resources.UnloadUnusedAssets();
                GC.Collect();

                // Adds a random 1000–1999 to the stored fan count, starting from 25000 when none
                // is saved. For example, 25000 + 1500 stores 26500 under both RoleFans and
                // GYMRank, and both star values reset to 0.
                int score = PlayerPrefs.GetInt("RoleFans", 25000);
                int upScore = UnityEngine.Random.Range(1000, 2000);
                PlayerPrefs.SetInt("RoleFans", score + upScore);
                PlayerPrefs.SetInt("GYMRank", score + upScore);
                PlayerPrefs.SetInt("GYMStar", 0);
                PlayerPrefs.SetInt("MAPStar", 0);
                MatchController.Instance.ui.HideFirSelect();
                MatchController.Instance.ui.OnHideBarRect();

                if (cb != null) cb();
            }
            else
            {
                if (skillParList != null && skillParList.Count > 0 && cur >= 0 && cur < skillParList.Count)
                {
                    if (m_play == -1)
                    {
                        skillParList[cur].Play();
                        AudioManager.Instance.PlaySoundEffect("Add/shiny");
                    }
                }
                // Each tween below runs over two halves of playTime, so action1 (2s) spends 1s
                // going out and 1s coming back.
                float playTime = ActionNameToTime(m_playAnimatorList[cur]);


                MatchMoveType type = m_myDir[m_playAnimatorList[cur]];
                girlArm.GetComponent<Animator>().Play(m_playAnimatorList[cur]);
                // Near zooms the scene to 1.5× while moving the girl down to y -5.5 and scaling
                // her to 0.7, then returns to scale 1, y -3 and 0.55.
                if (type == MatchMoveType.Near)
                {
                    sceneTrans.DOKill();
                    girlTrans.DOKill();
                    girlTrans.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                    girlTrans.DOLocalMoveY(-5.5f, playTime / 2f);
                    girlTrans.DOScale(Vector3.one * 0.7f, playTime / 2f);
                    sceneTrans.DOScale(Vector3.one * 1.5f, playTime / 2f).OnComplete(() =>
                    {
                        sceneTrans.DOScale((Vector3.one), playTime / 2f);
                        girlTrans.DOLocalMoveY(-3, playTime / 2f);
                        girlTrans.DOScale((Vector3.one) * 0.55f, playTime / 2f);
                    });
                }
                // Left pans the scene to x 6.5 and back. A negative x scale mirrors the girl
                // during the return, and she faces forward again when it completes.
                if (type == MatchMoveType.Left)
                {
                    sceneTrans.DOKill();
                    girlTrans.DOKill();
                    girlTrans.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                    sceneTrans.DOLocalMoveX(6.5f, playTime / 2f).OnComplete(() =>
                    {
                        girlTrans.localScale = new Vector3(-0.55f, 0.55f, 0.55f);
                        sceneTrans.DOLocalMoveX(0, playTime / 2f).OnComplete(() =>
                        {
                            girlTrans.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                        });
                    });
                }
                // Right is the mirror case: the girl is flipped while the scene goes to -6.5 and
                // faces forward again for the return to 0. None, used by the breath actions, moves
                // nothing.
                if (type == MatchMoveType.Right)
                {
                    sceneTrans.DOKill();
                    girlTrans.DOKill();
                    girlTrans.localScale = new Vector3(-0.55f, 0.55f, 0.55f);
                    sceneTrans.DOLocalMoveX(-6.5f, playTime / 2f).OnComplete(() =>
                    {
                        girlTrans.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                        sceneTrans.DOLocalMoveX(0, playTime / 2f);
                    });
                }

                cur++;
                yield return new WaitForSeconds(playTime);
                StartCoroutine(SceneAndCameraShowByNew(cur, cb));
            }

        }



        public void Camera2DMoveByShow()
        {
            // Moves the girl and the scene together to -6.5 in 3s, then to 6.5 in 6s, then back to
            // 0 in 3s, 12s in all. After that it starts the second music when one is set, shows
            // the bar and starts the timer.
            sceneTrans.DOKill();
            girlTrans.DOKill();
            girlTrans.DOLocalMoveX(-6.5f, 3);

            sceneTrans.DOLocalMove(new Vector3(-6.5f, 0, 0), 3).OnComplete(() =>
            {
                girlTrans.DOLocalMoveX(6.5f, 6);
                sceneTrans.DOLocalMove(new Vector3(6.5f, 0, 0), 6).OnComplete(() =>
                {
                    girlTrans.DOLocalMoveX(0f, 3);
                    sceneTrans.DOLocalMove(Vector3.zero, 3).OnComplete(() =>
                    {
                        if (MatchController.Instance.ui.secBgMusic)
                        {
                            AudioManager.Instance.PlayBgMusic(MatchController.Instance.ui.secBgMusic);
                        }
                        MatchController.Instance.ui.OnShowBarRect();
                        MatchController.Instance.ui.TimeAbout(MatchController.Instance.ui.timeOut3Sr);
                    });
                });
            });
        }

        void OnDestroy()
        {
            m_photoBytes = null;
        }

        /// <summary>
        /// Each listener added here is removed in OnDisable, so a disabled view does not receive
        /// these messages.
        /// </summary>
        void OnEnable()
        {
            Messenger.AddListener("LAST_LV_FINISH", PlayFinish);
            Messenger.AddListener("EVENT_POPUP", FingerAbout);
        }
        void OnDisable()
        {
            Messenger.RemoveListener("LAST_LV_FINISH", PlayFinish);
            Messenger.RemoveListener("EVENT_POPUP", FingerAbout);
        }
        private void PlayFinish()
        {
            Transform tt = null;
            // Registers the drop check for the prize. The check reports through m_jpTrigger, which
            // OnJpChange reads on touch release.
            ToolAddListener(jpSr.transform, (t) =>
            {
                ToolDoListener(t, jpColliderBc2d.transform, "jpBc2d", ref m_jpTrigger, ref tt);
            });
            wSr.gameObject.SetActive(true);
            pdObj.SetActive(false);
            // The background swap runs first. When the fade-out completes, the callback stops
            // remaining coroutines, points the finger from the prize to the girl's body, and makes
            // the prize draggable, with sounds and finger hiding hooked to the drag events.
            BgChangeAniByAward(ob1, ob2, wSr, () =>
            {
                StopAllCoroutines();
                Resources.UnloadUnusedAssets();
                GC.Collect();
                FingerPToPByOne(jpSr.transform.position, girlArm.transform.Find("slots/body/body_0").position);
                wSr.gameObject.SetActive(false);
                pdObj.SetActive(true);
                jpSr.GetComponent<SpriteDrag>().enabled = true;
                jpSr.GetComponent<BoxCollider2D>().enabled = true;
                jpSr.GetComponent<SpriteDrag>().OnBeginDragAction += (obj) =>
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
                };
                jpSr.GetComponent<SpriteDrag>().OnDragAction += (obj) =>
                {
                    finger.DOKill();
                    finger.gameObject.SetActive(false);
                };
                jpSr.GetComponent<SpriteDrag>().OnTweenBackAction += (obj) =>
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
                };
                // A yoyo scale loop that never ends on its own, so the prize pulses until
                // OnJpChange kills its tweens.
                jpSr.transform.DOScale(Vector3.one * 0.63f, 1f).SetLoops(-1, LoopType.Yoyo);
            });
        }

        //change Part3
        private void BgChangeAniByAward(GameObject oldBgObj, GameObject newBgObj, SpriteRenderer whiteBg, Action call = null)
        {
            // Input is blocked from the start of the white fade-in until the fade-out completes.
            MatchController.Instance.ui.SetTrActive();
            GameManager.Instance.canClick = false;
            whiteBg.color = new Color(1f, 1f, 1f, 0);
            whiteBg.DOFade(1f, 1f).OnComplete(() =>
            {
                oldBgObj.SetActive(false);
                newBgObj.SetActive(true);

                // Range(1, 5) gives 1–4. The loop redraws until the two rivals differ, for example
                // 2 and 3, never 2 and 2.
                int firstGirl = UnityEngine.Random.Range(1, 5);
                int secondGirl = -1;
                do
                {
                    secondGirl = UnityEngine.Random.Range(1, 5);
                } while (firstGirl == secondGirl);

                Transform award1Trans = Instantiate(Resources.Load<Transform>("awardGirl" + firstGirl));
                Transform award2Trans = Instantiate(Resources.Load<Transform>("awardGirl" + secondGirl));
                Transform girlParent = girlArm.transform.parent;
                award1Trans.parent = awardRoot;
                award2Trans.parent = awardRoot;

                girlParent.localScale = Vector3.one * 0.5f;
                award1Trans.localScale = Vector3.one * 0.5f;
                award2Trans.localScale = Vector3.one * 0.5f;

                // listPos and listIndex are kept parallel, so each podium spot stays paired with
                // its prize image number. Removing the same index from both keeps them aligned.
                List<Vector3> listPos = new List<Vector3>();
                listPos.Clear();
                listPos.Add(m_a1stPos);
                listPos.Add(m_a2sePos);
                listPos.Add(m_a3thPos);

                List<int> listIndex = new List<int>();
                listIndex.Clear();
                listIndex.Add(1);
                listIndex.Add(2);
                listIndex.Add(3);

                // Example: sex = 1 puts the player at the second position with jp_2, leaving
                // [first, third] and [1, 3] for the rivals.
                int sex = UnityEngine.Random.Range(0, listPos.Count);
                //jpSr
                LoadOrReplaceTex("C19_Match/C19_Award/jp_" + listIndex[sex] + ".png", jpSr);
                LoadT2DReplaceFrame("C19_Match/C19_Award/jp_" + listIndex[sex] + ".png", girlArm, "myGold", () =>
                {
                });
                girlParent.localPosition = listPos[sex];
                listPos.Remove(listPos[sex]);
                listIndex.Remove(listIndex[sex]);

                sex = UnityEngine.Random.Range(0, listPos.Count);
                // The rivals get sorting orders -1 and -2 once their frames load, which keeps them
                // drawn behind one another in a fixed order.
                LoadT2DReplaceFrame("C19_Match/C19_Award/jp_" + listIndex[sex] + ".png", award1Trans.GetComponent<Bones2D.Armature>(), "myjp_1", () =>
                {
                    award1Trans.GetComponent<Bones2D.Armature>().sortingOrder = -1;
                });
                award1Trans.localPosition = listPos[sex];
                listPos.Remove(listPos[sex]);
                listIndex.Remove(listIndex[sex]);

                sex = UnityEngine.Random.Range(0, listPos.Count);
                LoadT2DReplaceFrame("C19_Match/C19_Award/jp_" + listIndex[sex] + ".png", award2Trans.GetComponent<Bones2D.Armature>(), "myjp_1", () =>
                {
                    award2Trans.GetComponent<Bones2D.Armature>().sortingOrder = -2;
                });
                award2Trans.localPosition = listPos[sex];

                whiteBg.DOFade(0, 1f).OnComplete(() =>
                {
                    GameManager.Instance.canClick = true;
                    if (call != null)
                    {
                        call();
                    }
                });
            });
        }

        /// <summary>
        /// Runs on the "EVENT_POPUP" message and stops and hides the finger hint.
        /// </summary>
        private void FingerAbout()
        {
            finger.DOKill();
            finger.gameObject.SetActive(false);
        }

        public void OnHhClick()
        {
            AudioManager.Instance.PlaySoundEffect("Add/huanhu");
        }

        public void OnGzClick()
        {
            AudioManager.Instance.PlaySoundEffect("Add/guzhang");
        }

        public void OnFloorClick(GameObject ob)
        {
            // The floor image comes from the name suffix: "floor_3" loads
            // "C19_Match/C19_Floor/3.png". The sound plays in the load callback, after the texture
            // is applied.
            string curTitle = ob.name.Substring(ob.name.IndexOf("_") + 1);
            string curFloor = "C19_Match/C19_Floor/" + curTitle + ".png";
            LoadOrReplaceTex(curFloor, floorSr, (t) =>
            {
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
            });
        }

        /// <summary>
        /// Resets by assigning the shared oldSr sprite, not the floor's first image.
        /// </summary>
        public void OnFloorResetClick()
        {
            floorSr.sprite = oldSr;
        }


        public void OnBridgeClick(GameObject ob)
        {
            string curTitle = ob.name.Substring(ob.name.IndexOf("_") + 1);
            // Same suffix rule as the floor, with "zs" put in front: "bridge_2" loads "zs2.png".
            string curBridge = "C19_Match/C19_Bridge/zs" + curTitle + ".png";
            LoadOrReplaceTex(curBridge, bridgeSr, (t) =>
            {
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
            });
        }

        public void OnBridgeResetClick()
        {
            bridgeSr.sprite = oldSr;
        }

        /// <summary>
        /// Called from OnUp on touch release, and acts only when the drop check has set
        /// m_jpTrigger. Clearing the flag first makes the hand-over run once. The prize loses its
        /// drag and collider, is reparented beside jpTrans and hidden while jpTrans appears, the
        /// gold animation plays, and the finish effect follows 3s later.
        /// </summary>
        private void OnJpChange()
        {
            if (jpSr.transform != null && m_jpTrigger)
            {
                m_jpTrigger = false;
                RemoveSdAndBc2d(jpSr.transform);
                jpSr.transform.parent = jpTrans.parent;
                jpSr.transform.DOKill();
                jpSr.transform.DOLocalMove(jpTrans.localPosition, 1f);
                jpSr.gameObject.SetActive(false);
                jpTrans.gameObject.SetActive(true);
                girlArm.GetComponent<Animator>().Play("0019_gold");
                AudioManager.Instance.PlaySoundEffect("Add/huanhu");
                AfterTime(3, () => { PlayFinishPs(); });
            }
        }
}

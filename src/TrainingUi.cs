/*
 * Runs a timed tapping round: a difficulty choice sets the timings, then a tip window and a
 * 3-2-1-GO countdown, then blue buttons or red pairs pop up at random spots while the character
 * plays random training clips. Control moves through delayed callbacks scheduled with AfterTime,
 * and each callback re-checks m_btnState, so that one field keeps spawns, hits, timeouts and the
 * end of the round in order. A hit adds the difficulty's step to a score capped at 100 and flies a
 * star to the bar. A timeout subtracts one and plays a trip clip. A star landing at 100 ends the
 * round and offers a replay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Bones2D;

/// <summary>
/// In this button cycle, InWait is waiting to spawn the next button, In and OutWait mean a button
/// is armed (OutWait once its timeout is scheduled), and Out means none is armed. None is set by
/// OverGame and stops the cycle, because no callback or tap acts on it.
/// </summary>
public enum TrainingBtnState
{
    None = 0,

    Out = 1,
    In = 2,
    InWait = 3,
    OutWait = 4,
}

public class TrainingUi : CommonUIManager
{
    public GameObject tipObj;
    public GameObject difficultObj;
    public Sprite timeOut3Sr, timeOut2Sr, timeOut1Sr, timeOutGoSr, timeOutXXSr;
    public Transform timeTrans;
    public Animator girlAnimator;
    public RectTransform blueBtn, redBtn, red1Btn, red2Btn;
    public Sprite blueSpr, redSpr;

    /// <summary>
    /// StartTraning forces this back to Out at the start of every round.
    /// </summary>
    private TrainingBtnState m_btnState = TrainingBtnState.Out;

    /// <summary>
    /// Picks the click sound in the order 1, 2, 3. Once it passes 3 it is wrapped back to 1 before
    /// it is used.
    /// </summary>
    private int m_clickAdoiu = 1;
    private bool m_clickBtnHave = false;
    private bool m_clickTime = false;

    /// <summary>
    /// Seconds a button stays armed before it counts as a miss. Its ring shrinks over this time
    /// minus 0.2 s. The value is zero until a difficulty is chosen.
    /// </summary>
    private float m_bncTime = 0f;
    /// <summary>
    /// Seconds between a button being cleared and the next one spawning.
    /// </summary>
    private float m_jgTime = 0f;
    /// <summary>
    /// Score from 0 to ALLCOMPELETE. Hits add m_compeleteAdd and misses subtract 1.
    /// </summary>
    private float m_compeleteCur = 0f;
    private float m_compeleteAdd = 0f;
    /// <summary>
    /// The full score. It is also used as the 100x100 size given to freshly armed buttons.
    /// </summary>
    private const float ALLCOMPELETE = 100f;
    /// <summary>
    /// Points per hit. With no misses, 5 needs 20 hits, 3 needs 34 (33 hits reach 99 and the 34th
    /// is clamped to 100), and 2 needs 50.
    /// </summary>
    private const float EASYCOMPELETE = 5f;
    private const float NORMALCOMPELETE = 3f;
    private const float HARDCOMPELETE = 2f;

    /// <summary>
    /// Armed time per difficulty, copied into m_bncTime.
    /// </summary>
    private const float EASYXSTIEM = 3f;
    private const float NORMALXSTIME = 2.5f;
    private const float HARDXSTIME = 2f;

    /// <summary>
    /// Spawn gap per difficulty, copied into m_jgTime.
    /// </summary>
    private const float EASYJGTIEM = 2f;
    private const float NORMALJGTIME = 1.5f;
    private const float HARDJGTIME = 1f;
    // for flyStar
    public GameObject starCloneObj;
    public GameObject toObj;
    public RectTransform toStarRTrans;

    /// <summary>
    /// The anchored position of toStarRTrans. It is the end point of each star's flight after the
    /// star is moved under toObj.
    /// </summary>
    private Vector2 m_toStarPos;

    public ProgressBar bar;
    //for animator
    private float m_curTime = 0f;
    private float m_targetTime = 0f;
    private bool m_playAnimator = false;

    // for redLight
    private bool m_playRedLight = false;
    public Sprite sd1sr, sd2sr, sd3sr;
    public Image lightImg;
    private int m_index = 0;
    private float m_redCurTime = 0f;
    //coatch
    private Transform m_coathTrans = null;
    public GameObject hideObj1, hideObj2, hideObj3;

    /// <summary>
    /// Set the first time a full score saves a GYM star and never cleared, so replays on the same
    /// component add no more stars.
    /// </summary>
    private bool m_star = false;
    /// <summary>
    /// Stops OverGame from running twice when several stars land at full score. Replay clears it.
    /// </summary>
    private bool m_isFinish = false;

    public Sprite missSpr;
    // Use this for initialization
    void Start ()
    {
        m_toStarPos = toStarRTrans.anchoredPosition;
    }
    static Dictionary<string, int> ok;

    /// <summary>
    /// Both timers advance in fixed steps, where Time.deltaTime returns the fixed step length.
    /// </summary>
    void FixedUpdate ()
    {

        if (m_playAnimator) {
            if (m_curTime >= m_targetTime) {
                m_curTime = 0f;
                TraningAnimator ();
            }
            m_curTime += Time.deltaTime;
        }
          
        if (m_playRedLight) {
            // With a 0.1 s step, one cycle through the three sprites takes about 0.3 s.
            if (m_redCurTime >= 0.1f) {
                m_redCurTime = 0;
                m_index++;
                if (m_index == 1)
                    lightImg.sprite = sd1sr;
                if (m_index == 2)
                    lightImg.sprite = sd2sr;
                if (m_index == 3) {
                    lightImg.sprite = sd3sr;
                    m_index = 0;
                }
            }
            m_redCurTime += Time.deltaTime;
        }
    }

    void OnDestroy ()
    {
        // StartTraning turns multi-touch on so both red halves can be tapped together. It is
        // turned back off when this component is destroyed.
        Input.multiTouchEnabled = false;
    }

    #region OnClick
    public override void OnClickFinish ()
    {
        AudioManager.Instance.PlaySoundEffect ("UI/button_common");
        // The button is disabled at once, so repeat taps cannot restart the slide to local x 60
        // before HideFinishBtn runs at the end of the tween.
        buttonFinish.transform.DOLocalMoveX (60f, 0.5f).SetEase (Ease.InBack).OnComplete (() => {
            HideFinishBtn ();   
        });
        buttonFinish.enabled = false;
    }

    #endregion

    public void UnlockContents ()
    {

    }

    public void UnlockLevels ()
    {
            
    }

    void OpenRedLight ()
    {
        // Resetting the timer and index makes each opening start the blink from sd1sr.
        m_redCurTime = 0;
        m_index = 0;
        m_playRedLight = true;
        lightImg.gameObject.SetActive (true);
    }

    void CloseRedLight ()
    {
        m_playRedLight = false;
        lightImg.gameObject.SetActive (false);
    }

    /// <summary>
    /// Closing the tip window starts the countdown. Its close button is disabled first so a second
    /// tap cannot start a second countdown while the window closes.
    /// </summary>
    public void TipWindowCloseByTraining ()
    {
        tipObj.transform.Find ("CloseBtn").GetComponent<Button> ().enabled = false;
        TipWindowClose (tipObj, delegate {
            TimeAbout (timeOut3Sr);
        });
    }


    /// <summary>
    /// Expects ob to be named like "DifficultBtn_2". The digits after the first underscore pick
    /// easy (1), normal (2) or hard (3). All three buttons are disabled before the close animation,
    /// so only one choice is taken.
    /// </summary>
    public void DifWindowCloseByTraining (GameObject ob)      
    {   
        AudioManager.Instance.PlaySoundEffect ("UI/button_common");
        difficultObj.transform.Find ("DifficultBtn_1").GetComponent<Button> ().enabled = false;
        difficultObj.transform.Find ("DifficultBtn_2").GetComponent<Button> ().enabled = false;
        difficultObj.transform.Find ("DifficultBtn_3").GetComponent<Button> ().enabled = false;
        TipWindowClose(difficultObj, delegate {
            // int.Parse throws if the suffix is not a number. An index outside 1 to 3 leaves the
            // three timings at their current values, which are zero on a first pick.
            int index = int.Parse (ob.name.Substring(ob.name.IndexOf("_") +1));
            switch(index)
            {
                case 1:
                    m_bncTime = EASYXSTIEM;
                    m_jgTime = EASYJGTIEM;
                    m_compeleteAdd = EASYCOMPELETE;
                    break;
                case 2:
                    m_bncTime = NORMALXSTIME;
                    m_jgTime = NORMALJGTIME;
                    m_compeleteAdd = NORMALCOMPELETE;
                    break;
                case 3:
                    m_bncTime = HARDXSTIME;
                    m_jgTime = HARDJGTIME;
                    m_compeleteAdd = HARDCOMPELETE;
                    break;
            }
            // The tip window opens only after the difficulty window has finished closing.
            TipWindowOpen(tipObj, null);
        });

    }

    /// <summary>
    /// Shows one countdown step and chains to the next. Each of 3, 2, 1 and GO scales timeTrans
    /// toward 0.8 over one second, then snaps it to 0.5 and calls this method with the next sprite,
    /// so the countdown takes about four seconds before StartTraning. Sprites are matched by
    /// reference; any other sprite is shown with no sound and no next step.
    /// </summary>
    public void TimeAbout(Sprite sr)
    {

        timeTrans.Find ("TimeSr").GetComponent<Image> ().sprite = sr;
        if (sr == timeOut3Sr) {
            AudioManager.Instance.PlaySoundEffect ("Time/3");
        }
        if (sr == timeOut2Sr) {
            AudioManager.Instance.PlaySoundEffect ("Time/2");
        }
        if (sr == timeOut1Sr) {
            AudioManager.Instance.PlaySoundEffect ("Time/1");
        }
        if (sr == timeOutGoSr) {
            AudioManager.Instance.PlaySoundEffect ("Time/GO");
        }
        timeTrans.DOScale (Vector3.one * 0.8f, 1f).OnComplete (delegate {
            
            timeTrans.localScale = Vector3.one * 0.5f;

            if (sr == timeOut3Sr)
                TimeAbout (timeOut2Sr);

            if (sr == timeOut2Sr)
                TimeAbout (timeOut1Sr);

            if (sr == timeOut1Sr)
                TimeAbout (timeOutGoSr);

            // After GO the image switches to timeOutXXSr. The buttons also use that sprite for
            // their cleared look.
            if (sr == timeOutGoSr) {
                timeTrans.Find ("TimeSr").GetComponent<Image> ().sprite = timeOutXXSr;
                StartTraning();
            }
        });

    }

    #region
    /// <summary>
    /// Returns a clip's length in seconds. It times the next random clip and the pause after a
    /// miss. An unknown name returns 0, so FixedUpdate would pick a new clip on its next step.
    /// </summary>
    private float ActionNameToTime(string actionName)
    {
        float retTime = 0;
        switch (actionName) 
        {
            case "breath":
                retTime = 1.33f;
                break;
            case "walk":
                retTime = 2f;
                break;
            case "stand":
                retTime = 4.67f;
                break;
            case "trip":
                retTime = 1f;
                break;
            case "train_1":
                retTime = 2.77f;
                break;
            case "train_2":
                retTime = 1.67f;
                break;
            case "train_3":
                retTime = 3.10f;
                break;
            case "train_4":
                retTime = 1.67f;
                break;
            case "train_5":
                retTime = 2.67f;
                break;
            case "train_6":
                retTime = 2.67f;
                break;
            case "train_7":
                retTime = 4.07f;
                break;
            case "train_8":
                retTime = 2.50f;
                break;
            case "train_9":
                retTime = 4.07f;
                break;
        }
        return retTime;
    }

    /// <summary>
    /// Starts or restarts the spawn loop; it is called after the countdown, after a trip and on
    /// replay. The state is forced to Out and then moved straight to InWait. The first button
    /// appears m_jgTime seconds later, but only if nothing has changed the state by then.
    /// </summary>
    private void StartTraning()
    {
        Input.multiTouchEnabled = true;
        StopAllCoroutines();
        m_btnState = TrainingBtnState.Out;
        m_playAnimator = true;
        if (m_btnState == TrainingBtnState.Out) {
            m_btnState = TrainingBtnState.InWait;
            AfterTime (m_jgTime, delegate {
                if (m_btnState == TrainingBtnState.InWait)
                    TraningBtn ();
            });
        }
    }

    private void TraningAnimator()
    {
        // Random.Range with int arguments excludes the upper bound, so this picks train_1 to
        // train_7.
        int index = Random.Range (1, 8);
        string playAnimatorName = "train_" + index;
        girlAnimator.Play(playAnimatorName);
        m_curTime = 0;
        m_targetTime = ActionNameToTime(playAnimatorName);
    }

    private void TraningBtn ()
    {
        // The values run 1 to 9. Only 3, 6 and 9 give a red pair, so one spawn in three is red and
        // two in three are blue.
        int index = Random.Range (1, 10);
        // Both groups are hidden first so that only the chosen one shows.
        blueBtn.gameObject.SetActive (false);
        redBtn.gameObject.SetActive (false);
        if (index % 3 != 0) {
            BlueBtnOut ();
        } else {
            RedBtnOut ();
        }
    }

    private void RedBtnOut ()
    {
        // Acts only while a spawn is pending, so a late callback after a hit, a miss or OverGame
        // does nothing.
        if (m_btnState != TrainingBtnState.InWait)
            return;

        redBtn.gameObject.SetActive (true);
        // The int range gives y from -250 to 349. x keeps the pair's current value.
        float yPos = Random.Range (-250, 350);
        float xPos = redBtn.anchoredPosition.x;

        Transform redBtn1Trans = redBtn.transform.Find ("btn1");
        Transform redBtn2Trans = redBtn.transform.Find ("btn2");

        bool btn1Have = redBtn1Trans.GetComponent<Button> ().enabled;
        bool btn2Have = redBtn2Trans.GetComponent<Button> ().enabled;

        // The pair is armed only when both halves are disarmed. If either half is still enabled,
        // the state stays InWait and nothing below runs.
        if (!btn1Have && !btn2Have) {
            redBtn.anchoredPosition = new Vector2 (xPos, yPos);

            redBtn1Trans.GetComponent<Button> ().enabled = true;
            redBtn1Trans.GetComponent<Image> ().sprite = redSpr;
            // Fresh buttons get a 100x100 size, replacing the native size that the miss sprite
            // set.
            redBtn1Trans.GetComponent<RectTransform> ().sizeDelta = new Vector2 (ALLCOMPELETE, ALLCOMPELETE);

            redBtn2Trans.GetComponent<Button> ().enabled = true;
            redBtn2Trans.GetComponent<Image> ().sprite = redSpr;
            redBtn2Trans.GetComponent<RectTransform> ().sizeDelta = new Vector2 (ALLCOMPELETE, ALLCOMPELETE);
            OpenRedLight ();
            m_btnState = TrainingBtnState.In;
        }
        if (m_btnState == TrainingBtnState.In) {
            m_btnState = TrainingBtnState.OutWait;

            // Each half has its own ring. It starts at 1.5 times size (NORMALJGTIME reused) and
            // reaches zero 0.2 s before the timeout, e.g. over 2.8 s on easy.
            Transform btnOut1= redBtn1Trans.Find ("btnOut");
            Transform btnOut2 = redBtn2Trans.Find ("btnOut");

            btnOut1.localScale = Vector3.one * NORMALJGTIME;
            btnOut1.DOScale (Vector3.zero, m_bncTime - 0.2f);
            btnOut2.localScale = Vector3.one * NORMALJGTIME;
            btnOut2.DOScale (Vector3.zero, m_bncTime - 0.2f);
            StopAllCoroutines();
            AfterTime (m_bncTime, delegate {
                // Fires after m_bncTime. If both halves were hit, OnRedBtnClick has already left
                // OutWait and nothing happens. If only one was hit, the state is still OutWait and
                // only the other half counts as a miss.
                if (m_btnState == TrainingBtnState.OutWait) {
                    if (redBtn1Trans.GetComponent<Button> ().enabled || redBtn2Trans.GetComponent<Button> ().enabled) {
                        CloseRedLight ();
                        if (redBtn1Trans.GetComponent<Button> ().enabled)
                        {
                            redBtn1Trans.GetComponent<ParticleSystem>().Play ();
                            AudioManager.Instance.PlaySoundEffect ("Add/miss");
                            btnOut1.DOKill ();
                            btnOut1.localScale = Vector3.zero;
                            redBtn1Trans.GetComponent<Button> ().enabled = false;
                            redBtn1Trans.GetComponent<Image> ().sprite = missSpr;
                            // Each missed half costs one point, so missing both costs two, and the
                            // score never drops below 0. The bar updates here at once, while hits
                            // update it only when their star lands.
                            m_compeleteCur -= 1f;
                            if (m_compeleteCur <= 0)
                                m_compeleteCur = 0;
                            bar.progress = m_compeleteCur / ALLCOMPELETE;
                            bar.transform.Find ("txt/cur").GetComponent<Text> ().text = m_compeleteCur.ToString ();
                            redBtn1Trans.GetComponent<Image> ().SetNativeSize ();
                            // Once the miss sprite has faded out over one second, the image gets
                            // timeOutXXSr and full alpha again, ready to be armed next time.
                            redBtn1Trans.GetComponent<Image> ().DOFade (0f, 1f).OnComplete (delegate {
                                redBtn1Trans.GetComponent<Image> ().sprite = timeOutXXSr;
                                redBtn1Trans.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
                            });
                        }

                        if (redBtn2Trans.GetComponent<Button> ().enabled)
                        {
                            redBtn2Trans.GetComponent<ParticleSystem>().Play ();
                            AudioManager.Instance.PlaySoundEffect ("Add/miss");
                            btnOut2.DOKill ();
                            btnOut2.localScale = Vector3.zero;
                            redBtn2Trans.GetComponent<Button> ().enabled = false;
                            redBtn2Trans.GetComponent<Image> ().sprite = missSpr;
                            m_compeleteCur -= 1f;
                            if (m_compeleteCur <= 0)
                                m_compeleteCur = 0;
                            bar.progress = m_compeleteCur / ALLCOMPELETE;
                            bar.transform.Find ("txt/cur").GetComponent<Text> ().text = m_compeleteCur.ToString ();
                            redBtn2Trans.GetComponent<Image> ().SetNativeSize ();
                            redBtn2Trans.GetComponent<Image> ().DOFade (0f, 1f).OnComplete (delegate {
                                redBtn2Trans.GetComponent<Image> ().sprite = timeOutXXSr;
                                redBtn2Trans.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
                            });
                        }
                        // After a miss the clip loop pauses and the trip clip plays; both branches
                        // of the random pick play it. Training restarts after the trip's length,
                        // unless OverGame has set None in the meantime.
                        m_btnState = TrainingBtnState.Out;

                        int index = Random.Range (1, 3);
                        StopAllCoroutines();
                        m_playAnimator = false;
                        girlAnimator.Play (index == 1 ? "trip" : "trip"); 

                        AfterTime (index == 1 ? ActionNameToTime ("trip")
                            : ActionNameToTime ("trip"), delegate {
                            if (m_btnState == TrainingBtnState.Out || m_btnState == TrainingBtnState.InWait)
                                StartTraning ();
                        });

                    }
                }

            });
        }
    }

    private void BlueBtnOut ()
    {
        if (m_btnState != TrainingBtnState.InWait)
            return;

        blueBtn.gameObject.SetActive (true);

        Transform btn = blueBtn.transform.Find ("btn");
        // The roll runs 1 to 10 and half of the values are even, so both sides are equally likely.
        bool isLeft = Random.Range (1, 11) % 2 == 0 ? true : false;
        float xPos = 0f;
        float yPos = 0f;
        // y from -280 to 369.
        yPos = Random.Range (-280, 370);
        if (isLeft) {
            xPos = Random.Range (-150, -260);
        } else {
            // Right side: x from 130 to 249.
            xPos = Random.Range (130, 250);
        }
        // A blue button that is still armed is not moved or re-armed, and the state then stays
        // InWait.
        if (!btn.GetComponent<Button> ().enabled) {
            btn.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (xPos, yPos);
            btn.GetComponent<Image> ().sprite = blueSpr;
            btn.GetComponent<Button> ().enabled = true;
            btn.GetComponent<RectTransform> ().sizeDelta = new Vector2 (ALLCOMPELETE, ALLCOMPELETE);
            m_btnState = TrainingBtnState.In;
        }
        if (m_btnState == TrainingBtnState.In) {
            m_btnState = TrainingBtnState.OutWait;
            Transform btnOut = btn.Find ("btnOut");
            //这里为了让动画再延迟的情况下动画和动画同事开始需要设置localScale
            btnOut.localScale = Vector3.one * NORMALJGTIME;
            btnOut.DOScale (Vector3.zero, m_bncTime - 0.2f);

            StopAllCoroutines();
            // Same timeout rule as the red pair, with a single button. If it was hit, the state
            // has left OutWait and the callback does nothing.
            AfterTime (m_bncTime, delegate {
                if (m_btnState == TrainingBtnState.OutWait) {
                    if (btn.GetComponent<Button> ().enabled) {
                        btn.GetComponent<ParticleSystem>().Play ();
                        AudioManager.Instance.PlaySoundEffect ("Add/miss");
                        btnOut.DOKill ();
                        btnOut.localScale = Vector3.zero;
                        btn.GetComponent<Button> ().enabled = false;
                        btn.GetComponent<Image> ().sprite = missSpr;
                        m_compeleteCur -= 1f;
                        if (m_compeleteCur <= 0)
                            m_compeleteCur = 0;
                        bar.progress = m_compeleteCur / ALLCOMPELETE;
                        bar.transform.Find ("txt/cur").GetComponent<Text> ().text = m_compeleteCur.ToString ();
                        btn.GetComponent<Image> ().SetNativeSize ();
                        btn.GetComponent<Image> ().DOFade (0f, 1f).OnComplete (delegate {
                            btn.GetComponent<Image> ().sprite = timeOutXXSr;
                            btn.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
                        });
                        m_btnState = TrainingBtnState.Out;
                        int index = Random.Range (1, 3);
                        StopAllCoroutines();
                        m_playAnimator = false;

                        girlAnimator.Play (index == 1 ? "trip" : "trip"); 

                        AfterTime (index == 1 ? ActionNameToTime ("trip")
                            : ActionNameToTime ("trip"), delegate {
                            if (m_btnState == TrainingBtnState.Out || m_btnState == TrainingBtnState.InWait)
                                StartTraning ();
                        });
                    }
                }

            });
        }
    }

    #endregion

    #region btnClickEvent
    /// <summary>
    /// Taps count only while a button is up (In or OutWait). The click sound plays even when the
    /// tapped button is already disarmed.
    /// </summary>
    public void OnBlueBtnClick ()
    {
        if (m_btnState == TrainingBtnState.In || m_btnState == TrainingBtnState.OutWait) 
        {
            if (m_clickAdoiu > 3)
                m_clickAdoiu = 1;
            AudioManager.Instance.PlaySoundEffect ("Tools/item_selection_"+m_clickAdoiu);
            m_clickAdoiu++;
            if (blueBtn.transform.Find ("btn").GetComponent<Button> ().enabled) {
                Transform btnOut = blueBtn.transform.Find ("btn/btnOut");
                btnOut.DOKill ();
                btnOut.localScale = Vector3.zero;
                blueBtn.transform.Find ("btn").GetComponent<Button> ().enabled = false;
                blueBtn.transform.Find ("btn").GetComponent<Image> ().sprite = timeOutXXSr;
                m_btnState = TrainingBtnState.Out;

                // The score is clamped at 100. The bar and counter are not updated here; FlyStar
                // updates them when the star lands.
                m_compeleteCur += m_compeleteAdd;
                if (m_compeleteCur >= ALLCOMPELETE)
                    m_compeleteCur = ALLCOMPELETE;
                FlyStar (blueBtn.transform.Find ("btn").gameObject);
            }
            // After a hit the state is Out, so the next spawn is scheduled m_jgTime later. The
            // timeout still pending for this button then finds no OutWait and does nothing.
            if (m_btnState == TrainingBtnState.Out) {
                m_btnState = TrainingBtnState.InWait;
                AfterTime (m_jgTime, delegate {
                    if (m_btnState == TrainingBtnState.InWait)
                        TraningBtn ();
                });
            }
        }
    }

    /// <summary>
    /// rBtn is the tapped half of the red pair. Each half scores on its own, so a full pair is
    /// worth two hits.
    /// </summary>
    public void OnRedBtnClick (Transform rBtn)
    {   
        if (m_btnState == TrainingBtnState.In || m_btnState == TrainingBtnState.OutWait) 
        {
            if (m_clickAdoiu > 3)
                m_clickAdoiu = 1;
            AudioManager.Instance.PlaySoundEffect ("Tools/item_selection_"+m_clickAdoiu);
            m_clickAdoiu++;
            if (rBtn.GetComponent<Button> ().enabled) {
                Transform btnOut = rBtn.Find ("btnOut");
                // The red light stops on the first half hit, not when both halves are done.
                CloseRedLight ();
                btnOut.DOKill ();
                btnOut.localScale = Vector3.zero;
                rBtn.GetComponent<Button> ().enabled = false;
                rBtn.GetComponent<Image> ().sprite = timeOutXXSr;
                // The state moves to Out only when both red1Btn and red2Btn are disarmed. Until
                // then the other half can still be tapped, and the pending timeout can still count
                // it as a miss.
                if (!red1Btn.GetComponent<Button> ().enabled && !red2Btn.GetComponent<Button> ().enabled)
                    m_btnState = TrainingBtnState.Out;           
                m_compeleteCur += m_compeleteAdd;
                if (m_compeleteCur >= ALLCOMPELETE)
                    m_compeleteCur = ALLCOMPELETE;
                FlyStar (rBtn.gameObject);
            }
            if (m_btnState == TrainingBtnState.Out) {
                m_btnState = TrainingBtnState.InWait;
                AfterTime (m_jgTime, delegate {
                    if (m_btnState == TrainingBtnState.InWait)
                        TraningBtn ();
                });
            }
        }
    }
    #endregion

    /// <summary>
    /// Spawns a star on the hit button and grows it to twice its size in 0.2 s. It then moves the
    /// star under toObj and flies it to m_toStarPos in 0.5 s while it scales back to 1 over 0.7 s.
    /// Setting transform.parent keeps the world position, so the flight starts where the button
    /// was.
    /// </summary>
    private void FlyStar (GameObject fromObj)
    {
        GameObject starObj = Instantiate (starCloneObj) as GameObject;
        starObj.transform.parent = fromObj.transform;
        starObj.transform.localScale = Vector3.zero;
        starObj.transform.localEulerAngles = Vector3.zero;
        starObj.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
        starObj.transform.DOKill ();
        fromObj.GetComponent<ParticleSystem> ().Play ();
        starObj.transform.DOScale (Vector3.one * 2f, 0.2f).OnComplete (delegate {
            starObj.transform.parent = toObj.transform;
            starObj.transform.DOScale (Vector3.one * 1f, 0.7f);
            starObj.GetComponent<RectTransform> ().DOAnchorPos (m_toStarPos, 0.5f).OnComplete (delegate {
                Destroy (starObj);
                starObj = null;
                // The bar and counter show the score at the moment the star lands, so each of
                // several stars in flight shows the latest value.
                bar.SetProgressValue (0.1f, m_compeleteCur / ALLCOMPELETE);
                bar.transform.Find ("txt/cur").GetComponent<Text> ().text = m_compeleteCur.ToString ();
                // Only a landing star can end the round. GYMStar rises by one, capped at 3, and
                // only the first time this component reaches full score. OverGame ignores any
                // stars that land later.
                if (m_compeleteCur >= ALLCOMPELETE) {
                    if (!m_star) {
                        m_star = true;
                        int starNum = PlayerPrefs.GetInt ("GYMStar", 0); 
                        starNum += 1;
                        if (starNum >= 3)
                            starNum = 3;
                        PlayerPrefs.SetInt ("GYMStar", starNum);
                    }
                    OverGame ();
                        
                }

            });
        });
    }

    #region Preload
    /// <summary>
    /// Builds the coach dialog in advance and hides it. CoatchD1 and CoatchD2 build it themselves
    /// if this step was skipped.
    /// </summary>
    public void PreLoad ()
    {
        m_coathTrans = CloneShowDialog ("Coach", Vector2.zero); 
        SetCaracterInfo (m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2 (-150f, -950f), null);
        m_coathTrans.gameObject.SetActive (false);
    }

    /// <summary>
    /// Shows the coach with the first hint. The clip and voice start once the character is shown.
    /// The bubble closes after 4 s and cb runs 0.5 s after that.
    /// </summary>
    public void CoatchD1 (System.Action cb = null)
    {
        if (null == m_coathTrans) {
            m_coathTrans = CloneShowDialog ("Coach", Vector2.zero); 
            SetCaracterInfo (m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2 (-150f, -950f), null);
        }
        m_coathTrans.gameObject.SetActive (true);
        SetTxtInfo (m_coathTrans, "The more difficult the \n" +
        "moves, the higher the \n" +
        "scores.", new Vector2 (-78f, 80f));
        SetDialogInfo (m_coathTrans, new Vector2 (100, 100), new Vector2 (-82f, 107f), 
            new Vector2 (-82f, 49f), new Vector2 (-204f, 49f), true);
        ShowCaracter (m_coathTrans, delegate {
            m_coathTrans.Find ("Caracter/cObj").GetComponent<Armature> ().sortingOrder = 2;
            m_coathTrans.Find ("Caracter/cObj").GetComponent<Animator> ().Play ("0019_coach_training_2");
            AudioManager.Instance.PlaySoundEffect ("VO/guide-coach/training 2");
            ScaleDialogOnly (m_coathTrans, true);
        });
        AfterTime (4f, delegate {
            ScaleDialogOnly (m_coathTrans, false);
                
        });
        AfterTime (4.5f, delegate {
            if (cb != null) {
                cb.Invoke ();
            }
                
        });
    }


    /// <summary>
    /// Same flow with the second hint on a shorter schedule: the bubble closes at 3.6 s and cb runs
    /// at 4.1 s.
    /// </summary>
    public void CoatchD2 (System.Action cb = null)
    {
        if (null == m_coathTrans) {
            m_coathTrans = CloneShowDialog ("Coach", Vector2.zero); 
            SetCaracterInfo (m_coathTrans, "Coach", "blink_stand", 0.8f, new Vector2 (-150f, -950f), null);
        }
        m_coathTrans.gameObject.SetActive (true);
        SetTxtInfo (m_coathTrans, "Heaven helps those \n" +
        "who help themselves. \n" +
        "The more training \n" +
        "you do, the better.", new Vector2 (-78f, 80f));
        SetDialogInfo (m_coathTrans, new Vector2 (100, 100), new Vector2 (-82f, 107f), 
            new Vector2 (-82f, 49f), new Vector2 (-204f, 49f), true);
        ShowCaracter (m_coathTrans, delegate {
            m_coathTrans.Find ("Caracter/cObj").GetComponent<Armature> ().sortingOrder = 2;
            m_coathTrans.Find ("Caracter/cObj").GetComponent<Animator> ().Play ("0019_coach_training_3");
            AudioManager.Instance.PlaySoundEffect ("VO/guide-coach/training 3");
            ScaleDialogOnly (m_coathTrans, true);
        });
        AfterTime (3.6f, delegate {
            ScaleDialogOnly (m_coathTrans, false);
                
        });
        AfterTime (4.1f, delegate {
            if (cb != null) {
                cb.Invoke ();
            }
                
        });
    }

    /// <summary>
    /// Needs m_coathTrans to exist, so PreLoad or a CoatchD method must have run first. It hides
    /// the coach and shows the three hideObj objects.
    /// </summary>
    public void OverPlayCoatch ()
    {
        m_coathTrans.gameObject.SetActive (false);
        hideObj1.SetActive (true);
        hideObj2.SetActive (true);
        hideObj3.SetActive (true);
    }

    #endregion  
    /// <summary>
    /// Ends a round. Setting None makes every pending callback and any tap do nothing, and both
    /// button groups and the light are shut off. OpenLv is raised to at least 4 and kept if it is
    /// already higher.
    /// </summary>
    private void OverGame ()
    {
        if (m_isFinish)
            return;
        m_isFinish = true;
        StopAllCoroutines ();
        m_btnState = TrainingBtnState.None;
        blueBtn.gameObject.SetActive (false);
        redBtn.gameObject.SetActive (false);
        // A red half left armed would keep the replay's first red pair from being armed.
        red1Btn.GetComponent<Button> ().enabled = false;
        red2Btn.GetComponent<Button> ().enabled = false;
        CloseRedLight ();

        m_playAnimator = false;
        girlAnimator.Play ("breath"); 

        if (PlayerPrefs.GetInt ("OpenLv", 1) < 4) 
        {
            PlayerPrefs.SetInt ("OpenLv", 4);
        }
             
        AudioManager.Instance.PlaySoundEffect ("UI/button_shop_pop");
        ConfirmPopUpController.CreateAlert ().Show ("Congratulations! You've passed the training. Wanna increase more skills?", (bool resut) => {
            if (resut)
            {
                // Replay resets the score and the bar and reruns the countdown. The difficulty
                // timings chosen before are kept; the new round can end again.
                m_isFinish = false;
                m_compeleteCur = 0;
                bar.transform.Find ("txt/cur").GetComponent<Text> ().text = m_compeleteCur.ToString ();
                bar.progress = 0;
                TimeAbout (timeOut3Sr);
            }
            else
            {
                // Declining the replay opens the RoleJfController alert instead.
                RoleJfController.CreateAlert ().Show (null);
            }
        });
    }
}

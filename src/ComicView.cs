/*
 * Plays a scripted intro scene between a coach and a girl character. PreLoad dresses the girl's
 * armature and loads the backdrop. StartUp walks her in, and ShowBegin then runs five timed dialog
 * steps before loading the Map scene. m_showStep records which line is current, and m_canSkip
 * opens a tap window about one second into each line that closes when its bubble shrinks.
 * NoSeeShow uses both to cut the current line and call a ShowStepN method, which reschedules the
 * remaining steps from that point. Each ending stops audio and coroutines and spawns a Loading
 * object aimed at Map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Bones2D;

using DG.Tweening;
using Random = UnityEngine.Random;

public class ComicView : CommonUIManager
{
    public GameObject skipBtnObj;

    public SpriteRenderer bgSr;
    
    public GameObject coachObj;
    public GameObject girlObj;
    
    public Animator coachAnimator;
    public Animator girlAnimator;

    /// <summary>
    /// Dialog clones made by CloneShowDialog. The second and third lines of a speaker reuse them if
    /// they exist, and the ShowStepN methods collapse their Dialog child when a line is skipped.
    /// </summary>
    private Transform m_coachTrans;
    private Transform m_girlTrans;

    public Transform finger;

    /// <summary>
    /// True only during a line's tap window. Each dialog sets it one second after the line starts
    /// and clears it when the bubble shrinks, and a skip also clears it, so NoSeeShow ignores taps
    /// outside the window.
    /// </summary>
    public bool m_canSkip;

    public GameObject showBtn;

    /// <summary>
    /// Stays 0 until ShowBegin, then holds 1 to 5 for the dialog now playing. NoSeeShow jumps to
    /// the step after it.
    /// </summary>
    private int m_showStep=0;

    public Armature girlArm;

    public SpriteRenderer sdl;
    public SpriteRenderer sdr;
    
    /// <summary>
    /// Requests each garment texture asynchronously and swaps it into the named armature slot when
    /// it arrives. Left and right limbs reuse one texture, and a slot keeps its old image if the
    /// load returns null. The shoes go through the coroutine loader into the sdl and sdr sprite
    /// renderers instead.
    /// </summary>
    public void PreLoad()
    {
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_HC/cloth_7.png",
            girlArm, "body_0");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_BC/back_cloth_7.png",
            girlArm, "back_body");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_NeckLace/necklace_7.png",
            girlArm, "necklace_09");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_HPants/q_7.png",
            girlArm, "dress_0");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_BPants/pants_h_7.png",
            girlArm, "back_ass");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_ArmL/cloth_arm_l_7.png",
            girlArm, "arm_l");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_ArmR/cloth_arm_r_7.png",
            girlArm, "arm_r");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_ForeArmL/forearm_l_7.png",
            girlArm, "forearm_dl");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_ForeArmL/forearm_l_7.png",
            girlArm, "forearm_dr");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_7.png",
            girlArm, "leg_dr");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_7.png",
            girlArm, "leg_dl");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Shoes/C19_Shoes_3/fool_q_6.png",
            girlArm, "foot_dl");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Shoes/C19_Shoes_3/fool_q_6.png",
            girlArm, "foot_dr");
        LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_1/shoe_6.png",sdl);
        LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_1/shoe_6.png",sdr);
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_7.png",
        girlArm, "foreleg_dl");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_7.png",
        girlArm, "foreleg_dr");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_7.png",
        girlArm, "back_foreleg_dr");
        LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_7.png",
        girlArm, "back_foreleg_dl");

        // Starts the idle loop now. StartUp switches to the walk clip and back to this one when
        // the walk ends.
        girlArm.GetComponent<Animator>().Play("action_breath2");

        // The story flags are written at load time, before any dialog plays, so the PlayerPrefs
        // value is stored even if the scene is left early.
        GameManager.Instance.unlockStory = true;
        PlayerPrefs.SetInt("story", 1);
        
        // The background is fetched synchronously through GetAsset, and only its sprite is used.
        bgSr.sprite = ResManager.Instance.GetAsset("C19_Bg/C19_TrainingBg.png",
            ResManager.AssetPath.StreamingAssets).sprite;
        
    }

    /// <summary>
    /// Same flow as LoadTexture2DReplaceCloth but calls ChangeSpriteFrame instead of
    /// ChangeSpriteMesh. cb runs only after a non-null load, so callers get no signal on failure.
    /// </summary>
    public void LoadT2DReplaceFrame(string urlPath, Armature armature, string changeName, System.Action cb = null)
    {
        var asset = new ResManager.Asset(urlPath, ResManager.AssetType.Texture2D, ResManager.AssetPath.StreamingAssets, false);
        ResManager.Instance.LoadAsset(asset, (t) =>
        {
            if (t != null)
            {
                armature.ChangeSpriteFrame(changeName,t.texture,null,true);
                if (cb != null) cb();
            }
        });
    }

    public void LoadOrReplaceTex(string url, System.Action<Texture2D> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplace(url, callBack));
    }
    
    /// <summary>
    /// Fetches a file under the streaming assets path. On success the texture gets clamp wrapping
    /// and is named after url before being passed to callBack; on any error callBack gets null. The
    /// request is disposed at the end in both cases.
    /// </summary>
    IEnumerator LoadTextureAndReplace(string url, System.Action<Texture2D> callBack)
    {
        var www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                // textureNonReadable yields a texture whose pixels cannot be read back from
                // script.
                var texure = www.textureNonReadable;
                texure.wrapMode = TextureWrapMode.Clamp;
                texure.name = url;
                
                if (callBack!=null)
                    callBack(texure);
            }
            else
            {
                if (callBack != null) callBack(null);
            }

        }

        www.Dispose();
    }
    
    /// <summary>
    /// Wraps the path in a StreamingAssets Texture2D asset and, once ResManager delivers it,
    /// replaces the mesh texture of slot changeName. The callback fires only after a successful
    /// swap.
    /// </summary>
    public void LoadTexture2DReplaceCloth(string urlPath, Armature armature, string changeName, System.Action cb = null)
    {
        var asset = new ResManager.Asset(urlPath, ResManager.AssetType.Texture2D, ResManager.AssetPath.StreamingAssets, false);
        ResManager.Instance.LoadAsset(asset, (t) =>
        {
            if (t != null)
            {
                armature.ChangeSpriteMesh(changeName,t.texture,null,true);
                if (cb != null) cb();
            }
        });
    }
    
    public void LoadOrReplaceTex(string url,SpriteRenderer sr, System.Action<Texture2D> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplace(url, sr,callBack));
    }
    
    /// <summary>
    /// Same load as the overload without a renderer, but it also installs the texture as a sprite
    /// on sr.
    /// </summary>
    IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr,System.Action<Texture2D> callBack)
    {
        var www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                var texure = www.textureNonReadable;
                texure.wrapMode = TextureWrapMode.Clamp;

                // Unity's bool conversion also rejects a destroyed renderer, so a renderer removed
                // during the download is skipped.
                if (sr)
                {
                    // The sprite covers the whole texture, is pivoted at its centre and uses 100
                    // pixels per unit. For example, a 200×100 texture becomes a 2×1 world-unit
                    // sprite.
                    sr.sprite = Sprite.Create(texure,new Rect(0,0,texure.width,texure.height),Vector2.one*0.5f,100);
                }

                texure.name = url;
                if (callBack!=null)
                    callBack(texure);
            }
            else
            {
                if (callBack != null) callBack(null);
            }

        }

        www.Dispose();
    }

    /// <summary>
    /// 展示UI
    /// </summary>
    public void StartUp()
    {
        // DOKill drops any earlier tween so a repeated StartUp does not stack scale animations.
        // The button begins popping to 0.6 scale after 3.5 s and finishes at 4 s, when the pop
        // sound plays.
        skipBtnObj.transform.DOKill();
        skipBtnObj.transform.DOScale(Vector3.one * 0.6f,0.5f).SetEase(Ease.OutBack).SetDelay(3.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop");
        });
        skipBtnObj.GetComponent<Button>().enabled = true;

        // The coach is placed straight at its spot while the girl walks in.
        coachObj.transform.localPosition = new Vector3(2 ,-3.2f, 0);
        
        girlArm.GetComponent<Animator>().Play("0019_action_walk");
        // The girl's parent transform moves to (-1.7, -3.2) over one second. Only on arrival does
        // she return to breathing and the dialogs begin, so ShowBegin starts one second after
        // StartUp.
        girlArm.transform.parent.DOKill();
        girlArm.transform.parent.DOLocalMove(new Vector3(-1.7f,-3.2f,0), 1).OnComplete(() =>
        {
            girlArm.GetComponent<Animator>().Play("action_breath2");

            ShowBegin();
        });

    }
    
    
    /// <summary>
    /// The 0.5 s delay lets the click sound play before StopAll silences everything.
    /// StopAllCoroutines also ends any texture loads still running on this component.
    /// </summary>
    public void OnClickSkip()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // The comic takes no more taps, so NoSeeShow cannot cancel the pending skip.
        showBtn.SetActive(false);
        AfterTime(0.5f,()=>
        {
            AudioManager.Instance.StopAll();
            StopAllCoroutines();
            var ui = Object.Instantiate(Resources.Load<Loading>("Loading"));
            ui.nextScene = "Map";
        });
    }

    /// <summary>
    /// First coach line, which always clones a fresh coach bubble and stores it for later steps.
    /// The tap window opens at 1 s together with the pointing finger and closes at 3.5 s when the
    /// bubble shrinks, half a second before ShowBegin's next step at 4 s.
    /// </summary>
    private void CoathD1()
    {
        m_coachTrans=CloneShowDialog("Coatch",new Vector2(0,0));
        m_coachTrans.localPosition = Vector3.zero;
        SetTxtInfo(m_coachTrans,"Bravo, what a nice job!", new Vector2(2f, -100));
        SetDialogInfo(m_coachTrans, new Vector2(100, 100), new Vector2(4, -74), new Vector2(4, -121), new Vector2(45, -151),false);
        
        coachAnimator.Play("0019_coach_bravo_what");

        AudioManager.Instance.PlaySoundEffect("VO/intro/coach/1 - Bravo, what a nice job!");
        
        ScaleDialogOnly(m_coachTrans, true);

        
        // The finger pulse appears only during this first line's tap window.
        AfterTime(1,()=>
        {
            FingerScaleByOne(new Vector3(0.48f,3.45f,0),true);
            
            if(!m_canSkip)
                m_canSkip= true;
        });
        AfterTime(3.5f, () =>
        {
            FingerScaleByOne(Vector3.zero,false);

            m_canSkip = false;
            ScaleDialogOnly(m_coachTrans, false);
        });
    }

    /// <summary>
    /// Reuses the bubble from CoathD1 and creates one only if a path arrives without it. The bubble
    /// hides 6.1 s after the line starts; under ShowBegin's start at 4 s that is 10.1 s, before the
    /// next line at 10.6 s.
    /// </summary>
    private void CoathD2()
    {
        if (m_coachTrans == null )
        {
            m_coachTrans = CloneShowDialog("Coatch",new Vector2(0,0));
            m_coachTrans.localPosition = Vector3.zero;
        }

        SetTxtInfo(m_coachTrans,"But you will be even better\nwith my help. Do you\nwant to join the Ice\nSkating Academy?", new Vector2(6f, -98));
        SetDialogInfo(m_coachTrans, new Vector2(100, 100), new Vector2(4, -74), new Vector2(4, -121), new Vector2(45, -151),false);
        
       coachAnimator.Play("0019_coach_but_you");

       AudioManager.Instance.PlaySoundEffect("VO/intro/coach/2 - But you will be even better with my help. Do you want to join the Ice Skating Academy");
       
        ScaleDialogOnly(m_coachTrans, true);
        
        AfterTime(1,()=>
        {
            if(!m_canSkip)
                m_canSkip= true;
        });
        AfterTime(6.1f, () =>
        {
            m_canSkip = false;
            ScaleDialogOnly(m_coachTrans, false);
        });
    }
    
    
    /// <summary>
    /// Third coach line, with a tap window from 1 s to 3 s. Like CoathD2, it creates the coach
    /// bubble only if none exists.
    /// </summary>
    private void CoathD3()
    {
        if (m_coachTrans == null )
        {
            m_coachTrans = CloneShowDialog("Coatch",new Vector2(0,0));
            m_coachTrans.localPosition = Vector3.zero;
        }

        SetTxtInfo(m_coachTrans,"I'm coach Amanda.", new Vector2(2f, -100));
        SetDialogInfo(m_coachTrans, new Vector2(100, 100), new Vector2(4, -74), new Vector2(4, -121), new Vector2(45, -151),false);
        
           coachAnimator.Play("0019_coach_im_coach");

           AudioManager.Instance.PlaySoundEffect("VO/intro/coach/3 - I'm coach Amanda");
        
        ScaleDialogOnly(m_coachTrans, true);
        
        AfterTime(1,()=>
        {
            if(!m_canSkip)
                m_canSkip= true;
        });
        AfterTime(3, () =>
        {
            m_canSkip = false;
            ScaleDialogOnly(m_coachTrans, false);
        });
    }

    
    /// <summary>
    /// Switches to the girl's own bubble, always cloned fresh and laid out with the girl-side
    /// arguments. The bubble hides at 3.4 s.
    /// </summary>
    private void GirlD1()
    {
        m_girlTrans=CloneShowDialog("Girl",new Vector2(0,0));
        m_girlTrans.localPosition = Vector3.zero;
        
        SetTxtInfo(m_girlTrans,"Wow, that's\nmy dream place!", new Vector2(4f, -95));
        SetDialogInfo(m_girlTrans, new Vector2(100, 100), new Vector2(4, -74), new Vector2(4, -121), new Vector2(-35, -151),true);
        
        girlAnimator.Play("0019_girl_vo1");
        
        AudioManager.Instance.PlaySoundEffect("VO/intro/main character/1 - Wow, that's my dream place!");
        
        ScaleDialogOnly(m_girlTrans, true);
        
        AfterTime(1,()=>
        {
            if(!m_canSkip)
                m_canSkip= true;
        });
        AfterTime(3.4f, () =>
        {
            m_canSkip = false;
            ScaleDialogOnly(m_girlTrans, false);
        });
    }

    /// <summary>
    /// Final line, reusing the girl bubble from GirlD1. Under ShowBegin its window closes at 18 +
    /// 3.4 = 21.4 s, before the exit at 22 s.
    /// </summary>
    private void GirlD2()
    {
        if (m_girlTrans == null )
        {
            m_girlTrans = CloneShowDialog("Girl",new Vector2(0,0));
            m_girlTrans.localPosition = Vector3.zero;
        }

        SetTxtInfo(m_girlTrans,"Yes, sure!\nCount me in.", new Vector2(4f, -95));
        SetDialogInfo(m_girlTrans, new Vector2(100, 100), new Vector2(4, -74), new Vector2(4, -121), new Vector2(-35, -151),true);
        
        girlAnimator.Play("0019_girl_vo2");
        
        AudioManager.Instance.PlaySoundEffect("VO/intro/main character/2 - Yes, sure! Count me in");
        ScaleDialogOnly(m_girlTrans, true);
        
        AfterTime(1,()=>
        {
            if(!m_canSkip)
                m_canSkip= true;
        });
        AfterTime(3.4f, () =>
        {
            m_canSkip = false;
            ScaleDialogOnly(m_girlTrans, false);
        });
    }
    
    /// <summary>
    /// Schedules every step at offsets from now: 0, 4, 10.6, 14.1 and 18 s, with the exit at 22 s.
    /// Each callback sets m_showStep before calling its dialog so NoSeeShow knows which line is
    /// playing.
    /// </summary>
    public void ShowBegin()
    {
        showBtn.SetActive(true);
        
        m_showStep = 1;
        
        CoathD1();
        AfterTime(4, () =>
        {
            m_showStep = 2;
            CoathD2();
        });
        
        AfterTime(10.6f, () =>
        {
            m_showStep = 3;
            CoathD3();
        });
        
        AfterTime(14.1f, () =>
        {
            m_showStep = 4;
            GirlD1();
        });
        AfterTime(18, () =>
        {
            m_showStep = 5;
            GirlD2();
        });
        // The same exit sequence closes every ShowStepN. It shuts the tap window, hides showBtn
        // and the inherited mask, silences audio and stops coroutines, then hands off to a Loading
        // object that opens the Map scene.
        AfterTime(22, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            AudioManager.Instance.StopAll();
            StopAllCoroutines();
            var ui = Object.Instantiate(Resources.Load<Loading>("Loading"));
            ui.nextScene = "Map";
        });
    }

    /// <summary>
    /// Cuts the first coach line by stopping its voice clip, collapsing the bubble's Dialog child
    /// at once and putting the coach in blink_stand, then replays from step 2. The later offsets
    /// are ShowBegin's minus 4; for example, step 3 lands at 10.6 − 4 = 6.6 s and the exit at 22 −
    /// 4 = 18 s.
    /// </summary>
    private void ShowStep2()
    {
        if (m_coachTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/intro/coach/1 - Bravo, what a nice job!");
            m_coachTrans.Find("Dialog").transform.localScale = Vector3.zero;
            coachAnimator.Play("blink_stand");
        }
        
        
        m_showStep = 2;
        CoathD2();
        AfterTime(6.6f, () =>
        {
            m_showStep = 3;
            CoathD3();
        });
        
        AfterTime(10.1f, () =>
        {
            m_showStep = 4;
            GirlD1();
        });
        AfterTime(14, () =>
        {
            m_showStep = 5;
            GirlD2();
        });
        AfterTime(18, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            AudioManager.Instance.StopAll();
            StopAllCoroutines();
            var ui = Object.Instantiate(Resources.Load<Loading>("Loading"));
            ui.nextScene = "Map";
        });
    }
    
    /// <summary>
    /// Skips the second coach line. The offsets are ShowBegin's minus 10.6, so GirlD1 runs at 14.1
    /// − 10.6 = 3.5 s and the exit at 22 − 10.6 = 11.4 s.
    /// </summary>
    private void ShowStep3()
    {
        if (m_coachTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/intro/coach/2 - But you will be even better with my help. Do you want to join the Ice Skating Academy");
            m_coachTrans.Find("Dialog").transform.localScale = Vector3.zero;
            coachAnimator.Play("blink_stand");
        }
       
        
        m_showStep = 3;
        CoathD3();
        
        AfterTime(3.5f, () =>
        {
            m_showStep = 4;
            GirlD1();
        });
        AfterTime(7.4f, () =>
        {
            m_showStep = 5;
            GirlD2();
        });
        AfterTime(11.4f, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            AudioManager.Instance.StopAll();
            StopAllCoroutines();
            var ui = Object.Instantiate(Resources.Load<Loading>("Loading"));
            ui.nextScene = "Map";
        });
    }
    
    /// <summary>
    /// Skips the third coach line and hands over to the girl's lines. GirlD1 creates her bubble, so
    /// m_girlTrans need not exist yet.
    /// </summary>
    private void ShowStep4()
    {
        if (m_coachTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/intro/coach/3 - I'm coach Amanda");
            m_coachTrans.Find("Dialog").transform.localScale = Vector3.zero;
            coachAnimator.Play("blink_stand");
        }
        
        
        m_showStep = 4;
        GirlD1();
        AfterTime(3.4f, () =>
        {
            m_showStep = 5;
            GirlD2();
        });
        AfterTime(7.4f, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            AudioManager.Instance.StopAll();
            StopAllCoroutines();
            var ui = Object.Instantiate(Resources.Load<Loading>("Loading"));
            ui.nextScene = "Map";
        });
    }
    
    /// <summary>
    /// Skips the girl's first line and plays only GirlD2, then moves on to Map 4 s later, the same
    /// gap as ShowBegin's 18 to 22 s.
    /// </summary>
    private void ShowStep5()
    {
        if (m_girlTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/intro/main character/1 - Wow, that's my dream place!");
            m_girlTrans.Find("Dialog").transform.localScale = Vector3.zero;
            girlAnimator.Play("action_breath2");
        }
        
        m_showStep = 5;
        GirlD2();
        AfterTime(4, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            AudioManager.Instance.StopAll();
            StopAllCoroutines();
            var ui = Object.Instantiate(Resources.Load<Loading>("Loading"));
            ui.nextScene = "Map";
        });
    }
    
    /// <summary>
    /// Skipping the last line ends the comic at once, without waiting for any timer.
    /// </summary>
    private void ShowStep6()
    {
        if (m_girlTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/intro/main character/2 - Yes, sure! Count me in");
            m_girlTrans.Find("Dialog").transform.localScale = Vector3.zero;
            girlAnimator.Play("action_breath2");
        }
       
        m_canSkip = false;
        showBtn.SetActive(false);
        maskObj.SetActive(false);
        AudioManager.Instance.StopAll();
        StopAllCoroutines();
        var ui = Object.Instantiate(Resources.Load<Loading>("Loading"));
        ui.nextScene = "Map";
    }
    
    /// <summary>
    /// With isShow true, places the finger at from and pulses it between scale 1 and 0.8 every half
    /// second forever (yoyo loops, count -1); otherwise it hides the finger. DOKill runs in both
    /// branches so an earlier pulse never keeps running, and hiding resets the scale to one for the
    /// next show.
    /// </summary>
    public void FingerScaleByOne(Vector3 from,bool isShow)
    {
        if(isShow)
        {
            finger.localPosition = from;
            finger.localScale = Vector3.one;
            finger.gameObject.SetActive(true);
            finger.DOKill();
            finger.DOScale(Vector3.one * 0.8f,0.5f).SetLoops(-1,LoopType.Yoyo);
        }
        else
        {
            finger.DOKill();
            finger.gameObject.SetActive(false);
            finger.localScale = Vector3.one;
        }
    }


    static private TweenCallback ke;
    
    /// <summary>
    /// Tap handler that ignores taps outside a tap window and clears m_canSkip first, so a second
    /// tap during the jump does nothing. A step n from 1 to 5 stops this component's coroutines and
    /// starts ShowStep n+1; any other value only clears the window and the finger. For example, a
    /// tap two seconds into CoathD2 (m_showStep 2) cuts coach line two and calls ShowStep3.
    /// </summary>
    public void NoSeeShow()
    {
        if (!m_canSkip) return;
        m_canSkip = false;
        FingerScaleByOne(Vector3.zero,false);
        if (m_showStep == 1)
        {
            // Coroutines on this component are stopped before the new timeline is laid out from
            // the skipped point.
            StopAllCoroutines();
            ShowStep2();
        }  else if (m_showStep == 2)
        {
            StopAllCoroutines();
            ShowStep3();
        } else if (m_showStep == 3)
        { StopAllCoroutines();
            ShowStep4();
        }  else if (m_showStep == 4)
        {
            StopAllCoroutines();
            ShowStep5();
        }  else if (m_showStep == 5)
        {
            StopAllCoroutines();
            ShowStep6();
        }
    }
}

/*
 * Makeup scene view. PreLoad sets the background, binds each RenderTexturePainter to its source
 * texture and stores the painter's canvas texture on MainRole, then loads a default pupil image.
 * StartUp plays the coach intro and afterwards moves the girl into place and opens the first menu.
 * Eye buttons swap the pupil image and count toward star progress, and the reset buttons redraw a
 * painter from its source texture.
 */
using DG.Tweening;
using UnityEngine;

public class MakeUpView : CommonViewManager
{
    #region Tools Data
    public RenderTexturePainter browRtp;
    public RenderTexturePainter eyeLineRtp;
    public RenderTexturePainter eyeShadowRtp;
    public RenderTexturePainter eyeLashRtp;
    public RenderTexturePainter blusherRtp;
    public RenderTexturePainter lipstickURtp;
    public RenderTexturePainter lipstickDRtp;
    public Texture browTex;
    public Texture eyeLineTex;
    public Texture eyeShadowTex;
    public Texture eyeLashTex;
    public Texture blusherTex;
    public Texture lipstickUTex;
    public Texture lipstickDTex;

    public Transform girlTrans;
    #endregion

    #region func api
    public override void StartUp()
    {
        // The girl's move and the first menu both wait until the coach intro callback fires.
        MakeUpController.Instance.ui.CoatchD1(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Tools/fly");
            MakeUpController.Instance.ui.OverPlayCoatch();
            girlTrans.DOKill();
            girlTrans.DOLocalMove(new Vector3(0.5f,-19.5f,0f), 1f);  
            MakeUpController.Instance.ui.ShowFirSelect();
        });
    }

    public override void PreLoad()
    {
        bgSr.sprite = ResManager.Instance.GetAsset("C19_Bg/C19_MakeUpBg.png", ResManager.AssetPath.StreamingAssets).sprite;
        PreSetByMakeUp();
        PreLoadByCloth();
        PreLoadByHairUp();
    }
    #endregion

    #region logic func
    void OnEnable()
    {
        // The listener is tied to the object's active period, so a disabled view does not receive
        // LV_FINISH.
        Messenger.AddListener("LV_FINISH", PlayFinishPs);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("LV_FINISH", PlayFinishPs);
    }

    private void PreSetByMakeUp()
    {
        InitSaveData(ref MainRole.Instance.browTex, ref browRtp, browTex);
        InitSaveData(ref MainRole.Instance.eyeLineTex, ref eyeLineRtp, eyeLineTex);
        InitSaveData(ref MainRole.Instance.eyeShadowTex, ref eyeShadowRtp, eyeShadowTex);
        // Initialised before it is hidden, so its canvas texture is still stored on MainRole.
        eyeShadowRtp.gameObject.SetActive(false);
        InitSaveData(ref MainRole.Instance.eyeLashTex, ref eyeLashRtp, eyeLashTex);
        InitSaveData(ref MainRole.Instance.blusherTex, ref blusherRtp, blusherTex);
        InitSaveData(ref MainRole.Instance.lipstickDTex, ref lipstickDRtp, lipstickDTex);
        InitSaveData(ref MainRole.Instance.lipstickUTex, ref lipstickURtp, lipstickUTex);

        string url = "C19_MakeUp/C19_puplls/puplls_17.png";
        // eyePath is recorded only in the load callback, after the texture replacement has
        // finished.
        LoadTexture2DReplaceCloth(url, girlArm, "pupils", () =>
        {
            MainRole.Instance.eyePath = url;
        });
    }

    /// <summary>
    /// saveTex is passed by ref so the MainRole field itself is replaced; it is left unchanged when
    /// Init produces no canvas material or no main texture.
    /// </summary>
    private void InitSaveData(ref Texture saveTex, ref RenderTexturePainter rtp,Texture tex)
    {
        rtp.sourceTexture = tex;
        rtp.isShowSource = true;
        rtp.Init();
        if (rtp.canvasMat != null && rtp.canvasMat.mainTexture!=null)
        {
            saveTex = rtp.canvasMat.mainTexture;
        }
    }
    #endregion

    #region button events api
    public void OnEyeClick(GameObject ob)
    {
        MakeUpController.Instance.ui.StarJudge();
        // Takes the text after the first underscore as the pupil index, so an object named eye_5
        // loads puplls_5.png. With no underscore, IndexOf returns -1 and the whole name is used.
        string idx = ob.name.Substring(ob.name.IndexOf("_") + 1);

        string url = "C19_MakeUp/C19_puplls/puplls_" + idx + ".png";
        LoadTexture2DReplaceCloth(url,girlArm, "pupils", () =>
        {
            MainRole.Instance.eyePath = url;
        });
    }
    public void OnBrowReset()
    {
        RePainterDataNew(ref browRtp);
    }
    public void OnEyeLineReset()
    {
        RePainterDataNew(ref eyeLineRtp);
    }

    public void OnEyeShadowReset()
    {
        RePainterDataNew(ref eyeShadowRtp);
    }
    public void OnEyeLashReset()
    {
        RePainterDataNew(ref eyeLashRtp);
    }
    public void OnBlusherReset()
    {
        RePainterDataNew(ref blusherRtp);
    }
    /// <summary>
    /// Lipstick has an upper and a lower painter, and both are reset together.
    /// </summary>
    public void OnLipstickReset()
    {
        RePainterDataNew(ref lipstickURtp);
        RePainterDataNew(ref lipstickDRtp);
    }
    public void OnEyeReset()
    {
        string url = "Eye/puplls_17.png";
        LoadTexture2DReplaceCloth(url,girlArm,"pupils",()=> {
            MainRole.Instance.eyePath = url;
        });
    }

    /// <summary>
    /// Hides the current tool and copies sourceTexture over the painter's renderTexture with
    /// Graphics.Blit, which discards any strokes.
    /// </summary>
    private void RePainterDataNew(ref RenderTexturePainter rtp)
    {
        MakeUpController.Instance.ui.HideTool();
        Graphics.Blit(rtp.sourceTexture, rtp.renderTexture);
    }
    #endregion
}

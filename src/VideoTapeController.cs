/*
 * A pop-up that saves or discards a recorded sequence of numbered PNG frames. SaveMovie rotates
 * the local frame folder into one of two save slots, then opens a progress pop-up whose callback
 * starts VideoCreate. VideoCreate reads the first frame's size and opens an MJPG VideoWriter.
 * LoadOneByOne then reads, converts and writes frames 0 to N-1, one per coroutine step, updating
 * GameManager.saveValue and the progress bar. The released AVI goes to the share plugin, for MP4
 * conversion on mobile or saving in the macOS editor. Awake must run first, because it sets every
 * folder and output path.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;
using OpenCVForUnity;

/// <summary>
/// 弹出小窗口类
/// </summary>
public class VideoTapeController : MonoBehaviour
{
	public static VideoTapeController instance;

	public Image maskImg;

	public Transform container;

    /// <summary>
    /// Holds a UGUISpriteAnimation and an Image. Opening starts LoadSpr on it, and deleting stops
    /// the animation and restores oldSpr.
    /// </summary>
    public Transform videoAboutTrans;
	/// <summary>
	/// LOCALSAVE holds the frames just recorded, and MOVIE1 and MOVIE2 are the two save slots.
	/// Awake overwrites all three, whatever the inspector set.
	/// </summary>
	public string SAVEMOVIELOCALPATH;
	public string SAVEMOVIE1PATH;
	public string SAVEMOVIE2PATH;
	/// <summary>
	/// The slot folder whose frames are read back when writing the video.
	/// </summary>
	private string m_fromPath;
	/// <summary>
	/// The AVI output path. SaveMovie appends the file name to the base folder set in Awake.
	/// </summary>
	private string m_toPath;
	/// <summary>
	/// The MP4 file name passed to Avi2Mp4. It starts empty, and SaveMovie appends videoN.mp4.
	/// </summary>
	private string m_mp4Path;
    public Sprite oldSpr;
	public GameObject saveBtnObj;
	public GameObject deleteBtnObj;
	/// <summary>
	/// The single texture reused by LoadOrReplaceTex, replaced on every call.
	/// </summary>
	private Texture2D m_texture;
	/// <summary>
	/// The frame size read from 0.png. It sets the writer's frame size and the size of each Mat in
	/// LoadOneByOne.
	/// </summary>
	private Size m_dataSize;

    public Image bgImg;
    public string bgPath;

    /// <summary>
    /// The progress pop-up. LoadOneByOne calls CreateBar on it after each frame.
    /// </summary>
    private SaveVideoController svc;

    public event Action<bool> OnCallBack;

    /// <summary>
    /// Nothing in this class sets it false, so ShowByWait's wait passes on its first check.
    /// </summary>
    private bool m_loadCompelete = true;
		
    public void LoadOrReplaceTexByUi(string url, Action<Sprite> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplaceByUi(url, callBack));
    }

    IEnumerator LoadTextureAndReplaceByUi(string url, Action<Sprite> callBack)
    {
        // The url is joined to ResManager.streamingAssetPath by plain concatenation.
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
                    // The sprite covers the whole texture and has a centered pivot.
                    callBack(Sprite.Create(t2d, new UnityEngine.Rect(0, 0, t2d.width, t2d.height), Vector2.one * 0.5f));
                }
                t2d.name = url;
            }
            else
            {
                //The Error of www download.
                if (callBack != null)
                {
                    // On a download error the callback receives null, so callers must handle null.
                    callBack(null);
                }
            }
        }
        www.Dispose();
    }

    void Awake()
	{
        if (Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the editor, dataPath ends in Assets, so cutting six characters leaves the project
            // folder: /proj/Assets becomes /proj/ and then /proj/MoveSave1.
            SAVEMOVIE1PATH = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "MoveSave1";
            SAVEMOVIE2PATH = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "MoveSave2";
            SAVEMOVIELOCALPATH = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "LocalSave";
            m_toPath = Application.dataPath.Substring(0, Application.dataPath.Length - 6);
            m_mp4Path = string.Empty;
        }
        else
        {
            SAVEMOVIE1PATH = Application.persistentDataPath + "/MoveSave1";
            SAVEMOVIE2PATH = Application.persistentDataPath + "/MoveSave2";
            SAVEMOVIELOCALPATH = Application.persistentDataPath + "/LocalSave";
            m_toPath = Application.persistentDataPath + "/";
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                // On iPhone and Android the base has no trailing slash, and SaveMovie supplies one
                // with /videoN.avi.
                m_toPath = Application.persistentDataPath;
            }
            m_mp4Path = string.Empty;
        }
	}

	/// <summary>
	/// 展示窗口
	/// </summary>
	public void Show(Action<bool> callBack = null)
	{
        // Zero scale hides the panel until the open tween grows it.
        container.localScale = Vector3.zero;

        StartCoroutine(ShowByWait(callBack));
	}

    IEnumerator ShowByWait(Action<bool> callBack = null)
    {
        yield return new WaitUntil(() => m_loadCompelete == true);

		maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 0f);
		container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
			{
				enabled = true;
                // The sprite animation loads only once the panel is fully open.
                videoAboutTrans.GetComponent<UGUISpriteAnimation>().LoadSpr();
			});
		// The callback is invoked with false when the window closes, and the subscribers are then
		// cleared.
		OnCallBack += callBack;
    }

	/// <summary>
	/// ClosedBtn 的点击事件
	/// </summary>
	public void OnClickClose()
	{
        // EVENT_POPUP is sent on every click, even while a close is already running.
        Messenger.DispatchEvent("EVENT_POPUP");
		if (enabled)
		{
            // Disabling first turns later clicks into no-ops, so the close sequence runs once.
            enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button_shop_close", 1f, 0f);
            container.DOScale(0f, 0.5f).SetEase(Ease.InBack);

            // The fade waits 0.3 s and ends at 0.6 s, after the 0.5 s shrink, before
            // LAST_LV_FINISH and Destroy.
            maskImg.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(() =>
                {
                    Messenger.DispatchEvent("LAST_LV_FINISH");
                    // Closing answers false, as the other pop-ups' close buttons do.
                    if (OnCallBack != null)
                        OnCallBack(false);
                    OnCallBack = null;
                    Destroy(gameObject);
                });
		}
	}

	public static VideoTapeController CreateAlert()
	{
		RectTransform prefab = Resources.Load<RectTransform>("VideoTape");
		if (prefab)
		{
			RectTransform instance = GameObject.Instantiate<RectTransform>(prefab);
			// SetParent keeps the world transform, so scale and position are reset to local values
			// afterwards.
			instance.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
			instance.localScale = Vector3.one;
            instance.localPosition = Vector3.zero;
            // VideoCreate passes this fixed name to SetGameObjectNameForVideo.
            instance.gameObject.name = "VideoTape";
			return instance.GetComponent<VideoTapeController>();
		}
		else
		{
			return null;
		}
	}

	public void SaveMovie() 
	{
        Messenger.DispatchEvent("EVENT_POPUP");
        // Both buttons are greyed and disabled before any check. They stay that way even on the
        // early return when the local folder holds no PNG.
        saveBtnObj.GetComponent<Button>().enabled = false;
        saveBtnObj.GetComponent<Image>().color = Color.gray;
        deleteBtnObj.GetComponent<Button>().enabled = false;
        deleteBtnObj.GetComponent<Image>().color = Color.gray;
		if(GetDirectoryLength(SAVEMOVIELOCALPATH) == 0)
		{
			return;
		}
		// SaveSprCount is read before being reset to 0, and its old value is stored under the
		// chosen slot's key.
		int lastMaxIndex = PlayerPrefs.GetInt("SaveSprCount",0);
		if (GetDirectoryLength(SAVEMOVIE1PATH) == 0)
		{
			CopyFile(SAVEMOVIELOCALPATH , SAVEMOVIE1PATH);
            PlayerPrefs.SetInt("Movie1", lastMaxIndex);

            // m_toPath gains /video1.avi and m_mp4Path gains video1.mp4, naming the outputs after
            // the slot.
            m_toPath += "/video1.avi";
			m_fromPath = SAVEMOVIE1PATH;
			m_mp4Path += "video1.mp4";
			PlayerPrefs.SetInt("SaveSprCount", 0);
            SaveVideoAbout();
		}
		else if (GetDirectoryLength(SAVEMOVIE2PATH) == 0)
		{
			CopyFile(SAVEMOVIELOCALPATH , SAVEMOVIE2PATH);
            PlayerPrefs.SetInt("Movie2", lastMaxIndex);

            m_toPath += "/video2.avi";
			m_fromPath = SAVEMOVIE2PATH;
			m_mp4Path += "video2.mp4";
			PlayerPrefs.SetInt("SaveSprCount", 0);
            SaveVideoAbout();
		}
		else
		{	
			// Both slots are full. Slot 2 is emptied, slot 1 is copied into it, and the new frames
			// go into slot 1. Saving A, B and C in turn leaves C in slot 1 and A in slot 2, so B
			// is discarded.
			Directory.Delete(SAVEMOVIE2PATH , true);
			PlayerPrefs.SetInt("Movie2" , 0);
			Directory.CreateDirectory(SAVEMOVIE2PATH);
			CopyFile(SAVEMOVIE1PATH , SAVEMOVIE2PATH);
			// Slot 2 takes slot 1's stored count together with its frames.
			PlayerPrefs.SetInt("Movie2" , PlayerPrefs.GetInt("Movie1",0));
			Directory.Delete(SAVEMOVIE1PATH , true);
			PlayerPrefs.SetInt("Movie1" , 0);
			Directory.CreateDirectory(SAVEMOVIE1PATH);
			CopyFile(SAVEMOVIELOCALPATH , SAVEMOVIE1PATH);
            PlayerPrefs.SetInt("Movie1", lastMaxIndex);

            m_toPath += "/video1.avi";
			m_mp4Path += "video1.mp4";
			m_fromPath = SAVEMOVIE1PATH;
			PlayerPrefs.SetInt("SaveSprCount", 0);
            SaveVideoAbout();
		}
	}

	public void DeleteMovie()
	{
        videoAboutTrans.GetComponent<UGUISpriteAnimation>().Stop();
        Messenger.DispatchEvent("EVENT_POPUP");
		saveBtnObj.GetComponent<Button>().enabled = false;
        saveBtnObj.GetComponent<Image>().color = Color.gray;
        deleteBtnObj.GetComponent<Button>().enabled = false;
        deleteBtnObj.GetComponent<Image>().color = Color.gray;
        videoAboutTrans.GetComponent<UGUISpriteAnimation>().Stop();
        videoAboutTrans.GetComponent<Image>().sprite = oldSpr;
		// The recursive delete removes the folder and its files. Recreating it leaves an empty
		// folder, which GetDirectoryLength then counts as 0.
		Directory.Delete(SAVEMOVIELOCALPATH , true);
		Directory.CreateDirectory(SAVEMOVIELOCALPATH);
	}

	/// <summary>
	/// Gets the directory length.
	/// </summary>
	/// <returns>The directory length.</returns>
	/// <param name="dirPath">Dir path.</param>
	public long GetDirectoryLength(string dirPath)
	{
		string[] filePath = Directory.GetFiles(dirPath);
		if (filePath == null || filePath.Length <= 0)
		{
			return 0;
		}
		int total = 0;
		for(int i = 0; i < filePath.Length; i ++)
		{
			if(!filePath[i].Contains(".meta") && filePath[i].Contains(".png"))
			{
				total += 1;
			}
		}
		return total;
	}

	/// <summary>
	/// 一个文件夹所有的文件拷贝
	/// </summary>
	/// <param name="srcPath">Source path.</param>
	/// <param name="tarPath">Tar path.</param>
	private void CopyFile(string srcPath ,string tarPath)
	{
		string[] strFiles = Directory.GetFiles(srcPath);
		foreach (string file in strFiles)
		{
			string strpath = tarPath + "/" + file.Substring(srcPath.Length + 1);

			// An existing target file is overwritten.
			if (File.Exists(strpath))
			{
				File.Copy(file, strpath,true);
			}
			else
			{
				File.Copy(file, strpath);
			}
		}
	}

	/// <summary>
	/// Frames must be named 0.png to N-1.png without gaps, because the count comes from the *.png
	/// files and LoadOneByOne builds each name from its index.
	/// </summary>
	IEnumerator VideoCreate()
    {
        int frameCount = Directory.GetFiles(m_fromPath, "*.png").Length;

        yield return new WaitForSeconds(0.1f);

        if (frameCount > 0)
        {
            bool frameSizeGot = false;

            // LoadOrReplaceTex runs its callback synchronously, so the size is already set when
            // the wait below is reached.
            LoadOrReplaceTex(m_fromPath + "/" + "0" + ".png", (Texture2D t2d)=>
                {
                    if(t2d != null)
                    {
                        m_dataSize = new Size(t2d.width, t2d.height);
                        frameSizeGot = true;

                        DestroyObject(t2d);
                        t2d = null;
                    }
                });

            yield return new WaitUntil(() => frameSizeGot == true);

            PluginManager.Instance.permissiom.requestRuntimePermissions(100, 8388608L);

            // The frame rate is frameCount / 15, so each clip lasts 15 seconds. For example, 45
            // frames give 3 fps.
            VideoWriter videoWriter = new VideoWriter(m_toPath, VideoWriter.fourcc('M','J','P','G'), frameCount * 1f/15f, m_dataSize);

            if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                
            }
            else if(Application.platform == RuntimePlatform.OSXEditor)
            {
                // Only the macOS editor shows a waiting dialog here; mobile shows nothing at this
                // point.
                PluginManager.Instance.internalSDk.popAlertDialog("Saving. Please wait.");
            }

            StartCoroutine(LoadOneByOne(0, frameCount, videoWriter, () =>
                    {
                        // Releasing the writer completes the AVI before it is handed to the
                        // plugin.
                        videoWriter.release();

                        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                        {
							GameManager.Instance.sharePlugin.SetGameObjectNameForVideo(gameObject.name);
                            // On mobile the AVI at m_toPath is converted to the MP4 named by
                            // m_mp4Path.
                            GameManager.Instance.sharePlugin.Avi2Mp4(m_toPath, m_mp4Path);
                        }
                        else if(Application.platform == RuntimePlatform.OSXEditor)
                        {
							GameManager.Instance.sharePlugin.SetGameObjectNameForVideo(gameObject.name);
                            GameManager.Instance.sharePlugin.SaveVideo(m_toPath, "Gymnastic Superstar Girl");
                        }
                }));
        }
    }

    void execFFmpegBinaryFinish(string str)
    {
    }
   

    /// <summary>
    /// Handles one frame per call, waiting 0.01 s first, then starts itself for the next index.
    /// When index reaches total it calls cb once.
    /// </summary>
    IEnumerator LoadOneByOne(int index, int total, VideoWriter videoWriter, Action cb = null)
    {
        yield return new WaitForSeconds(0.01f);
        if (index >= total)
        {
            if (cb != null)
                cb();
        }
        else
        {
            // Fresh 4-channel and 3-channel Mats matching the frame size are made for each frame
            // and disposed in the callback.
            Mat imgMat = new Mat((int)m_dataSize.height, (int)m_dataSize.width, OpenCVForUnity.CvType.CV_8UC4);
            Mat bgrMat = new Mat((int)m_dataSize.height, (int)m_dataSize.width, OpenCVForUnity.CvType.CV_8UC3);
            string path = m_fromPath + "/" + index + ".png";
            LoadOrReplaceTex(path, (Texture2D t2d) =>
                {
                    if (t2d != null)
                    {
                        if (imgMat.cols() != t2d.width || imgMat.rows() != t2d.height)
                        {
							// If a frame's size differs from 0.png, index jumps to total. The bar
							// shows 1, the next call ends the run and skips the remaining frames,
							// and cb still releases the writer.
							index = total;
							GameManager.Instance.saveValue = index * 1.0f / total;
							svc.CreateBar();
                            Debug.LogError("save faile!!!!!!!");
                        }
                        else
                        {
                            Utils.texture2DToMat(t2d, imgMat);
                            // The MJPG writer takes 3-channel BGR frames.
                            Imgproc.cvtColor(imgMat, bgrMat, Imgproc.COLOR_RGBA2BGR);
                            videoWriter.write(bgrMat);
                        }
                    }
                    DestroyObject(t2d);
                    t2d = null;
                    imgMat.Dispose();
                    bgrMat.Dispose();
					imgMat = null;

                    if (index < total)
					{ 
						index++;
						// Progress is index / total. With 30 frames, finishing frame 0 gives 1/30
						// ≈ 0.033, and the last frame gives 1.
						GameManager.Instance.saveValue = index*1.0f/total;
						svc.CreateBar();
					}
					// The next step starts inside the load callback, so frames are written
					// strictly in order.
					StartCoroutine(LoadOneByOne(index, total, videoWriter, cb));
                });
        }
    }

    /// <summary>
    /// Reads the whole file synchronously; a missing file makes FileStream throw. The 1x1 texture
    /// is resized by LoadImage to the image's size. The callback receives the shared m_texture,
    /// which this class's callers destroy after use.
    /// </summary>
    public void LoadOrReplaceTex(string url, Action<Texture2D> callBack = null)
    {
        FileStream sr = new FileStream(url, FileMode.Open, FileAccess.Read);
        byte[] bPhoto = new byte[sr.Length];
        sr.Read(bPhoto, 0, bPhoto.Length);
        sr.Close();
        if (m_texture != null)
        {
            DestroyObject(m_texture);
            m_texture = null;
        }
		m_texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        m_texture.LoadImage(bPhoto);
        if (callBack != null)
        {
            callBack(m_texture);
        }
    }


    void SaveVideoAbout()
    {
        // The progress value starts at 0 so the bar begins empty.
        GameManager.Instance.saveValue = 0;
		svc = SaveVideoController.CreateAlert();
        // VideoCreate starts only when the pop-up invokes the callback passed as the second
        // argument.
        svc.Show("Saving video, please wait.", () =>
            {
                StartCoroutine(VideoCreate());
            }, null);
		
    }
		
}

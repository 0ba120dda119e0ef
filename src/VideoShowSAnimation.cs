/*
 * Plays back two saved image sequences, stored as numbered PNG files in two folders, on two UI
 * Images. Awake picks the folders, and LoadSpr reads the saved frame counts from PlayerPrefs to
 * show thumbnails and buttons. PlayVideo1 or PlayVideo2 binds the target Image, frame count and
 * folder; FixedUpdate then loads one file from disk per step, and Over restores the images and
 * buttons. The Image, folder, index and timer are shared, so only one sequence plays at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using DG.Tweening;

public class VideoShowSAnimation : MonoBehaviour {

    /// <summary>
    /// ImageSource is set only by PlayVideo1 or PlayVideo2, so Stop, Over and FixedUpdate need one
    /// of those to be called first.
    /// </summary>
    Image ImageSource;
    int mCurFrame = 0;
    float mDelta = 0;
    List<Sprite> m_SpriteFrames;
    public bool IsPlaying = false;

    long m_sprCount = 0;
    long m_sprCur = 0;

    List<Sprite> m_saveVideo1;
    List<Sprite> m_saveVideo2;

    string SAVEMOVIE1PATH;
    string SAVEMOVIE2PATH;

    public Button playBtn1;
    public Button playBtn2;
    public Button deleteBtn1;
    public Button deleteBtn2;
    public Image img1;
    public Image img2;
    public Sprite oldSpr;
    long m_video1Count = 0;
    long m_video2Count = 0;

    /// <summary>
    /// This is the one texture behind the current frame sprite; LoadOrReplaceTex destroys it before
    /// creating the next.
    /// </summary>
    Texture2D m_texture;

    void Awake()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Drops the last six characters of the data path and appends the folder name without a
            // separator; for example, C:/Proj/Assets becomes C:/Proj/MoveSave1.
            SAVEMOVIE1PATH = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "MoveSave1";
            SAVEMOVIE2PATH = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "MoveSave2";
        }
        else
        {
            SAVEMOVIE1PATH = Application.persistentDataPath + "/MoveSave1";
            SAVEMOVIE2PATH = Application.persistentDataPath + "/MoveSave2";
        }

        // LoadSpr runs in Awake, so img1, img2 and the four buttons must already be assigned, and
        // each image needs a child named txt.
        LoadSpr();
    }

    string playPath;

    void Start()
    {
        IsPlaying = false;
    }

    Sprite m_tempSpr;
    public Sprite oldsr;

    void SetSprite(int idx)
    {
        // Frame idx is read from <folder>/<idx>.png. The previous frame sprite is destroyed before
        // the new one is kept, so only one frame sprite is held at a time.
        LoadOrReplaceTex(playPath + "/" + idx + ".png", (sr) =>
        {
            if (m_tempSpr != null)
            {
                DestroyObject(m_tempSpr);
                m_tempSpr = null;
            }

            m_tempSpr = sr;
            this.ImageSource.sprite = sr;

            var scaleY = 1136f / Screen.height;
            var scaleX = 1136f / Screen.height;

            float ff = 1.4791666f;
            float scr_ff = (float)Screen.height / (float)Screen.width;

            // When height/width is at least ff the scale is 1136/height, otherwise it is
            // 768/width. For example, 1080x1920 gives sizeDelta 255.6 by 454.4, and 1920x1080
            // gives a scale of 0.4 and 307.2 by 172.8.
            if (scr_ff < ff)
            {
                scaleY = 768f / Screen.width;
                scaleX = 768f / Screen.width;
            }

            this.ImageSource.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * scaleX / 2f * 0.8f, Screen.height * scaleY / 2f * 0.8f);
        });
    }

    public long FrameCount = 0;

    public void Play()
    {
        IsPlaying = true;
    }

    void FixedUpdate()
    {
        // Does nothing until a sequence with a nonzero count is bound.
        if (!IsPlaying || FrameCount == 0) { return; }

        // Inside FixedUpdate, Time.deltaTime is the fixed time step, so timing follows physics
        // steps rather than rendered frames.
        mDelta += Time.deltaTime;

        if (this.mDelta > 0.1f)
        {
            this.mDelta = 0;
            // The index is incremented before loading, so FrameCount 20 shows files 1 through 19
            // and calls Over when the index reaches 20; file 0 appears only through Stop or as the
            // thumbnail.
            this.mCurFrame++;
            if (this.mCurFrame >= this.FrameCount)
            {
                this.IsPlaying = false;
                Over();
                return;
            }
            SetSprite(this.mCurFrame);
        }
    }

    public void Stop()
    {
        this.mCurFrame = 0;
        SetSprite(this.mCurFrame);
        IsPlaying = false;
    }

    public void Over()
    {
        playPath = string.Empty;
        FrameCount = 0;
        this.mCurFrame = 0;
        this.mDelta = 0;

        ImageSource.sprite = oldSpr;

        m_SpriteFrames = null;
        playBtn1.gameObject.SetActive(false);
        playBtn2.gameObject.SetActive(false);
        // Play buttons come back for any nonzero count, and the cached first-frame thumbnail is
        // restored when one was loaded.
        if (m_video1Count != 0L)
        {
            playBtn1.gameObject.SetActive(true);
            if (m_img1Spr != null)
            {
                img1.sprite = m_img1Spr;
            }
        }
        if (m_video2Count != 0L)
        {
            playBtn2.gameObject.SetActive(true);
            if (m_img2Spr != null)
            {
                img2.sprite = m_img2Spr;
            }
        }
    }
    public void PlayVideo1()
    {
        playBtn1.gameObject.SetActive(false);
        playBtn2.gameObject.SetActive(false);
        ImageSource = img1;
        FrameCount = m_video1Count;
        this.mCurFrame = 0;
        this.mDelta = 0;
        playPath = SAVEMOVIE1PATH;
        IsPlaying = true;
    }

    public void PlayVideo2()
    {
        playBtn1.gameObject.SetActive(false);
        playBtn2.gameObject.SetActive(false);
        ImageSource = img2;
        FrameCount = m_video2Count;
        this.mCurFrame = 0;
        this.mDelta = 0;
        playPath = SAVEMOVIE2PATH;
        IsPlaying = true;
    }

    public void DeleteVideo1()
    {
        // Deletes the folder with all its frames, recreates it empty, and stores 0 under Movie1 so
        // that LoadSpr will not offer this sequence again.
        Directory.Delete(SAVEMOVIE1PATH, true);
        Directory.CreateDirectory(SAVEMOVIE1PATH);
        PlayerPrefs.SetInt("Movie1", 0);
        m_video1Count = 0;
        this.playBtn1.gameObject.SetActive(false);
        this.deleteBtn1.gameObject.SetActive(false);
        this.mCurFrame = 0;
        this.mDelta = 0;
        this.IsPlaying = false;

        img1.sprite = oldsr;
        img1.transform.Find("txt").gameObject.SetActive(true);
    }
    public void DeleteVideo2()
    {
        Directory.Delete(SAVEMOVIE2PATH, true);
        Directory.CreateDirectory(SAVEMOVIE2PATH);
        PlayerPrefs.SetInt("Movie2", 0);
        m_video2Count = 0;
        this.playBtn2.gameObject.SetActive(false);
        this.deleteBtn2.gameObject.SetActive(false);
        this.mCurFrame = 0;
        this.mDelta = 0;
        this.IsPlaying = false;

        img2.sprite = oldsr;
        img2.transform.Find("txt").gameObject.SetActive(true);
    }

    public void LoadSpr()
    {
        img1.transform.Find("txt").gameObject.SetActive(true);
        img2.transform.Find("txt").gameObject.SetActive(true);

        playBtn1.gameObject.SetActive(false);
        playBtn2.gameObject.SetActive(false);
        deleteBtn1.gameObject.SetActive(false);
        deleteBtn2.gameObject.SetActive(false);

        // A missing key reads as 0; counts of 10 or fewer are treated as having nothing saved.
        m_video1Count = PlayerPrefs.GetInt("Movie1");
        if (m_video1Count > 10L)
        {
            img1.transform.Find("txt").gameObject.SetActive(false);
            playBtn1.gameObject.SetActive(true);
            deleteBtn1.gameObject.SetActive(true);

            // The thumbnail is loaded through the ByFir loader, whose texture is not kept in
            // m_texture, so later frame loads do not destroy it; the callback caches it for Over.
            SetLoadSpriteByFir(SAVEMOVIE1PATH, 0, img1, () => {
                m_img1Spr = img1.sprite;
            });
        }
        m_video2Count = PlayerPrefs.GetInt("Movie2");
        if (m_video2Count > 10L)
        {
            playBtn2.gameObject.SetActive(true);
            img2.transform.Find("txt").gameObject.SetActive(false);
            deleteBtn2.gameObject.SetActive(true);
            SetLoadSpriteByFir(SAVEMOVIE2PATH, 0, img2,()=> {
                m_img2Spr = img2.sprite;
            });
        }
    }

    /// <summary>
    /// Works like SetSprite but for any folder and Image; it shares m_tempSpr, so its sprite is
    /// destroyed by the next SetSprite or SetLoadSprite.
    /// </summary>
    void SetLoadSprite(string path,int idx, Image img)
    {
        LoadOrReplaceTex(path + "/" + idx + ".png", (sr) =>
        {
            if (m_tempSpr != null)
            {
                DestroyObject(m_tempSpr);
                m_tempSpr = null;
            }

            m_tempSpr = sr;
            img.sprite = sr;

            var scaleY = 1136f / Screen.height;
            var scaleX = 1136f / Screen.height;

            float ff = 1.4791666f;
            float scr_ff = (float)Screen.height / (float)Screen.width;

            if (scr_ff < ff)
            {
                scaleY = 768f / Screen.width;
                scaleX = 768f / Screen.width;
            }

            img.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * scaleX / 2f * 0.8f, Screen.height * scaleY / 2f * 0.8f);
        });
    }

    /// <summary>
    /// Does not touch m_tempSpr, so the sprite it sets stays alive; cb runs after the image is
    /// resized.
    /// </summary>
    void SetLoadSpriteByFir(string path, int idx, Image img,System.Action cb = null)
    {
        LoadOrReplaceTexByFir(path + "/" + idx + ".png", (sr) =>
        {
            img.sprite = sr;

            var scaleY = 1136f / Screen.height;
            var scaleX = 1136f / Screen.height;

            float ff = 1.4791666f;
            float scr_ff = (float)Screen.height / (float)Screen.width;

            if (scr_ff < ff)
            {
                scaleY = 768f / Screen.width;
                scaleX = 768f / Screen.width;
            }

            img.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * scaleX / 2f * 0.8f, Screen.height * scaleY / 2f * 0.8f);

            if (cb != null)
            {
                cb();
            }
        });
    }

    void BeginLoadSpr(List<Sprite> m_sprList, string path, System.Action cb = null)
    {
        // Loads one file per call and recurses from the load callback, adding sprites in index
        // order until m_sprCur reaches m_sprCount. It then runs cb. Since loading is synchronous,
        // recursion depth grows with the count.
        if (m_sprCur < m_sprCount)
        {
            LoadOrReplaceTex(path + "/" + m_sprCur + ".png", (sr) =>
            {
                m_sprList.Add(sr);
                m_sprCur++;
                BeginLoadSpr(m_sprList, path, cb);
            });
        }
        else
        {
            if (cb != null)
            {
                cb();
            }
        }
    }

    Sprite m_img1Spr;
    Sprite m_img2Spr;

    //统计文件个数
    public long GetDirectoryLength(string dirPath)
    {
        string[] files = Directory.GetFiles(dirPath);

        if (files == null || files.Length <= 0)
        {
            return 0;
        }

        int i = 0;

        for (int t = 0; t < files.Length; t++)
        {
            // Counts paths that contain .png but not .meta, so 3.png.meta is skipped; the match
            // can fall anywhere in the path, not just in the extension.
            if (!files[t].Contains(".meta") && files[t].Contains(".png"))
            {
                i++;
            }
        }

        return i;
    }

    public void LoadOrReplaceTex(string url, System.Action<Sprite> callBack = null)
    {
        // Reads the whole file synchronously. A missing file throws before any texture is touched,
        // and the callback runs before this method returns.
        FileStream fs = new FileStream(url, FileMode.Open, FileAccess.Read);

        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, bytes.Length);
        fs.Close();

        if (m_texture != null)
        {
            DestroyObject(m_texture);
            m_texture = null;
        }

        // LoadImage resizes the 1x1 texture to the decoded image; the sprite covers the whole
        // texture with a centred pivot at 100 pixels per unit.
        m_texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        m_texture.LoadImage(bytes);
        Sprite spr = Sprite.Create(m_texture, new Rect(0, 0, m_texture.width, m_texture.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);

        if (callBack != null)
        {
            callBack(spr);
        }
    }


    public void LoadOrReplaceTexByFir(string url, System.Action<Sprite> callBack = null)
    {
        FileStream fs = new FileStream(url, FileMode.Open, FileAccess.Read);

        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, bytes.Length);
        fs.Close();

        Texture2D t = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        t.LoadImage(bytes);
        Sprite spr = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);

        if (callBack != null)
        {
            callBack(spr);
        }
    }
}

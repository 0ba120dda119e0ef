using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the frames just recorded (numbered 0.png, 1.png, … in the LocalSave folder, their count in
/// "SaveSprCount") on this object's Image, one frame every 0.1 s, looping until Stop.
/// </summary>
public class UGUISpriteAnimation : MonoBehaviour
{
    Image ImageSource;
    int mCurFrame = 0;
    float mDelta = 0;
    bool IsPlaying = false;
    long FrameCount = 0;

    string SAVEMOVIELOCALPATH;

    Texture2D m_texture;
    Sprite m_tempSpr;

    void Awake()
    {
        // The same folder MatchView records into and VideoTapeController saves from.
        if (Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            SAVEMOVIELOCALPATH = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "LocalSave";
        }
        else
        {
            SAVEMOVIELOCALPATH = Application.persistentDataPath + "/LocalSave";
        }
        ImageSource = GetComponent<Image>();
    }

    /// <summary>
    /// Shows the first recorded frame and starts playing; with no frames recorded the image keeps
    /// its sprite.
    /// </summary>
    public void LoadSpr()
    {
        FrameCount = PlayerPrefs.GetInt("SaveSprCount", 0);
        mCurFrame = 0;
        mDelta = 0;
        if (FrameCount == 0)
        {
            IsPlaying = false;
            return;
        }
        SetSprite(mCurFrame);
        IsPlaying = true;
    }

    void Update()
    {
        if (!IsPlaying || FrameCount == 0) { return; }

        mDelta += Time.deltaTime;
        if (mDelta > 0.1f)
        {
            mDelta = 0;
            mCurFrame++;
            if (mCurFrame >= FrameCount)
            {
                mCurFrame = 0;
            }
            SetSprite(mCurFrame);
        }
    }

    public void Stop()
    {
        IsPlaying = false;
        mCurFrame = 0;
        mDelta = 0;
    }

    /// <summary>
    /// Keeps one texture and sprite alive: each frame replaces the previous one.
    /// </summary>
    void SetSprite(int idx)
    {
        byte[] bytes = File.ReadAllBytes(SAVEMOVIELOCALPATH + "/" + idx + ".png");

        if (m_tempSpr != null)
        {
            DestroyObject(m_tempSpr);
            m_tempSpr = null;
        }
        if (m_texture != null)
        {
            DestroyObject(m_texture);
            m_texture = null;
        }

        m_texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        m_texture.LoadImage(bytes);
        m_tempSpr = Sprite.Create(m_texture, new Rect(0, 0, m_texture.width, m_texture.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
        ImageSource.sprite = m_tempSpr;
    }
}

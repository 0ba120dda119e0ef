/*
 * Shows a skill-level panel that animates experience gains for the style, fitness and floor skills
 * saved in `PlayerPrefs`. `Show` first draws each skill's current level and bar, then springs the
 * panel open. When the opening finishes, only the skills whose scene controller exists gain
 * experience: `MakeUp`, `HairUp` or `DressUp` for style, `Training` for fitness and `Match` for
 * floor. Each gain is saved at once, and its level text updates one second later through
 * `AfterTime`. Closing dispatches `LV_FINISH`, destroys the panel and calls the subscribed
 * callbacks once with true.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RoleJfController : MonoBehaviour
{
    public static RoleJfController instance;

    public Image maskImg;
    public Transform container;
    
    public Text styleTxt;
    public Text FitnessTxt;
    public Text FloorTxt;

    public ProgressBar styleBar;
    public ProgressBar fitnessBar;
    public ProgressBar floorBar;

    int m_exeAdd1;
    int m_exeAdd2;
    int m_exeAdd3;

    public Image bgImgSpr;
    public string bgPath;
    public event System.Action<bool> OnCallBack;
    bool m_loadCompelete = true;

    public void Awake()
    {
    }

    public void Show(System.Action<bool> callBack = null)
    {
        // The bars and texts are drawn from the saved values before the panel opens, so the gain
        // animates from the old state.
        PreAdd(ref m_exeAdd1,"StyleLv","StyleExe",styleBar,styleTxt);
        PreAdd(ref m_exeAdd2,"FitnessLv","FitnessExe",fitnessBar,FitnessTxt);
        PreAdd(ref m_exeAdd3,"FloorLv","FloorExe",floorBar,FloorTxt);
        
        container.localScale = Vector3.zero;

        StartCoroutine(ShowByWait(callBack));
    }

    IEnumerator ShowByWait(System.Action<bool> callBack = null)
    {
        yield return new WaitUntil(() => m_loadCompelete == true);

        this.maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            // Opening enables the panel so `OnClickClose` starts accepting taps once the entrance
            // ends.
            this.enabled = true;
            AudioManager.Instance.PlaySoundEffect("UI/clock");
            // Whichever of these controllers are alive decide which skills gain experience, and
            // skills whose controllers are absent keep their stored values.
            if (MakeUpController.Instance != null || HairUpController.Instance != null ||
                DressUpController.Instance != null)
            {
                SetSkillProgress(m_exeAdd1,"StyleLv","StyleExe",styleBar,styleTxt);
            }
            if(TrainingController.Instance!=null)
            {
                SetSkillProgress(m_exeAdd2,"FitnessLv","FitnessExe",fitnessBar,FitnessTxt);

            }
            if (MatchController.Instance != null)
            {
                SetSkillProgress(m_exeAdd3,"FloorLv","FloorExe",floorBar,FloorTxt);

            }
            

        });

        this.OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button_shop_close");

            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            this.maskImg.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                // `LV_FINISH` goes out before the destroy takes effect and before callbacks run.
                Messenger.DispatchEvent("LV_FINISH");
                
                Destroy(this.gameObject);
                if (OnCallBack != null)
                    OnCallBack(true);
                OnCallBack = null;
            });
        }
    }

    /// <summary>
    /// Loads the `RoleJf` prefab under the Canvas-tagged object and returns its controller, or null
    /// when the prefab is missing.
    /// </summary>
    public static RoleJfController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("RoleJf");
        if (prefab)
        {
            RectTransform go = Instantiate(prefab);
            go.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            go.localScale = Vector3.one;
            go.localPosition = Vector3.zero;
            return go.GetComponent<RoleJfController>();
        }
        
        return null;
    }


    /// <summary>
    /// Adds a random gain to the stored experience. `Random.Range` with ints excludes the maximum,
    /// so the gain is 10 to 49. Unlike `RoleInfoController`, overflow carries into the next level.
    /// </summary>
    void SetSkillProgress(int addExe, string lvPath, string exePath, ProgressBar bar, Text text)
    {
        int lv = PlayerPrefs.GetInt(lvPath, 1);
        int exe = PlayerPrefs.GetInt(exePath, 0);
        exe += Random.Range(10, 50);
        int partExe=0;
        // For example, 80 plus 35 gives 115: the level is incremented, 15 is saved and the bar
        // fills completely. After one second the text squashes and stretches, particles play, the
        // bar resets to 0 and then fills to 0.15.
        if (exe >= 100)
        {   
             partExe = exe-100;
            bar.SetProgressValue(1,1);
            lv++;
            PlayerPrefs.SetInt(lvPath, lv);
            PlayerPrefs.SetInt(exePath, partExe);
            AfterTime(1,(() =>
            {
                text.text = "Lv."+lv;
                // The pulse squeezes the text by ±0.1 on x and y in turn and returns it to scale 1
                // over 0.5s in total.
                float old = 1;
                Sequence seq = DOTween.Sequence();
                seq.Append(text.transform.DOScale(new Vector3(old+0.1f,old-0.1f,1), 0.15f));
                seq.Append(text.transform.DOScale(new Vector3(old-0.1f,old+0.1f,1), 0.2f));
                seq.Append(text.transform.DOScale(new Vector3(old,old,1), 0.15f));
                seq.Play();
                seq.OnComplete(() =>
                {
                    // The particle system must sit on the same object as the level text;
                    // `GetComponent` would return null otherwise.
                    text.GetComponent<ParticleSystem>().Play();
                    AudioManager.Instance.PlaySoundEffect("Tools/particle");
                    
                });
                bar.progress = 0;
                if (partExe != 0)
                {
                    bar.SetProgressValue(1,partExe/100f);
                }
            }));
  
        }
        else
        {
            PlayerPrefs.SetInt(lvPath, lv);
            PlayerPrefs.SetInt(exePath, exe);
            bar.SetProgressValue(1,exe/100f);
            AfterTime(1,(() =>
            {
                text.text = "Lv."+lv;
            }));
    
        }
       
        
    }

    /// <summary>
    /// Draws the stored level and bar without changing the saved values.
    /// </summary>
    void PreAdd(ref int addExe, string lvPath, string exePath, ProgressBar bar, Text text)
    {
        int lv = PlayerPrefs.GetInt(lvPath, 1);
        text.text = "Lv." + lv;
        int exe = PlayerPrefs.GetInt(exePath, 0);
        bar.progress = (float)exe / 100;
    }
    
    /// <summary>
    /// Runs the callback after `time` seconds on a coroutine of this component, so a destroyed
    /// panel never runs it.
    /// </summary>
    public void AfterTime(float time,System.Action call = null)
    {
        StartCoroutine(DelayTimeBegin(time, call));
    }

    IEnumerator DelayTimeBegin(float time, System.Action callBack)
    {
        yield return new WaitForSeconds(time);
        if (callBack != null) callBack();
    }
    
    public void LoadOrReplaceTexByUi(string url, System.Action<Sprite> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplaceByUi(url, callBack));
    }

    /// <summary>
    /// Loads a texture from streaming assets and hands the callback a centred-pivot sprite, or null
    /// on an error, then disposes the request.
    /// </summary>
    IEnumerator LoadTextureAndReplaceByUi(string url, System.Action<Sprite> callBack)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;

                if (callBack != null) callBack(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f));

                tex.name = url;

            }
            else
            {
                if (callBack != null) callBack(null);
            }
        }
        www.Dispose();


    }
}

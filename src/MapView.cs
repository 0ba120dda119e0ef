/*
 * Runs a three-page scrolling map of five level buttons, with its progress kept in PlayerPrefs.
 * PreLoad restores the saved page and greys locked buttons. Update turns a press and release on
 * the same named button collider into a delayed scene load, and turns horizontal touch drags into
 * a one-page tweened move. StartUp takes a snapshot of the role, then compares the gym's stored
 * rank and stars with the map's own copies and plays the ranking, star and level-unlock animations
 * as a chain of DOTween callbacks. Swiping stays off until that chain reaches UnLockAllDo, and
 * window open and close messages decide whether taps are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bones2D;
using DG.Tweening;
using UnityEngine;

public class MapView : CommonViewManager
{
    /// <summary>
    /// Current page, 1 to 3, where page 3 sits at local x 0, page 2 at 7.5 and page 1 at 15. It
    /// mirrors the CurPage pref, which is written only when a move tween completes.
    /// </summary>
    private int m_page = 3;
    /// <summary>
    /// Set once a tap is accepted and a scene load has started; from then on OnUpOut returns early,
    /// so a second tap during the load delay cannot spawn another Loading.
    /// </summary>
    private bool m_isClick;
    /// <summary>
    /// True while a swipe tween runs, so a drag that keeps going moves one page only.
    /// </summary>
    private bool m_isFigerCompelete = false;
    /// <summary>
    /// Screen positions of touch 0 at the start of the drag and in the current frame; their
    /// difference decides the swipe.
    /// </summary>
    private Vector3 m_startFingerPos;
    private Vector3 m_endFingerPos;
    /// <summary>
    /// Minimum horizontal travel, in screen pixels, before a drag counts as a swipe.
    /// </summary>
    public float fingerDistance;
    public Transform moveTargetTrans;

    /// <summary>
    /// Cleared by the MAP_WINDOW_OPEN message and set again by MAP_WINDOW_CLOSE; while it is false,
    /// mouse press and release are ignored, so taps on an open window do not reach the buttons
    /// behind it.
    /// </summary>
    private bool m_canClickByWindow = true;

    /// <summary>
    /// Held in fields so that OnDisable removes the same delegate instances that OnEnable added.
    /// </summary>
    private Action m_onWindowOpen;
    private Action m_onWindowClose;

    /// <summary>
    /// Ranking window that SetRankingInfo builds ahead of time at zero scale; OnRankingClick reuses
    /// it and creates a new one only while this is null.
    /// </summary>
    private RankingController alert;

    /// <summary>
    /// Screen-sized target that the role camera renders into once, in SetRoleAboutInfo.
    /// </summary>
    private RenderTexture m_Rt;

    /// <summary>
    /// Square crops of the role snapshot: m_roleSpr keeps the rendered alpha, and m_tempRoleSpr has
    /// every partly transparent pixel turned opaque white.
    /// </summary>
    private Sprite m_roleSpr;
    private Sprite m_tempRoleSpr;

    public GameObject bgObj;

    public Transform rolePos;
    public Camera camera;

    public SpriteMask mapMask;
    public Armature gymCompetetionArm;

    /// <summary>
    /// The gym fields take the latest values from the GYMStar and GYMRank prefs, and the map fields
    /// take the values the map has already shown (MAPStar and MAPRank); a difference between the
    /// two triggers an animation.
    /// </summary>
    private int m_gymStar;
    private int m_mapStar;
    private int m_gymRank;
    private int m_mapRank;

    public Transform star1;
    public Transform star2;
    public Transform star3;
    public ParticleSystem ps;

    public ParticleSystem ps2;
    public Transform playStar;

    /// <summary>
    /// Level armatures indexed by level minus one. It needs at least five entries, because
    /// CheakLvState and PlayLv5Animator use index 4.
    /// </summary>
    public List<Armature> lvArmList; 

    private int m_soundCount;
    
    /// <summary>
    /// UpdateCurPage runs before the position is set, because GetPosByPage reads m_page; the map
    /// then snaps to the saved page with no tween. The remaining calls grey the buttons, create the
    /// save folders, may show the rate-us popup and build the hidden ranking window.
    /// </summary>
    public void PreLoad()
    {
        bgSr.sprite = ResManager.Instance.GetAsset("C19_Bg/C19_MapBg.png", ResManager.AssetPath.StreamingAssets).sprite;

        PreLoadByCloth();
        PreLoadByMakeUp();
        PreLoadByHairUp();

        UpdateCurPage();
        moveTargetTrans.localPosition = GetPosByPage(m_page);

        CheakLvState();
        

        
        SetSaveMovieInfo();
        SetRateUsInfo();
        SetRankingInfo();
    }

    
    /// <summary>
    /// The snapshot comes first, so both role sprites exist when SetRoleImg receives them;
    /// StartByNew then turns off swiping and starts the progress animations.
    /// </summary>
    public void StartUp()
    {
        SetRoleAboutInfo();

        StartByNew();
    }

    /// <summary>
    /// A release counts only when it lands on the object whose name OnDownClick recorded, so
    /// dragging off a button cancels the tap. The name is cleared on both branches, so a stale
    /// press cannot match later. The squash, animator and sound play on locked buttons too; only a
    /// fully white armature goes on to load its scene.
    /// </summary>
    void OnUpOut(GameObject ob)
    {
        if(m_clickName != ob.name)
        {
            m_clickName = string.Empty;
            return;
        }
        m_clickName = string.Empty;
        
        if (ob == null || m_isClick)
        {
            return;
        }
        
        // Squash and stretch: 1.05×0.95, then 0.95×1.05, then back to 1, for 0.5 s in all.
        float s = 1f;
            
        Sequence sequence = DOTween.Sequence();
        sequence.Append(ob.transform.DOScale(new Vector3(s + 0.05f, s - 0.05f, 1), 0.15f));
        sequence.Append(ob.transform.DOScale(new Vector3(s - 0.05f, s + 0.05f, 1), 0.2f));
        sequence.Append(ob.transform.DOScale(new Vector3(s, s, 1), 0.15f));
        sequence.Play();
        
        ob.transform.GetComponentInChildren<Animator>().Play("pitch_on");
        
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        
        // Locked buttons are tinted 150/255 grey by CheakLvState and StartByNew, so any colour
        // other than pure white stops here, before m_isClick is set.
        if (ob.GetComponentInChildren<Armature>().color != new Color(1, 1, 1, 1))
        {
            return;
        }

        m_isClick = true;

        string lvName = ob.name;

        CheakLv(lvName);
    }

    private string m_clickName;

    /// <summary>
    /// On mouse release, hands the first hit among the five button names to OnUpOut; other
    /// colliders under the point are skipped, and at most one button is handled per release.
    /// </summary>
    void OnUpClick()
    {
        if (!m_canClickByWindow)
        {
            return;
        }
        
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // A zero direction takes only the colliders under the tap point.
        RaycastHit2D[] hitArrays = Physics2D.RaycastAll(pos, Vector2.zero);

        for (int i = 0; i < hitArrays.Length; i++)
        {
            if (hitArrays[i].collider.name.Equals("MakeUpObj") || hitArrays[i].collider.name.Equals("DressUpObj") ||
                hitArrays[i].collider.name.Equals("NewsObj") || hitArrays[i].collider.name.Equals("GYMObj") ||
                hitArrays[i].collider.name.Equals("GymnasticObj"))
            {
                OnUpOut(hitArrays[i].collider.gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// On mouse press, records the name of the first button collider under the pointer for OnUpOut
    /// to compare against; if nothing matches, m_clickName is left unchanged.
    /// </summary>
    void OnDownClick()
    {
        if (!m_canClickByWindow)
        {
            return;
        }
        
        
        
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // A zero direction takes only the colliders under the tap point.
        RaycastHit2D[] hitArrays = Physics2D.RaycastAll(pos, Vector2.zero);

        for (int i = 0; i < hitArrays.Length; i++)
        {
            if (hitArrays[i].collider.name.Equals("MakeUpObj") || hitArrays[i].collider.name.Equals("DressUpObj") ||
                hitArrays[i].collider.name.Equals("NewsObj") || hitArrays[i].collider.name.Equals("GYMObj") ||
                hitArrays[i].collider.name.Equals("GymnasticObj"))
            {
                m_clickName = hitArrays[i].collider.name;
                break;
            }
        }
    }

    /// <summary>
    /// Sets the level's WriteLvN pref to 1 and loads its scene after 1.5 s. The key numbers follow
    /// GetLvByName: for example NewsObj is 4 and opens HairUp, and GYMObj is 3 and opens Training.
    /// Unknown names do nothing.
    /// </summary>
    void CheakLv(string lvName)
    {
        switch (lvName)
        {
            case "DressUpObj":

                PlayerPrefs.SetInt("WriteLv1", 1);
                NextScene("DressUp", 1.5f);
                break;
            case "MakeUpObj":

                PlayerPrefs.SetInt("WriteLv2", 1);
                NextScene("MakeUp", 1.5f);
                break;
            case "NewsObj":

                PlayerPrefs.SetInt("WriteLv4", 1);
                NextScene("HairUp", 1.5f);
                break;
            case "GYMObj":

                PlayerPrefs.SetInt("WriteLv3", 1);
                NextScene("Training", 1.5f);
                break;
            case "GymnasticObj":

                PlayerPrefs.SetInt("WriteLv5", 1);
                NextScene("Match", 1.5f);
                break;
        }
    }

    /// <summary>
    /// Any name not listed falls back to level 1.
    /// </summary>
    private int GetLvByName(string lvName)
    {
        int lv = 1;
        
        switch (lvName)
        {
            case "DressUpObj":
                lv = 1;
                break;
            case "MakeUpObj":
                lv = 2;
                break;
            case "NewsObj":
                lv = 4;
                break;
            case "GYMObj":

                lv = 3;
                break;
            case "GymnasticObj":
                lv = 5;
                break;
        }

        return lv;

    }

    /// <summary>
    /// Only configures the Loading prefab it instantiates from Resources; the scene switch and the
    /// delay are carried out by Loading.
    /// </summary>
    void NextScene(string sceneName, float time)
    {
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = sceneName;
        loading.delay = time;
    }

    /// <summary>
    /// Reads touch 0 each frame. Began sets the start point, and Stationary or Ended resets it to
    /// the current point, so only continuous movement adds up. Once horizontal travel beats both
    /// vertical travel and fingerDistance, a leftward drag goes to the next page and any other
    /// direction to the previous one, clamped to 1..3. Example: on page 3 with fingerDistance 50, a
    /// drag from x 400 to 300 gives page 4, clamped to 3, which equals the start page, so nothing
    /// moves.
    /// </summary>
    void LeftOrRightByFinger()
    {
        if (m_isFigerCompelete)
        {
            return;
        }

        if (Input.touchCount <= 0)
        {
            return;
        }

        if (Input.GetTouch(0).phase == TouchPhase.Began)
        {
            m_startFingerPos = Input.GetTouch(0).position;
        }

        m_endFingerPos = Input.GetTouch(0).position;

        if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            m_startFingerPos = m_endFingerPos;
            return;
        }

        if (m_startFingerPos == m_endFingerPos)
        {
            return;
        }

        float x = Mathf.Abs(m_startFingerPos.x - m_endFingerPos.x);
        float y = Mathf.Abs(m_startFingerPos.y - m_endFingerPos.y);

        if (x > y && x > fingerDistance)
        {
            m_isFigerCompelete = true;

            int startPage = m_page;
            int nextPage = startPage;

            if (m_startFingerPos.x - m_endFingerPos.x > fingerDistance)
            {
                nextPage = nextPage + 1;
            }
            else
            {
                nextPage = nextPage - 1;
            }

            if (nextPage >= 3)
            {
                nextPage = 3;
            }

            if (nextPage <= 1)
            {
                nextPage = 1;
            }

            // At an edge the flag is reset, so the next drag is still read.
            if (startPage == nextPage)
            {
                m_isFigerCompelete = false;
                return;
            }

            // Kills any running move first so that two tweens do not drive the map at once.
            moveTargetTrans.DOKill();

            Vector3 moveTargetPos = Vector3.zero;

            // Same positions as GetPosByPage.
            switch (nextPage)
            {
                case 1:
                    moveTargetPos = new Vector3(15.0f, 0, 0);
                    break;
                case 2:
                    moveTargetPos = new Vector3(7.5f, 0, 0);
                    break;
                case 3:
                    moveTargetPos = Vector3.zero;
                    break;
            }
            MapController.Instance.ui.ShowClickBc2d(false);
            // m_page and CurPage change only when the move completes, so the start page stays in
            // place if the tween never finishes.
            moveTargetTrans.DOLocalMove(moveTargetPos, 1.0f).OnComplete(() =>
            {
                m_page = nextPage;
                m_isFigerCompelete = false;
                PlayerPrefs.SetInt("CurPage", m_page);
                MapController.Instance.ui.ShowClickBc2d(true);
            });
        }
    }

    /// <summary>
    /// Swiping is checked only while GameManager allows dragging, but taps are read regardless. A
    /// release is handled before a press in the same frame.
    /// </summary>
    void Update()
    {
        if (GameManager.Instance.canDrag)
        {
            LeftOrRightByFinger();
        }


        if (Input.GetMouseButtonUp(0))
        {
            OnUpClick();
        }

        if (Input.GetMouseButtonDown(0))
        {
            OnDownClick();
        }
    }

    public void OnRankingClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        
        if (null != alert)
        {
            alert.Show(null);
        }
        else
        {
            RankingController.CreateAlert().Show(null);
        }
    }

    /// <summary>
    /// Clears m_Rt to transparent, so pixels the camera does not draw keep alpha 0, then renders
    /// the role camera into it once. It reads the result into two textures: tex as rendered, and
    /// saveTex, where alpha strictly between 0 and 1 becomes opaque white while fully clear and
    /// fully opaque pixels are left alone. Both sprites are cut as the same square.
    /// </summary>
    void ScreenPlayShow()
    {
        RenderTexture.active = m_Rt;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = null;

        Camera thisCamera;
        thisCamera = camera;
        // 在这指定渲染的RenderTexture对象
        thisCamera.targetTexture = m_Rt;
        // 得到截图图片
        thisCamera.Render();
        thisCamera.targetTexture = null;

        // 从RenderTexture对象读取像素数据
        Texture2D tex = new Texture2D(
            m_Rt.width,
            m_Rt.height,
            TextureFormat.RGBA32,
            false);
        // ReadPixels reads from the active render texture, so m_Rt is made active here and stays
        // active for every read below.
        RenderTexture.active = m_Rt;
        tex.ReadPixels(
            new Rect(0, 0, m_Rt.width, m_Rt.height), 0, 0);
        tex.Apply();

        Texture2D saveTex = new Texture2D(
            m_Rt.width,
            m_Rt.height,
            TextureFormat.RGBA32,
            false);
        saveTex.ReadPixels(
            new Rect(0, 0, m_Rt.width, m_Rt.height), 0, 0);
        saveTex.Apply();


        // 从RenderTexture对象读取像素数据
        saveTex.ReadPixels(
            new Rect(0, 0, m_Rt.width, m_Rt.height), 0, 0);

        Color[] colors = saveTex.GetPixels();
        for (int i = 0; i < colors.Length; i++)
        {
            if (colors[i].a > 0 && colors[i].a < 1)
            {
                colors[i] = new Color(1, 1, 1, 1);
            }
        }

        saveTex.SetPixels(colors);
        saveTex.Apply();


        // The crop's lower-left corner is the role's screen point, taken from the main camera.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(rolePos.position);

        // Crop side scales with screen height, 160 px per 800 px; for example, 1080 px high gives
        // 160*1080/800 = 216 px, with integer division truncating.
        int wh = 160 * Screen.height / 800;

        m_roleSpr = Sprite.Create(tex, new Rect(screenPos.x, screenPos.y, wh, wh), Vector2.zero);
        m_tempRoleSpr = Sprite.Create(saveTex, new Rect(screenPos.x, screenPos.y, wh, wh), Vector2.zero);


        print("OK");
    }

    public void OnRoleInfoClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        RoleInfoController.CreateAlert().Show(m_roleSpr, m_tempRoleSpr);
    }
    
    /// <summary>
    /// Each step, after about 0.01 s, shifts the mask's maskSize by xValue and yValue, changes its
    /// width by whValue and sets the height equal to the width. It restarts itself until the width
    /// equals targetW, then runs callBack. The clamp follows the sign of whValue, so it never
    /// overshoots; for example, width 2, step 3, target 6 goes 5, then 6, then stops.
    /// </summary>
    IEnumerator CircleAnimator(float xValue, float yValue, float whValue, float targetW, Action callBack = null)
    {
        yield return new WaitForSeconds(0.01f);

        float x = mapMask.maskSize.x;
        float y = mapMask.maskSize.y;

        float w = mapMask.maskSize.width + whValue;

        if (w >= targetW && whValue >= 0)
        {
            w = targetW;
        }

        if (w <= targetW && whValue < 0)
        {
            w = targetW;
        }

        float h = w;

        mapMask.maskSize = new Rect(x + xValue, y + yValue, w, h);

        if (mapMask.maskSize.width != targetW)
        {
            StartCoroutine(CircleAnimator(xValue, yValue, whValue, targetW, callBack));
        }
        else
        {
            if (callBack != null)
            {
                callBack();
            }
        }
    }

    public void OnVideoClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        VideoShowController.CreateAlert().Show();
    }

    /// <summary>
    /// Greys the competition armature, which StarAnimatorByNew whitens again at 3 map stars, and
    /// turns off swiping. A rank change opens the ranking first, leaving OtherJudge to the
    /// MAP_RANKING_AFTER listener; otherwise OtherJudge runs at once.
    /// </summary>
    void StartByNew()
    {
        
        
        gymCompetetionArm.color = new Color(150 / 255.0f, 150 / 255.0f, 150 / 255.0f, 1);

        MapController.Instance.ui.ShowClickBc2d(false);
        GameManager.Instance.canDrag = false;

        if (PlayerPrefs.GetInt("GYMRank", 0) != PlayerPrefs.GetInt("MAPRank", 0))
        {
            RankingAnimatorByNew();
        }
        else
        {
            OtherJudge();
        }
    }

    /// <summary>
    /// Works on the highest open level, OpenLv. If its WriteLv flag is already 1, only the star
    /// step runs. Otherwise the flag is set first, and after the star step that level's unlock
    /// plays, unless FirLv5 is 1. In that case FirLv5 becomes 2, the armature is whitened directly,
    /// the flag goes back to 0 and no unlock animation plays. Example: OpenLv 3 with WriteLv3 0
    /// sets WriteLv3 to 1, then scrolls to page 2 and plays the level 3 sequence.
    /// </summary>
    void OtherJudge()
    {
        int curOpenLv = PlayerPrefs.GetInt("OpenLv", 1);

        bool isWriteLv = PlayerPrefs.GetInt("WriteLv" + curOpenLv, 0) == 1;

        if (isWriteLv)
        {
            StarAnimatorByNew(() => { UnLockAllDo(); });
        }
        else
        {
            PlayerPrefs.SetInt("WriteLv" + curOpenLv, 1);
            StarAnimatorByNew(() =>
            {
                if(PlayerPrefs.GetInt("FirLv5", 0) == 1)
                {
                    PlayerPrefs.SetInt("FirLv5", 2);
                    lvArmList[curOpenLv - 1].color = new Color(1,1,1,1);
                    PlayerPrefs.SetInt("WriteLv" + curOpenLv, 0);
                    UnLockAllDo();
                }
                else
                {
                    PlayLvAnimator(curOpenLv, () => { UnLockAllDo(); });
                }
            });
        }
    }

    /// <summary>
    /// Last step of every path that starts in StartByNew; it turns swiping back on.
    /// </summary>
    void UnLockAllDo()
    {
        MapController.Instance.ui.ShowClickBc2d(true);
        GameManager.Instance.canDrag = true;

        MapController.Instance.ui.ShowObj();
    }

    /// <summary>
    /// Scrolls to the page that holds the level, then activates the mask and runs that level's
    /// sequence, which receives cb and calls it at its end.
    /// </summary>
    void PlayLvAnimator(int lv, Action cb = null)
    {
        MoveByPage(GetCurPage(), GetToPage(lv), () =>
        {
            mapMask.gameObject.SetActive(true);
            if (lv == 1)
            {
                PlayLv1Animator(cb);
            }
            else if (lv == 2)
            {
                PlayLv2Animator(cb);
            }
            else if (lv == 3)
            {
                PlayLv3Animator(cb);
            }
            else if (lv == 4)
            {
                PlayLv4Animator(cb);
            }
            else if (lv == 5)
            {
                PlayLv5Animator(cb);
            }
        });
    }

    /// <summary>
    /// Reads the pref, not m_page; the two match after PreLoad and after each completed MoveByPage.
    /// </summary>
    int GetCurPage()
    {
        return PlayerPrefs.GetInt("CurPage", 3);
    }

    /// <summary>
    /// Levels 1 and 2 are on page 1, levels 3 and 4 on page 2, and level 5 on page 3; any other
    /// level gives 0.
    /// </summary>
    int GetToPage(int lv)
    {
        int page = 0;

        switch (lv)
        {
            case 1:
            case 2:
                page = 1;
                break;
            case 3:
            case 4:
                page = 2;
                break;
            case 5:
                page = 3;
                break;
        }

        return page;
    }

    void UpdateCurPage()
    {
        m_page = PlayerPrefs.GetInt("CurPage", 3);
    }

    void SetCurPage(int page)
    {
        PlayerPrefs.SetInt("CurPage", page);
    }

    /// <summary>
    /// The tween takes 1.5 s per page crossed, so page 1 to page 3 takes 3 s. On completion the
    /// pref is written and then read back into m_page, which keeps the two equal. When the pages
    /// are the same, the callback runs at once with no tween.
    /// </summary>
    void MoveByPage(int fromPage, int toPage, Action cb = null)
    {
        if (fromPage != toPage)
        {
            moveTargetTrans.DOKill();

            float time = Mathf.Abs(fromPage - toPage) * 1.5f;
            
            moveTargetTrans.DOLocalMove(GetPosByPage(toPage), time).OnComplete(() =>
            {
                SetCurPage(toPage);
                UpdateCurPage();
                if (cb != null)
                {
                    cb();
                }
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

    /// <summary>
    /// Page 3 is the rest position, and each lower page shifts the map 7.5 units right; unknown
    /// pages give zero, the same as page 3.
    /// </summary>
    Vector3 GetPosByPage(int page)
    {
        Vector3 pos = Vector3.zero;
        switch (page)
        {
            case 1:
                pos = new Vector3(15.0f, 0, 0);
                break;
            case 2:
                pos = new Vector3(7.5f, 0, 0);
                break;
            case 3:
                pos = Vector3.zero;
                break;
        }
        return pos;
    }

    /// <summary>
    /// Makes two mask stops. At the first, coach step 1 plays. After the mask hides, ShowObj runs,
    /// ShowClickBc2d(false) and HideBtnClick are called, and the mask moves to a second stop at
    /// half scale, where CoatchD1 plays. ShowBtnClick follows the second hide.
    /// </summary>
    void PlayLv1Animator(Action cb = null)
    {
        ShowMask(new Vector3(-17.6f, -4.4f, 0), () =>
        {
            MapController.Instance.ui.PlayByCoatch(1, () =>
            {
                MapController.Instance.ui.OverCoatchPlay();
                
                HideMask(() =>
                {
                    MapController.Instance.ui.ShowObj();
                    MapController.Instance.ui.ShowClickBc2d(false);
                    MapController.Instance.ui.HideBtnClick();
                    ShowMask(new Vector3(-16.3f, 3.1f, 0), () =>
                    {
                        MapController.Instance.ui.CoatchD1(() =>
                            {
                                MapController.Instance.ui.OverCoatchPlay();
                                HideMask(() =>
                                {
                                    MapController.Instance.ui.ShowBtnClick();
                                    if (cb != null)
                                    {
                                        // Turning off the mask and the level 1 burst are inside
                                        // the null check, so they happen only when a callback was
                                        // passed.
                                        mapMask.gameObject.SetActive(false);
                                        PlayPsByLv(lvArmList[0]);
                                        cb();
                                    }
                                });
                            });
                        
                    }, 0.5f);
                });
            });
        });
        
    }

    /// <summary>
    /// Single mask stop: move onto level 2, play coach step 2, hide the mask, then light
    /// lvArmList[1].
    /// </summary>
    void PlayLv2Animator(Action cb = null)
    {
        ShowMask(new Vector3(-16.5f, 0.3f, 0), () =>
        {
            MapController.Instance.ui.PlayByCoatch(2, () =>
            {
                MapController.Instance.ui.OverCoatchPlay();
                
                HideMask(() =>
                {
                    if (cb != null)
                    {
                        mapMask.gameObject.SetActive(false);
                        PlayPsByLv(lvArmList[1]);
                        cb();
                    }
                });
            });
        });
        
    }

    /// <summary>
    /// Same single stop for level 3 on page 2, lighting lvArmList[2].
    /// </summary>
    void PlayLv3Animator(Action cb = null)
    {
        ShowMask(new Vector3(-8f, -5f, 0), () =>
        {
            MapController.Instance.ui.PlayByCoatch(3, () =>
            {
                MapController.Instance.ui.OverCoatchPlay();
                
                HideMask(() =>
                {
                    if (cb != null)
                    {
                        mapMask.gameObject.SetActive(false);
                        PlayPsByLv(lvArmList[2]);
                        cb();
                    }
                });
            });
        });
        
    }

    /// <summary>
    /// Same single stop for level 4 on page 2, lighting lvArmList[3].
    /// </summary>
    void PlayLv4Animator(Action cb = null)
    {
        ShowMask(new Vector3(-10.54f, -1.89f, 0), () =>
        {
            MapController.Instance.ui.PlayByCoatch(4, () =>
            {
                MapController.Instance.ui.OverCoatchPlay();
                
                HideMask(() =>
                {
                    if (cb != null)
                    {
                        mapMask.gameObject.SetActive(false);
                        PlayPsByLv(lvArmList[3]);
                        cb();
                    }
                });
            });
        });
        
    }

    /// <summary>
    /// Same single stop for level 5 on page 3, lighting lvArmList[4]; FlyStarAnimator and
    /// OtherJudge both reach it through PlayLvAnimator.
    /// </summary>
    void PlayLv5Animator(Action cb = null)
    {
        ShowMask(new Vector3(-1.8f, -1.3f, 0), () =>
        {
            MapController.Instance.ui.PlayByCoatch(5, () =>
            {
                MapController.Instance.ui.OverCoatchPlay();
                
                HideMask(() =>
                {
                    if (cb != null)
                    {
                        mapMask.gameObject.SetActive(false);
                        PlayPsByLv(lvArmList[4]);
                        cb();
                    }
                });
            });
        });
        
    }

    /// <summary>
    /// DOKill without completion drops the earlier tweens and their OnComplete callbacks, so an
    /// interrupted Show or Hide never fires its step. The scale to v and the move to pos both take
    /// 1 s, and the callback is tied to the move.
    /// </summary>
    void ShowMask(Vector2 pos, Action cb = null, float v = 1)
    {
        mapMask.transform.DOKill();
        mapMask.transform.DOScale(Vector3.one * v, 1);
        mapMask.transform.DOLocalMove(pos, 1).OnComplete(() =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Moves the mask to (-22, -15) and scales it to 6 over 1 s, with the same kill-first rule as
    /// ShowMask.
    /// </summary>
    void HideMask(Action cb = null)
    {
        mapMask.transform.DOKill();
        mapMask.transform.DOScale(Vector3.one * 6, 1);
        mapMask.transform.DOLocalMove(new Vector3(-22, -15, 0), 1).OnComplete(() =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Outside the editor, creates three folders under persistentDataPath.
    /// Directory.CreateDirectory does nothing when a folder already exists.
    /// </summary>
    void SetSaveMovieInfo()
    {
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
        {
            if (!System.IO.File.Exists(Application.persistentDataPath + "/MoveSave1"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/MoveSave1");
            }
        
            if (!System.IO.File.Exists(Application.persistentDataPath + "/MoveSave2"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/MoveSave2");
            }
        
            if (!System.IO.File.Exists(Application.persistentDataPath + "/LocalSave"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/LocalSave");
            }
        }
    }

    /// <summary>
    /// bgObj is hidden during the render and then shown again, so the snapshot holds only what the
    /// role camera draws over a transparent clear.
    /// </summary>
    void SetRoleAboutInfo()
    {
        m_Rt = new RenderTexture(Screen.width, Screen.height, 32);

        bgObj.SetActive(false);

        ScreenPlayShow();

        girlArm.gameObject.SetActive(false);
        bgObj.SetActive(true);

        MapController.Instance.ui.SetRoleInfo();
        MapController.Instance.ui.SetRoleImg(m_roleSpr, m_tempRoleSpr);
    }

    /// <summary>
    /// Created at load and shrunk to zero scale, so OnRankingClick can reuse it.
    /// </summary>
    void SetRankingInfo()
    {
        alert = RankingController.CreateAlert();
        alert.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Unless rateUsOk is nonzero, checks the rateUs counter: at 5 or more it resets the counter to
    /// 0 and spawns the popup under the object tagged Canvas at unit scale. The counter is only
    /// read and reset here.
    /// </summary>
    void SetRateUsInfo()
    {
        int alertLeft = PlayerPrefs.GetInt("rateUsOk", 0);
        if (alertLeft == 0)
        {
            int rateUs = PlayerPrefs.GetInt("rateUs", 0);
            if (rateUs >= 5)
            {
                PlayerPrefs.SetInt("rateUs", 0);
                RateUsPopUp rateUsPopUp = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
                rateUsPopUp.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
                rateUsPopUp.transform.localScale = Vector3.one;
                rateUsPopUp.transform.localPosition = Vector3.zero;
            }
        }
        
            
    }

    /// <summary>
    /// Whitens the stars already shown and the competition armature once 3 map stars are reached,
    /// and animates only a one-star gain. Example: GYMStar 2 and MAPStar 1 store MAPStar 2, scroll
    /// to page 3 and fly star 2 in. No change, or a jump of two or more, goes straight to cb and
    /// leaves MAPStar as it is.
    /// </summary>
    void StarAnimatorByNew(Action cb = null)
    {
        
        m_gymStar = PlayerPrefs.GetInt("GYMStar", 0);
        m_mapStar = PlayerPrefs.GetInt("MAPStar", 0);

        
        SetStarGray();

        if (m_mapStar >= 3)
        {
            gymCompetetionArm.color = new Color(1, 1, 1, 1);
        }
        
        

        if (m_gymStar - m_mapStar == 1 && m_gymStar <= 3 && m_gymStar >= 0)
        {
            // Stored before the flight starts, so the next entry sees the two values equal.
            PlayerPrefs.SetInt("MAPStar", m_gymStar);
            MoveByPage(m_page, 3, () =>
            {
                FlyStarAnimator(() =>
                {
                    if (cb != null)
                    {
                        cb();
                    }
                });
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

    /// <summary>
    /// Grows playStar from (0, 2) to 1.5× over 1 s while particles play. Then, over 0.5 s, it spins
    /// once, shrinks back and flies to its slot star, which is whitened on arrival. At 3 stars, if
    /// WriteLv5 is still 0, it sets FirLv5 to 1 when that pref is 0, sets WriteLv5 to 1 and plays
    /// the level 5 unlock before cb.
    /// </summary>
    void FlyStarAnimator(Action cb = null)
    {
        m_mapStar = m_gymStar;

        Vector3 targetPos = Vector3.zero;

        Transform targetStar = null;

        switch (m_mapStar)
        {
            case 1:
                targetPos = star1.transform.localPosition;

                targetStar = star1;

                break;
            case 2:
                targetPos = star2.transform.localPosition;

                targetStar = star2;

                break;
            case 3:
                targetPos = star3.transform.localPosition;
                targetStar = star3;
                break;
        }


        playStar.transform.localPosition = new Vector3(0, 2, 0);


        playStar.gameObject.SetActive(true);

        ps.Play();
        AudioManager.Instance.PlaySoundEffect("Tools/particle");

        const float time = 1;
        playStar.DOKill();

        playStar.DOScale(Vector3.one * 1.5f, time).OnComplete(() =>
        {
            playStar.DOScale(Vector3.one, 0.5f);
            playStar.DOLocalRotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360);

            playStar.DOLocalMove(targetPos, 0.5f).OnComplete(() =>
            {
                playStar.gameObject.SetActive(false);
                targetStar.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                
                if (m_mapStar >= 3)
                {
                    PlayPsByLv(gymCompetetionArm, ps2);
                    if (PlayerPrefs.GetInt("WriteLv5", 0) == 0)
                    {
                        if (PlayerPrefs.GetInt("FirLv5", 0) == 0)
                        {
                            PlayerPrefs.SetInt("FirLv5", 1);
                        }
                        
                        
                        PlayerPrefs.SetInt("WriteLv5", 1);
                        PlayLvAnimator(5, () =>
                        {
                            if (cb != null)
                            {
                                cb();
                            }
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
                else
                {
                    if (cb != null)
                    {
                        cb();
                    }
                }
            });
        });
    }

    /// <summary>
    /// Whitens the armature, plays a particle system named ps under the same parent when there is
    /// one, and squashes the parent with the same 0.5 s pattern used for taps. The parameter hides
    /// the ps field, so the field plays only when passed in.
    /// </summary>
    void PlayPsByLv(Armature arm, ParticleSystem ps = null)
    {
        arm.color = new Color(1, 1, 1, 1);

        if(arm.transform.parent != null && arm.transform.parent.Find("ps") != null && arm.transform.parent.Find("ps").GetComponent<ParticleSystem>() != null)
        {
            arm.transform.parent.Find("ps").GetComponent<ParticleSystem>().Play();
        }
        AudioManager.Instance.PlaySoundEffect("Tools/particle");

        float s = 1f;

        Sequence sequence = DOTween.Sequence();
        sequence.Append(arm.transform.parent.DOScale(new Vector3(s + 0.05f, s - 0.05f, 1), 0.15f));
        sequence.Append(arm.transform.parent.DOScale(new Vector3(s - 0.05f, s + 0.05f, 1), 0.2f));
        sequence.Append(arm.transform.parent.DOScale(new Vector3(s, s, 1), 0.15f));
        sequence.Play();

        if (ps != null)
        {
            ps.Play();
        }
    }

    /// <summary>
    /// Whitens the first m_mapStar slot stars; higher slots keep whatever colour they already have,
    /// and values outside 1..3 change nothing.
    /// </summary>
    void SetStarGray()
    {
        switch (m_mapStar)
        {
            case 1:
                star1.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

                break;
            case 2:
                star1.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                star2.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                break;
            case 3:
                star1.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                star2.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                star3.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                break;
        }
    }

    /// <summary>
    /// Copying GYMRank into MAPRank means the rank change plays only once; then particles, sound
    /// and the ranking window follow.
    /// </summary>
    void RankingAnimatorByNew()
    {
        m_gymRank = PlayerPrefs.GetInt("GYMRank", 0);
        m_mapRank = PlayerPrefs.GetInt("MAPRank", 0);
        if (m_mapRank != m_gymRank)
        {
            m_mapRank = m_gymRank;

            PlayerPrefs.SetInt("MAPRank", m_mapRank);

            ps2.Play();
            AudioManager.Instance.PlaySoundEffect("Tools/particle");
            OnRankingClick();
        }
    }

    /// <summary>
    /// Level 1 is not touched and keeps its scene colour. Levels 2 to 5 turn white only when open
    /// (number at most OpenLv) with WriteLv set to 1, and grey otherwise. Example: OpenLv 3,
    /// WriteLv2 1 and WriteLv3 0 leave level 2 white and levels 3, 4 and 5 grey.
    /// </summary>
    void CheakLvState()
    {
        int openLv = PlayerPrefs.GetInt("OpenLv", 1);

        for (int i = 2; i <= 5; i++)
        {
            if (i <= openLv)
            {
                int i1 = PlayerPrefs.GetInt("WriteLv" + i, 0);
                if (i1 == 1)
                {
                    lvArmList[i - 1].color = new Color(1, 1, 1, 1);
                }
                else
                {
                    lvArmList[i-1].color =  new Color(150 / 255.0f, 150 / 255.0f, 150 / 255.0f, 1);
                }
            }
            else
            {
                lvArmList[i-1].color =  new Color(150 / 255.0f, 150 / 255.0f, 150 / 255.0f, 1);
            }
        }
    }

    /// <summary>
    /// The window lambdas are built again on each enable and stored, so the removal in OnDisable
    /// matches what was added.
    /// </summary>
    void OnEnable()
    {
        m_onWindowOpen = () => { m_canClickByWindow = false; };
        m_onWindowClose = () => { m_canClickByWindow = true; };
        Messenger.AddListener("MAP_WINDOW_OPEN", m_onWindowOpen);
        Messenger.AddListener("MAP_WINDOW_CLOSE", m_onWindowClose);
        Messenger.AddListener("MAP_RANKING_AFTER", OtherJudge);
    }

    /// <summary>
    /// Removes all three listeners, so a disabled map no longer reacts to window or ranking
    /// messages.
    /// </summary>
    void OnDisable()
    {
        Messenger.RemoveListener("MAP_WINDOW_OPEN", m_onWindowOpen);
        Messenger.RemoveListener("MAP_WINDOW_CLOSE", m_onWindowClose);
        Messenger.RemoveListener("MAP_RANKING_AFTER", OtherJudge);
    }
}

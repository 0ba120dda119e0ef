using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top chart pop-up: ranks the player among the other roles by fans and lists them all, the
/// player's row marked. The other roles come from RoleInfo.json in the streaming assets. The
/// player's place is kept in MainRole (role and rank) for the profile. Closing it sends
/// MAP_RANKING_AFTER.
/// </summary>
public class RankingController : MonoBehaviour
{
    const string ROLE_DATA_URL = "RoleInfo.json";

    public Image maskImg;
    public Transform container;
    public ScrollRect scroll;
    /// <summary>
    /// Parent of the rows. Rows are copies of item, which has the children Rank, Name and Fans
    /// (Text), Nation (Image) and Self (shown on the player's row).
    /// </summary>
    public Transform content;
    public Transform item;

    /// <summary>
    /// The other roles, most fans first.
    /// </summary>
    List<Role> m_roles = new List<Role>();
    bool m_loadCompelete = false;
    List<Transform> m_rows = new List<Transform>();
    Dictionary<string, Sprite> m_nationSprs = new Dictionary<string, Sprite>();

    bool m_canDragBefore = true;
    System.Action m_onClosed;

    void Awake()
    {
        StartCoroutine(LoadRoles());
    }

    IEnumerator LoadRoles()
    {
        WWW www = new WWW(ResManager.streamingAssetPath + ROLE_DATA_URL);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            RoleInfo info = JsonUtility.FromJson<RoleInfo>(www.text);
            if (info != null && info.m_allRoleInfoList != null)
            {
                m_roles.AddRange(info.m_allRoleInfoList);
            }
        }
        else
        {
            Debug.LogWarning("No ranking roles at " + ROLE_DATA_URL);
        }
        www.Dispose();
        // OrderByDescending is stable, so roles with the same fans keep the order of the file.
        m_roles = m_roles.OrderByDescending(role => role.fans).ToList();
        m_loadCompelete = true;
        RankPlayer();
    }

    /// <summary>
    /// Puts the player (saved name, country and fans) into the chart below every role with as
    /// many fans or more, saves the place in MainRole and returns the whole chart.
    /// </summary>
    List<Role> RankPlayer()
    {
        Role player = new Role(0, PlayerPrefs.GetString("RoleName", "Shelly"), PlayerPrefs.GetInt("RoleCountry", 4), PlayerPrefs.GetInt("RoleFans", 25000));
        int rank = 1;
        foreach (Role role in m_roles)
        {
            if (role.fans >= player.fans)
            {
                rank++;
            }
        }
        List<Role> ranked = new List<Role>(m_roles);
        ranked.Insert(rank - 1, player);
        MainRole.Instance.role = player;
        MainRole.Instance.rank = rank;
        return ranked;
    }

    /// <summary>
    /// Opens the chart, ranked afresh; callBack runs once it has closed.
    /// </summary>
    public void Show(System.Action callBack = null)
    {
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        // The map keeps this pop-up at zero scale between showings.
        transform.localScale = Vector3.one;
        container.localScale = Vector3.zero;
        enabled = false;
        m_canDragBefore = GameManager.Instance.canDrag;
        m_onClosed = callBack;
        StartCoroutine(ShowByWait());
    }

    IEnumerator ShowByWait()
    {
        yield return new WaitUntil(() => m_loadCompelete == true);
        List<Role> ranked = RankPlayer();
        yield return LoadNations(ranked);
        ShowList(ranked);

        maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            // Taps count only once the scale-in has finished.
            enabled = true;
            GameManager.Instance.canDrag = false;
        });
    }

    /// <summary>
    /// Loads each flag once from the streaming assets; a flag that fails stays empty.
    /// </summary>
    IEnumerator LoadNations(List<Role> ranked)
    {
        foreach (Role role in ranked)
        {
            string url = role.GetNationSpriteByType();
            if (url.Length == 0 || m_nationSprs.ContainsKey(url))
            {
                continue;
            }
            WWW www = new WWW(ResManager.streamingAssetPath + url);
            yield return www;
            Sprite spr = null;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.name = url;
                spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
            }
            m_nationSprs[url] = spr;
            www.Dispose();
        }
    }

    void ShowList(List<Role> ranked)
    {
        int playerIndex = 0;
        for (int i = 0; i < ranked.Count; i++)
        {
            Transform row;
            if (i < m_rows.Count)
            {
                row = m_rows[i];
            }
            else
            {
                row = Instantiate(item, content);
                row.name = "Row" + (i + 1);
                m_rows.Add(row);
            }
            row.gameObject.SetActive(true);
            Role role = ranked[i];
            bool isPlayer = role == MainRole.Instance.role;
            if (isPlayer)
            {
                playerIndex = i;
            }
            row.Find("Rank").GetComponent<Text>().text = (i + 1).ToString();
            row.Find("Name").GetComponent<Text>().text = role.name;
            row.Find("Fans").GetComponent<Text>().text = role.fans.ToString();
            row.Find("Self").gameObject.SetActive(isPlayer);
            Sprite spr;
            m_nationSprs.TryGetValue(role.GetNationSpriteByType(), out spr);
            row.Find("Nation").GetComponent<Image>().sprite = spr;
        }
        for (int i = ranked.Count; i < m_rows.Count; i++)
        {
            m_rows[i].gameObject.SetActive(false);
        }
        // The list opens at the player's row: 1 is the top of the chart, 0 the bottom.
        if (ranked.Count > 1)
        {
            scroll.verticalNormalizedPosition = 1 - (float)playerIndex / (ranked.Count - 1);
        }
    }

    public void OnClickClose()
    {
        if (!enabled)
            return;
        enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button_shop_close", 1, 0);
        container.DOScale(0, 0.5f).SetEase(Ease.InBack);
        maskImg.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(() =>
        {
            // Parked at zero scale again, as the map shows the same pop-up next time.
            transform.localScale = Vector3.zero;
            GameManager.Instance.canDrag = m_canDragBefore;
            Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
            Messenger.DispatchEvent("MAP_RANKING_AFTER");
            if (m_onClosed != null)
            {
                System.Action onClosed = m_onClosed;
                m_onClosed = null;
                onClosed();
            }
        });
    }

    public static RankingController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("Ranking");
        if (prefab)
        {
            RectTransform rect = Instantiate(prefab);
            rect.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            return rect.GetComponent<RankingController>();
        }
        return null;
    }
}

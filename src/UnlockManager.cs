using UnityEngine;

/// <summary>
/// What the player has bought or unlocked, kept in PlayerPrefs under the product ids. The full
/// version includes all content and all levels; a map scene is open once all levels are bought or
/// a rewarded video unlocked it.
/// </summary>
public class UnlockManager
{
    public const string full_version = "full_version";
    public const string all_content = "all_content";
    public const string all_level = "all_level";
    public const string no_ads = "no_ads";

    private static UnlockManager m_instance;
    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    public bool GetUnlockFullVersion()
    {
        return PlayerPrefs.GetInt(full_version, 0) == 1;
    }

    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
    }

    public bool GetUnlockAllContent()
    {
        return GetUnlockFullVersion() || PlayerPrefs.GetInt(all_content, 0) == 1;
    }

    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
    }

    public bool GetUnlockAllLevel()
    {
        return GetUnlockFullVersion() || PlayerPrefs.GetInt(all_level, 0) == 1;
    }

    public void SaveUnlockAllLevel()
    {
        PlayerPrefs.SetInt(all_level, 1);
    }

    public bool GetMapSceneUnlockStatus(string sceneId)
    {
        return GetUnlockAllLevel() || PlayerPrefs.GetInt("SceneUnlock_" + sceneId, 0) == 1;
    }

    public void SaveMapSceneUnlocked(string sceneId)
    {
        PlayerPrefs.SetInt("SceneUnlock_" + sceneId, 1);
    }

    public void SaveSideIconUnlockByLv(string lv)
    {
        PlayerPrefs.SetInt("SideIconUnlock_" + lv, 1);
    }

    public void SaveRateused()
    {
        PlayerPrefs.SetInt("Rateused", 1);
    }
}

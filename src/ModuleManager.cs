using UnityEngine;

/// <summary>
/// Keeps which part of the game (module) the player is in; a page enters its module once its
/// loading screen is gone, saying whether ads may show there.
/// </summary>
public class ModuleManager
{
    private static ModuleManager m_instance;
    public static ModuleManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ModuleManager();
            }
            return m_instance;
        }
    }

    public string currentModule;
    public bool adsAllowed;

    public void EnterModule(string moduleName, bool showAds = true)
    {
        currentModule = moduleName;
        adsAllowed = showAds;
        Debug.Log("module: " + moduleName);
    }
}

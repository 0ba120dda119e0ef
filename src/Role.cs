/*
 * Defines serializable Role records (uid, name, nationType, fans) and RoleInfo, which groups Role
 * records into four arrays that Unity can fill from serialized data. On request, a Role turns its
 * nationType into a flag sprite path.
 */
using UnityEngine;

[System.Serializable]
public class RoleInfo
{
    [SerializeField]
    public Role[] m_allRoleInfoList;

    [SerializeField]
    public Role[] m_nsRoleInfoList;

    [SerializeField]
    public Role[] m_rsRoleInfoList;

    [SerializeField]
    public Role[] m_ssRoleInfoList;

}

[System.Serializable]
public class Role
{
    [SerializeField]
    public int uid;

    [SerializeField]
    public string name;

    [SerializeField]
    public int nationType;

    [SerializeField]
    public int fans;

    public Role(int uid, string name, int nationType, int fans)
    {
        this.uid = uid;
        this.name = name;
        this.nationType = nationType;
        this.fans = fans;
    }

    /// <summary>
    /// Leaves uid, nationType and fans at 0 and name null.
    /// </summary>
    public Role()
    {

    }

    /// <summary>
    /// Returns a path under Nation/ for nationType 1 through 8; for example, 4 gives
    /// Nation/gq2.png. Any other value, including the default 0, returns an empty string.
    /// </summary>
    public string GetNationSpriteByType()
    {
        string spritePath = string.Empty;
        switch (this.nationType)
        {
            case 1:
                spritePath = "Nation/gq5.png";
                break;
            case 2:
                spritePath = "Nation/gq4.png";
                break;
            case 3:
                spritePath = "Nation/gq6.png";
                break;
            case 4:
                spritePath = "Nation/gq2.png";
                break;
            case 5:
                spritePath = "Nation/gq3.png";
                break;
            case 6:
                spritePath = "Nation/gq1.png";
                break;
            case 7:
                spritePath = "Nation/gq7.png";
                break;
            case 8:
                spritePath = "Nation/gq8.png";
                break;
        }
        return spritePath;
    }

}

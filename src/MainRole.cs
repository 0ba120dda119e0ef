/*
 * Holds one shared set of player data, reached through the lazily created Instance property: rank
 * and rank name, three level and experience pairs, and the asset paths and textures chosen for
 * clothing, hair and makeup. Every field is public and mutable, so any caller reading Instance
 * sees changes made by any other. Path fields start with default asset paths. The shoe, necklace
 * and eye paths start null, and the texture fields stay null until something assigns them.
 */
using UnityEngine;

public class MainRole
{
    private static MainRole m_Instance;
    public Role role;

    /// <summary>
    /// New data starts at rank 101 named NewStar, with all three levels at 1 and their experience
    /// counters at 0.
    /// </summary>
    public int rank = 101;
    public string rankName = "NewStar";

    public int styleLv = 1;
    public int finessLv = 1;
    public int floorLv = 1;

    public int styExe = 0;
    public int finessExe = 0;
    public int floorExe = 0;

    /// <summary>
    /// The constructor is public, so new MainRole() builds a separate object that Instance neither
    /// returns nor replaces.
    /// </summary>
    public MainRole()
    {

    }

    public static MainRole Instance
    {
        get
        {
            // The field is null only before the first read; after that, the same object is
            // returned every time.
            if (m_Instance == null)
            {
                m_Instance = new MainRole();
            }
            return m_Instance;
        }
    }

    #region 换装

    public bool isChangeDressUp = true;

    public string assPath = "C19_DressUp/C19_Cloth/C19_BPants/pants_h_13.png";
    public string bClothPath = "C19_DressUp/C19_Cloth/C19_BC/back_cloth_13.png";
    public string clothPath = "C19_DressUp/C19_Cloth/C19_HC/cloth_13.png";
    public string dressPath = "C19_DressUp/C19_Cloth/C19_HPants/q_13.png";
    public string armLPath = "C19_DressUp/C19_Cloth/C19_ArmL/cloth_arm_l_2.png";

    public string armRPath = "C19_DressUp/C19_Cloth/C19_ArmR/cloth_arm_r_2.png";
    public string forearmLPath = "C19_DressUp/C19_Cloth/C19_ForeArmL/forearm_l_1.png";
    public string forearmRPath = "C19_DressUp/C19_Cloth/C19_ForeArmL/forearm_l_1.png";

    public string sockingPath = "C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_13.png";
    public string foreSockingPath = "C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_13.png";

    public string shoesState1Path;
    public string shoesState2Path;
    public string shoesState3Path;

    public string neckLacePath;

    #endregion

    #region 化妆

    public string eyePath;

    public string headStyle1Path = "C19_HairUp/C19_UI_Change_Hair/head1_hair9.png";
    public string headStyle2Path = "C19_HairUp/C19_UI_Change_Hair/head2_hair1.png";
    public string headStyle3Path = "C19_HairUp/C19_UI_Change_Hair/head3_hair1.png";

    public string headStyle12Path = "C19_HairUp/C19_UI_Change_Hair/head1_hair2.png";
    public string headStyle22Path = "C19_HairUp/C19_UI_Change_Hair/head2_hair2.png";

    public string headStyle41Path = "C19_HairUp/C19_UI_Change_Hair/head4_hair1.png";
    public string headStyle42Path = "C19_HairUp/C19_UI_Change_Hair/head4_hair2.png";

    public string headColorPath1 = "C19_HairUp/C19_HairColor/C19_HairColor1/xxxx.png";
    public string headColorPath2 = "C19_HairUp/C19_HairColor/C19_HairColor2/xxxx.png";
    public string headColorPath3 = "C19_HairUp/C19_HairColor/C19_HairColor3/xxxx.png";

    public Texture browTex;
    public Texture eyeLineTex;
    public Texture eyeShadowTex;
    public Texture eyeLashTex;
    public Texture blusherTex;
    public Texture lipstickUTex;
    public Texture lipstickDTex;

    #endregion

    /// <summary>
    /// headS, headH, headColorS and headColorH all default to 1.
    /// </summary>
    public float headS = 1f;
    public float headH = 1f;

    public float headColorS = 1f;
    public float headColorH = 1f;
}

using UnityEngine;

/// <summary>
/// Shared colours, materials, tables and canvases. The colours are static; the rest is set in the
/// scene and reached through Func.Instance._collector (battle) or Mgr.Instance._collector (title).
/// Mat_OutlineEnemy/Mat_OriginEnemy are indexed by (int)UnitKind, the Team arrays by -(int)UnitKind.
/// </summary>
public class Collector : MonoBehaviour
{
    public static Color Color_Transparent = new Color(1f, 1f, 1f, 0f);
    public static Color Color_Basic = new Color(1f, 1f, 1f, 1f);
    public static Color Color_White = new Color(1f, 1f, 1f, 1f);
    public static Color Color_Red = new Color(1f, 0f, 0f, 1f);
    public static Color Color_Blue = new Color(0f, 0f, 1f, 1f);

    public static Color m_Col_Basic = new Color(1f, 1f, 1f, 1f);
    public static Color m_Col_Green = new Color(0.3f, 0.9f, 0.3f, 1f);
    public static Color m_Col_Red = new Color(0.9f, 0.2f, 0.2f, 1f);
    public static Color m_Col_LRed = new Color(1f, 0.5f, 0.5f, 1f);
    public static Color m_Col_Yel = new Color(1f, 0.9f, 0.3f, 1f);
    public static Color m_Col_SlotBlue = new Color(0.3f, 0.6f, 1f, 1f);
    public static Color m_Col_Army = new Color(0.9f, 0.35f, 0.3f, 1f);
    public static Color m_Col_Build = new Color(0.95f, 0.7f, 0.3f, 1f);

    public Material Mat_GrayScale;
    public Material Mat_SprDefault;
    public Material Mat_Highlight;
    public Material Mat_BuildLight;
    public Material Mat_Burn;
    public Material Mat_CardFont;
    /// <summary>
    /// Optional sets of copies handed out in turn, so cards burning or fading at the same time do
    /// not share one material's values.
    /// </summary>
    public Material[] Arr_BurnMat;
    public Material[] Arr_CardFontMat;

    public Material[] Mat_OutlineEnemy;
    public Material[] Mat_OriginEnemy;
    public Material[] Mat_OutlineTeam;
    public Material[] Mat_OriginTeam;
    public Material[] Mat_OutlineSpecial;
    public Material[] Mat_OriginSpecial;

    public Advisor_DB3 m_AdvisorDB;
    public ToolTip_DB1 m_ToolTipDB;

    public GameObject Obj_UICanvas;
    public GameObject Obj_CardCanvas;
    public GameObject Obj_WorldEvent;

    int m_BurnIdx;
    int m_FontIdx;

    private void Awake()
    {
        // Nothing else registers the collector: the title reads Mgr's, the battle Func's.
        Func.Instance._collector = this;
        Mgr.Instance._collector = this;
    }

    /// <summary>
    /// The same colour fully transparent, ready for a fade in.
    /// </summary>
    public Color GetNoAlphaColor(Color color)
    {
        return new Color(color.r, color.g, color.b, 0f);
    }

    public Material GetBurnMat()
    {
        if (Arr_BurnMat == null || Arr_BurnMat.Length == 0) return Mat_Burn;
        m_BurnIdx = (m_BurnIdx + 1) % Arr_BurnMat.Length;
        return Arr_BurnMat[m_BurnIdx];
    }

    public Material GetCardFontMatIndex()
    {
        if (Arr_CardFontMat == null || Arr_CardFontMat.Length == 0) return Mat_CardFont;
        m_FontIdx = (m_FontIdx + 1) % Arr_CardFontMat.Length;
        return Arr_CardFontMat[m_FontIdx];
    }
}

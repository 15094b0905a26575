/// <summary>
/// One role type of the role table: the template a role is made from. Its name comes from the
/// language sheet "roleName", keyed by the type id.
/// </summary>
public class IcRoleInfo
{
    /// <summary>
    /// NGUI colour codes by quality 1 (white) to 5 (orange); other qualities show white.
    /// </summary>
    private static readonly string[] g_szQualityColor = { "ffffff", "ffffff", "00ff00", "0096ff", "c800ff", "ff9600" };

    private readonly int m_iTypeId;
    private readonly int[] m_iAttrs = new int[CRoleDefine.ATTR_COUNT];

    public IcRoleInfo(int iTypeId, int iMetier, int iQuality, int iLevel, int iMaxHp)
    {
        m_iTypeId = iTypeId;
        m_iAttrs[CRoleDefine.ATTR_METIER] = iMetier;
        m_iAttrs[CRoleDefine.ATTR_QUALITY] = iQuality;
        m_iAttrs[CRoleDefine.ATTR_LEVEL] = iLevel;
        m_iAttrs[CRoleDefine.ATTR_MAX_HP] = iMaxHp;
        m_iAttrs[CRoleDefine.ATTR_HP] = iMaxHp;
    }

    public int GetTypeId()
    {
        return m_iTypeId;
    }

    public string GetName()
    {
        return Language.Get(m_iTypeId.ToString(), "roleName");
    }

    /// <summary>
    /// The base value of an attribute; ids outside 0 to ATTR_COUNT - 1 give 0.
    /// </summary>
    public int GetAttr(int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_iAttrs.Length)
        {
            return 0;
        }
        return m_iAttrs[iIndex];
    }

    /// <summary>
    /// The name in its quality's colour, e.g. "[00ff00]name[-]" for quality 2.
    /// </summary>
    public string QualityName
    {
        get
        {
            int iQuality = m_iAttrs[CRoleDefine.ATTR_QUALITY];
            string szColor = iQuality > 0 && iQuality < g_szQualityColor.Length ? g_szQualityColor[iQuality] : g_szQualityColor[0];
            return string.Format("[{0}]{1}[-]", szColor, GetName());
        }
    }
}

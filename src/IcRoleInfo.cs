using System.Collections.Generic;

/// <summary>
/// One role type of the role table: the template a role is made from, shown in slots as a role
/// (eSlotType.Role). Its name comes from the language sheet "roleName", keyed by the type id; its
/// icon sprite is named by the type id.
/// </summary>
public class IcRoleInfo : IcSlotObject
{
    /// <summary>
    /// Named numbers a role type carries for the fight screens (e.g. "slowMotion" for a boss whose
    /// death slows the fight), from the role table's extra column "name=number;name=number".
    /// </summary>
    public class stExtraData
    {
        private readonly Dictionary<string, int> m_oValues = new Dictionary<string, int>();

        /// <summary>
        /// Reads "name=number" pairs split by ';'; false on a pair without a number.
        /// </summary>
        public bool Load(string strText)
        {
            foreach (string pair in strText.Split(';'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                string[] parts = pair.Split('=');
                int iValue;
                if (parts.Length != 2 || parts[0].Trim().Length == 0 || !int.TryParse(parts[1].Trim(), out iValue))
                {
                    return false;
                }
                m_oValues[parts[0].Trim()] = iValue;
            }
            return true;
        }

        /// <summary>
        /// The number under strName, 0 when there is none.
        /// </summary>
        public int GetInt(string strName)
        {
            int iValue;
            m_oValues.TryGetValue(strName, out iValue);
            return iValue;
        }
    }

    /// <summary>
    /// NGUI colour codes by quality 1 (white) to 5 (orange); other qualities show white.
    /// </summary>
    private static readonly string[] g_szQualityColor = { "ffffff", "ffffff", "00ff00", "0096ff", "c800ff", "ff9600" };
    /// <summary>
    /// Stars run from 0 (one star shown) to MAX_STAR; a hero at MAX_STAR cannot rise.
    /// </summary>
    public const int MAX_STAR = 4;
    private const int ACTIVE_SKILL_COUNT = 3;
    private const int PASSIVE_SKILL_COUNT = 2;

    private int m_iTypeId;
    private readonly int[] m_iAttrs = new int[CRoleDefine.ATTR_COUNT];
    private bool m_bZhaoMu;
    private eFightPosition m_eHor;
    private int m_iDebrisTypeId;
    /// <summary>
    /// Debris to recruit the hero, then to raise star 0 to 1, 1 to 2, 2 to 3 and 3 to 4.
    /// </summary>
    private readonly int[] m_iDebrisNum = new int[MAX_STAR + 1];
    private readonly int[] m_iActiveSkills = new int[ACTIVE_SKILL_COUNT];
    private readonly int[] m_iPassiveSkills = new int[PASSIVE_SKILL_COUNT];
    private int m_iHpSliderNum;
    private string m_strDialogAudio = string.Empty;
    private stExtraData m_pExtraData;

    /// <summary>
    /// Reads one row of the role table: type id, metier (0 to 3), quality (1 to 5), recruitable (1
    /// or 0), level, max hp, fight position (eFightPosition 0 to 3), debris item id (0 for none),
    /// debris to recruit, debris for each star from 0 to 3, three active skill ids and two passive
    /// skill ids (0 for none), the rows of its hp bar (1 or more; a boss may have several), its talk
    /// sound (a sound table name, 0 for none), extra numbers ("name=number;...", 0 for none). False
    /// on a missing or bad value.
    /// </summary>
    public bool Load(IcCSVFile p)
    {
        int iMetier, iQuality, iZhaoMu, iLevel, iMaxHp, iHor;
        if (!p.TextGetInt(out m_iTypeId, IcCSVFile.NEXTWORD) ||
            !p.TextGetInt(out iMetier, IcCSVFile.NEXTWORD) ||
            !p.TextGetInt(out iQuality, IcCSVFile.NEXTWORD) ||
            !p.TextGetInt(out iZhaoMu, IcCSVFile.NEXTWORD) ||
            !p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) ||
            !p.TextGetInt(out iMaxHp, IcCSVFile.NEXTWORD) ||
            !p.TextGetInt(out iHor, IcCSVFile.NEXTWORD) ||
            !p.TextGetInt(out m_iDebrisTypeId, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        for (int i = 0; i < m_iDebrisNum.Length; ++i)
        {
            if (!p.TextGetInt(out m_iDebrisNum[i], IcCSVFile.NEXTWORD) || m_iDebrisNum[i] < 0) return false;
        }
        for (int i = 0; i < m_iActiveSkills.Length; ++i)
        {
            if (!p.TextGetInt(out m_iActiveSkills[i], IcCSVFile.NEXTWORD) || m_iActiveSkills[i] < 0) return false;
        }
        for (int i = 0; i < m_iPassiveSkills.Length; ++i)
        {
            if (!p.TextGetInt(out m_iPassiveSkills[i], IcCSVFile.NEXTWORD) || m_iPassiveSkills[i] < 0) return false;
        }
        string strExtra;
        if (!p.TextGetInt(out m_iHpSliderNum, IcCSVFile.NEXTWORD) || m_iHpSliderNum < 1 ||
            !p.TextGetString(out m_strDialogAudio, IcCSVFile.NEXTWORD) ||
            !p.TextGetString(out strExtra, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (strExtra != "0")
        {
            m_pExtraData = new stExtraData();
            if (!m_pExtraData.Load(strExtra))
            {
                return false;
            }
        }
        if (m_iTypeId <= 0 || iMetier < 0 || iMetier > 3 || iQuality < 1 || iLevel < 1 || iMaxHp < 1 ||
            iHor < (int)eFightPosition.None || iHor > (int)eFightPosition.Support || m_iDebrisTypeId < 0)
        {
            return false;
        }
        m_bZhaoMu = iZhaoMu != 0;
        m_eHor = (eFightPosition)iHor;
        m_iAttrs[CRoleDefine.ATTR_METIER] = iMetier;
        m_iAttrs[CRoleDefine.ATTR_QUALITY] = iQuality;
        m_iAttrs[CRoleDefine.ATTR_LEVEL] = iLevel;
        m_iAttrs[CRoleDefine.ATTR_MAX_HP] = iMaxHp;
        m_iAttrs[CRoleDefine.ATTR_HP] = iMaxHp;
        return true;
    }

    public int GetTypeId()
    {
        return m_iTypeId;
    }

    /// <summary>
    /// True for a hero the player can recruit (zhaomu).
    /// </summary>
    public bool IsZhaoMu()
    {
        return m_bZhaoMu;
    }

    public string GetName()
    {
        return Language.Get(m_iTypeId.ToString(), "roleName");
    }

    /// <summary>
    /// The base value of an attribute; ids outside 0 to ATTR_COUNT - 1 give 0.
    /// </summary>
    public int GetAttr(long iIndex)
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
        get { return GetQualityName(GetName()); }
    }

    /// <summary>
    /// strName in the colour of this type's quality.
    /// </summary>
    public string GetQualityName(string strName)
    {
        int iQuality = m_iAttrs[CRoleDefine.ATTR_QUALITY];
        string szColor = iQuality > 0 && iQuality < g_szQualityColor.Length ? g_szQualityColor[iQuality] : g_szQualityColor[0];
        return string.Format("[{0}]{1}[-]", szColor, strName);
    }

    /// <summary>
    /// The hero icon: the sprite named by the type id.
    /// </summary>
    public string IconSprite
    {
        get { return m_iTypeId.ToString(); }
    }

    /// <summary>
    /// The badge of the hero's fight position, "hor_" and its number (e.g. "hor_1" for a tank);
    /// empty when it has none.
    /// </summary>
    public string IconHorSprite
    {
        get { return m_eHor == eFightPosition.None ? string.Empty : "hor_" + (int)m_eHor; }
    }

    /// <summary>
    /// The level, as the slot's text.
    /// </summary>
    public string Text
    {
        get { return m_iAttrs[CRoleDefine.ATTR_LEVEL].ToString(); }
    }

    public eSlotType Type
    {
        get { return eSlotType.Role; }
    }

    /// <summary>
    /// The item id of the hero's debris (soul stones), 0 when it has none.
    /// </summary>
    public int GetNeedDebrisTypeId()
    {
        return m_iDebrisTypeId;
    }

    /// <summary>
    /// Debris needed to recruit the hero (iStar -1) or to raise it from star iStar (0 to 3) to the
    /// next; 0 for any other star.
    /// </summary>
    public int GetNeedDebrisNumByStar(int iStar)
    {
        if (iStar < -1 || iStar >= MAX_STAR)
        {
            return 0;
        }
        return m_iDebrisNum[iStar + 1];
    }

    /// <summary>
    /// The hero's skills as skill types at level 1: the active ones, then the passive ones; ids the
    /// skill table does not hold are left out.
    /// </summary>
    public List<CBaseSkill> GetSkillList()
    {
        List<CBaseSkill> pList = new List<CBaseSkill>();
        AddSkills(pList, m_iActiveSkills);
        AddSkills(pList, m_iPassiveSkills);
        return pList;
    }

    /// <summary>
    /// Active skill id iIndex (0 to 2), 0 for none.
    /// </summary>
    public int GetActiveSkill(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_iActiveSkills.Length ? m_iActiveSkills[iIndex] : 0;
    }

    /// <summary>
    /// Passive skill id iIndex (0 to 1), 0 for none.
    /// </summary>
    public int GetPassiveSkill(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_iPassiveSkills.Length ? m_iPassiveSkills[iIndex] : 0;
    }

    public eFightPosition GetFightPosition()
    {
        return m_eHor;
    }

    /// <summary>
    /// The rows of the role's hp bar (a boss's hp shows as several rows).
    /// </summary>
    public int GetHpSliderNum()
    {
        return m_iHpSliderNum;
    }

    /// <summary>
    /// The sound table name of the role's talk, "0" for none.
    /// </summary>
    public string GetDialogAudio()
    {
        return m_strDialogAudio;
    }

    /// <summary>
    /// The type's extra numbers, null when it has none.
    /// </summary>
    public stExtraData GetExtraData()
    {
        return m_pExtraData;
    }

    public bool IsPassiveSkill(int iSkillId)
    {
        return iSkillId > 0 && System.Array.IndexOf(m_iPassiveSkills, iSkillId) >= 0;
    }

    private static void AddSkills(List<CBaseSkill> pList, int[] iSkillIds)
    {
        foreach (int iSkillId in iSkillIds)
        {
            CBaseSkill pSkill = iSkillId > 0 ? CGameWorld.GetSkillManager().FindSkill(iSkillId) : null;
            if (pSkill != null)
            {
                pList.Add(pSkill);
            }
        }
    }
}

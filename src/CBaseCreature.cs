using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A role's data: the role type it was made from, its own attribute values indexed by the
/// attribute ids of CRoleDefine, what it wears and the skills it has learnt. m_iDataId is the id
/// the server knows it by. Shown in slots as a hero (eSlotType.Hero).
/// A role's effective value of an attribute (GetValidAttr) is its own value, plus the temporary
/// value the server set (SetTmpAttr), plus what its favor and soul levels give (CountAttr), plus
/// what its helpers lend it (IcRole.AttachOrDetachServant).
/// </summary>
public class CBaseCreature : MonoBehaviour, IcSlotObject
{
    /// <summary>
    /// The attributes a star raises.
    /// </summary>
    private static readonly int[] g_iStarAttrs = { CRoleDefine.ATTR_MAX_HP, CRoleDefine.ATTR_DEF, CRoleDefine.ATTR_MDEF, CRoleDefine.ATTR_MATTACK, CRoleDefine.ATTR_PATTACK };
    /// <summary>
    /// Metier 3 (mage) deals magic damage; the others physical.
    /// </summary>
    private const int MAGIC_METIER = 3;

    public int m_iDataId;

    protected IcRoleInfo m_pRoleInfo;
    protected int[] m_iAttrs = new int[CRoleDefine.ATTR_COUNT];
    protected int[] m_iTmpAttrs = new int[CRoleDefine.ATTR_COUNT];
    protected int[] m_iCountAttrs = new int[CRoleDefine.ATTR_COUNT];
    protected int[] m_iHelpAttrs = new int[CRoleDefine.ATTR_COUNT];

    /// <summary>
    /// The name the server gave, empty to use the type's name.
    /// </summary>
    private string m_strName = string.Empty;
    private CIsEquipBox m_pEquipBox;
    /// <summary>
    /// Learnt skills by skill id.
    /// </summary>
    private readonly Dictionary<int, CBaseSkill> m_oSkills = new Dictionary<int, CBaseSkill>();

    /// <summary>
    /// Takes the type and starts every attribute at the type's base value; the name, temporary,
    /// counted and lent values, the worn items and the skills start empty.
    /// </summary>
    public void Init(IcRoleInfo pInfo)
    {
        m_pRoleInfo = pInfo;
        for (int i = 0; i < m_iAttrs.Length; ++i)
        {
            m_iAttrs[i] = pInfo != null ? pInfo.GetAttr(i) : 0;
            m_iTmpAttrs[i] = 0;
            m_iCountAttrs[i] = 0;
            m_iHelpAttrs[i] = 0;
        }
        m_strName = string.Empty;
        m_pEquipBox = null;
        m_oSkills.Clear();
    }

    public int GetTypeId()
    {
        return m_pRoleInfo != null ? m_pRoleInfo.GetTypeId() : 0;
    }

    public IcRoleInfo GetRoleInfo()
    {
        return m_pRoleInfo;
    }

    public string GetName()
    {
        if (!string.IsNullOrEmpty(m_strName))
        {
            return m_strName;
        }
        return m_pRoleInfo != null ? m_pRoleInfo.GetName() : string.Empty;
    }

    public void SetName(string strName)
    {
        m_strName = strName ?? string.Empty;
    }

    /// <summary>
    /// Ids outside 0 to ATTR_COUNT - 1 give 0; ATTR_ZHANLI gives the combat power (GetZhanLi).
    /// </summary>
    public int GetAttr(long iIndex)
    {
        if (iIndex < 0 || iIndex >= m_iAttrs.Length)
        {
            return 0;
        }
        if (iIndex == CRoleDefine.ATTR_ZHANLI)
        {
            return GetZhanLi();
        }
        return m_iAttrs[iIndex];
    }

    /// <summary>
    /// Sets the role's own value of an attribute; ids outside 0 to ATTR_COUNT - 1 are ignored. A new
    /// metier, favor level or soul level counts the bonuses again (CountAttr).
    /// </summary>
    public void SetAttr(long iIndex, int iValue)
    {
        if (iIndex < 0 || iIndex >= m_iAttrs.Length)
        {
            return;
        }
        m_iAttrs[iIndex] = iValue;
        if (iIndex == CRoleDefine.ATTR_METIER || iIndex == CRoleDefine.ATTR_FAVOR_LEVEL || iIndex == CRoleDefine.ATTR_ZHUHUN_LEVEL || iIndex == CRoleDefine.ATTR_STAR)
        {
            CountAttr();
        }
    }

    /// <summary>
    /// Sets the temporary part of an attribute (a value the server adds for a while, e.g. in a
    /// fight); ids outside 0 to ATTR_COUNT - 1 are ignored.
    /// </summary>
    public void SetTmpAttr(int iIndex, int iValue)
    {
        if (iIndex < 0 || iIndex >= m_iTmpAttrs.Length)
        {
            return;
        }
        m_iTmpAttrs[iIndex] = iValue;
    }

    /// <summary>
    /// The effective value: own + temporary + counted bonuses + lent by helpers; 0 for ids outside
    /// 0 to ATTR_COUNT - 1.
    /// </summary>
    public int GetValidAttr(long iIndex)
    {
        if (iIndex < 0 || iIndex >= m_iAttrs.Length)
        {
            return 0;
        }
        return m_iAttrs[iIndex] + m_iTmpAttrs[iIndex] + m_iCountAttrs[iIndex] + m_iHelpAttrs[iIndex];
    }

    /// <summary>
    /// Counts again what the role's star, favor level and soul (zhuhun) level give: the star adds
    /// its percent (CRoleManager.GetStarAddPercent) of the role's own max hp, defences and attacks;
    /// favor and soul add their values by metier (IcAffectManger's tables).
    /// </summary>
    public void CountAttr()
    {
        for (int i = 0; i < m_iCountAttrs.Length; ++i)
        {
            m_iCountAttrs[i] = 0;
        }
        CRoleManager pRoles = CGameWorld.GetRoleManager();
        int iPercent = pRoles != null ? pRoles.GetStarAddPercent(m_iAttrs[CRoleDefine.ATTR_STAR]) : 0;
        foreach (int iAttr in g_iStarAttrs)
        {
            m_iCountAttrs[iAttr] += m_iAttrs[iAttr] * iPercent / 100;
        }
        IcAffectManger pAffect = CGameWorld.GetAffectManger();
        if (pAffect == null)
        {
            return;
        }
        int iMetier = m_iAttrs[CRoleDefine.ATTR_METIER];
        AddAffect(pAffect.GetFavorAffect(iMetier, m_iAttrs[CRoleDefine.ATTR_FAVOR_LEVEL]));
        AddAffect(pAffect.GetZhuHunAffect(iMetier, m_iAttrs[CRoleDefine.ATTR_ZHUHUN_LEVEL]));
    }

    private void AddAffect(stAffect pAffect)
    {
        if (pAffect == null)
        {
            return;
        }
        m_iCountAttrs[CRoleDefine.ATTR_MAX_HP] += pAffect.iHpAugm;
        m_iCountAttrs[CRoleDefine.ATTR_DEF] += pAffect.iDefAugm;
        m_iCountAttrs[CRoleDefine.ATTR_MDEF] += pAffect.iMagicDefen;
        m_iCountAttrs[CRoleDefine.ATTR_MATTACK] += pAffect.iAttackAugm;
    }

    /// <summary>
    /// Combat power: each effective attribute times its weight in the zhanlifen table, in tenths
    /// (CRoleManager.g_oZhanLiFen), e.g. 100 attack at weight 25 gives 250.
    /// </summary>
    public int GetZhanLi()
    {
        int iZhanLi = 0;
        int[] weights = CRoleManager.g_oZhanLiFen;
        for (int i = 0; i < m_iAttrs.Length && i < weights.Length; ++i)
        {
            if (weights[i] != 0)
            {
                iZhanLi += GetValidAttr(i) * weights[i];
            }
        }
        return iZhanLi / 10;
    }

    /// <summary>
    /// How many quality levels the role has risen above its type's (shown as "+n" after the name).
    /// </summary>
    public int GetShowQuality()
    {
        int iBase = m_pRoleInfo != null ? m_pRoleInfo.GetAttr(CRoleDefine.ATTR_QUALITY) : 0;
        int iShow = m_iAttrs[CRoleDefine.ATTR_QUALITY] - iBase;
        return iShow > 0 ? iShow : 0;
    }

    /// <summary>
    /// The name in the colour of the type's quality; the server's name when it gave one.
    /// </summary>
    public string QualityName
    {
        get
        {
            return m_pRoleInfo != null ? m_pRoleInfo.GetQualityName(GetName()) : GetName();
        }
    }

    /// <summary>
    /// The type's hero icon.
    /// </summary>
    public string IconSprite
    {
        get { return m_pRoleInfo != null ? m_pRoleInfo.IconSprite : string.Empty; }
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
        get { return eSlotType.Hero; }
    }

    /// <summary>
    /// What the role wears, made on first use.
    /// </summary>
    public CIsEquipBox GetEquipBox()
    {
        if (m_pEquipBox == null)
        {
            m_pEquipBox = new CIsEquipBox(this);
        }
        return m_pEquipBox;
    }

    /// <summary>
    /// The role has learnt skill iSkillId at level iLevel (a higher level replaces the one it had).
    /// Skills the skill table does not hold are left out.
    /// </summary>
    public void LearnSkill(int iSkillId, int iLevel)
    {
        CBaseSkill pType = CGameWorld.GetSkillManager().FindSkill(iSkillId);
        if (pType == null)
        {
            IcLog.LogWarning(string.Format("LearnSkill: skill {0} not found.", iSkillId));
            return;
        }
        CBaseSkill pSkill;
        if (m_oSkills.TryGetValue(iSkillId, out pSkill))
        {
            pSkill.m_iLevel = iLevel;
        }
        else
        {
            m_oSkills.Add(iSkillId, new CBaseSkill(pType.m_pAttrInfo, iLevel));
        }
    }

    /// <summary>
    /// The learnt skill with this id, or null.
    /// </summary>
    public CBaseSkill FindSkill(int iSkillId)
    {
        CBaseSkill pSkill;
        m_oSkills.TryGetValue(iSkillId, out pSkill);
        return pSkill;
    }

    /// <summary>
    /// The type's active skill id iIndex (0 to 2), 0 for none.
    /// </summary>
    public int GetActiveSkill(int iIndex)
    {
        return m_pRoleInfo != null ? m_pRoleInfo.GetActiveSkill(iIndex) : 0;
    }

    /// <summary>
    /// The type's passive skill id iIndex (0 to 1), 0 for none.
    /// </summary>
    public int GetPassiveSkill(int iIndex)
    {
        return m_pRoleInfo != null ? m_pRoleInfo.GetPassiveSkill(iIndex) : 0;
    }

    public bool IsPassiveSkill(int iSkillId)
    {
        return m_pRoleInfo != null && m_pRoleInfo.IsPassiveSkill(iSkillId);
    }

    /// <summary>
    /// A skill of the role's type it has not learnt yet but may learn now: at level 0, when the
    /// skill table holds it and the role has the level its first level needs; else null.
    /// </summary>
    public CBaseSkill TryLearnSkill(int iSkillId)
    {
        if (iSkillId <= 0 || m_oSkills.ContainsKey(iSkillId))
        {
            return null;
        }
        CBaseSkill pType = CGameWorld.GetSkillManager().FindSkill(iSkillId);
        if (pType == null || pType.m_pAttrInfo == null)
        {
            return null;
        }
        if (GetAttr(CRoleDefine.ATTR_LEVEL) < pType.m_pAttrInfo.GetLevelInfo(1, (int)ESkillLevelInfo.eSkill_MinHeroLevel))
        {
            return null;
        }
        return new CBaseSkill(pType.m_pAttrInfo, 0);
    }

    /// <summary>
    /// The item id of the type's debris, 0 for none.
    /// </summary>
    public int GetNeedDebrisTypeId()
    {
        return m_pRoleInfo != null ? m_pRoleInfo.GetNeedDebrisTypeId() : 0;
    }

    /// <summary>
    /// Debris needed for the role's next star (bNextStar), or to recruit it.
    /// </summary>
    public int GetNeedDebrisNumByStar(bool bNextStar)
    {
        if (m_pRoleInfo == null)
        {
            return 0;
        }
        return m_pRoleInfo.GetNeedDebrisNumByStar(bNextStar ? m_iAttrs[CRoleDefine.ATTR_STAR] : -1);
    }

    /// <summary>
    /// The role's description, from the language sheet "roleDesc" keyed by the type id: where its
    /// debris are got, split by ';'.
    /// </summary>
    public string GetDesc()
    {
        return Language.Get(GetTypeId().ToString(), "roleDesc");
    }

    /// <summary>
    /// The title shown with the role's name (e.g. a boss's), from the language sheet "roleTopInfo"
    /// keyed by the type id.
    /// </summary>
    public string GetTopInfo()
    {
        return Language.Get(GetTypeId().ToString(), "roleTopInfo");
    }

    /// <summary>
    /// Whether the role's hits are magic (a mage), against magic defence.
    /// </summary>
    public bool GetMagicDamage()
    {
        return m_iAttrs[CRoleDefine.ATTR_METIER] == MAGIC_METIER;
    }

    /// <summary>
    /// The rows of the role's hp bar, 1 without a type.
    /// </summary>
    public int getHpSliderNum()
    {
        return m_pRoleInfo != null ? m_pRoleInfo.GetHpSliderNum() : 1;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill at a level: its id (m_iTypeId), its level (1 or more; 0 for one not learnt yet) and its
/// type from the skill table (m_pAttrInfo, shared by every skill of that id). CSkillManager keeps
/// one of each type at level 1; a role keeps its own learnt skills (CBaseCreature.LearnSkill).
/// Skill attributes (GetValidAttr) by index: 1 power (per thousand of the caster's attack, 1000
/// when none), 2 hp the caster gets back on each use, 4 cool-down in milliseconds, 5 its other
/// event (IsOtherEven; 35 revives), 6 usable while its caster is dead (1), 9 hp a revive gives (per
/// thousand of max hp).
/// </summary>
public class CBaseSkill
{
    public const int ATTR_POWER = 1;
    public const int ATTR_ADD_LIFE = 2;
    public const int ATTR_COOL_DOWN = 4;
    public const int ATTR_OTHER_EVEN = 5;
    public const int ATTR_DEAD_USE = 6;
    /// <summary>
    /// A power of this many per thousand is a plain hit.
    /// </summary>
    private const int POWER_BASE = 1000;

    /// <summary>
    /// One skill type of the skill table. Its name and texts are the language sheets "skillName"
    /// (name), "skillDesc" (what it does) and "skillLvlDesc" (the effect at a level, with {0} and
    /// {1} the values of its two role attributes there), keyed by the skill id.
    /// </summary>
    public class stSkillInfo
    {
        public int m_iId;
        public string m_szIcon = string.Empty;
        public int m_iMaxLevel;
        /// <summary>
        /// The role attributes the skill raises (CRoleDefine ids, 0 for none), by the values
        /// ESLI_RoleAttrValue1 and ESLI_RoleAttrValue2 of its level.
        /// </summary>
        public int m_iRoleAttr1;
        public int m_iRoleAttr2;

        /// <summary>
        /// Skill attribute values by index; index 4 is the cool-down in milliseconds.
        /// </summary>
        private readonly Dictionary<int, int> m_oAttrs = new Dictionary<int, int>();
        /// <summary>
        /// Per level from 1: the ESkillLevelInfo columns.
        /// </summary>
        private int[][] m_iLevelInfo = new int[0][];

        public string GetName()
        {
            return Language.Get(m_iId.ToString(), "skillName");
        }

        public string GetSkillInfo()
        {
            return Language.Get(m_iId.ToString(), "skillDesc");
        }

        /// <summary>
        /// Column iIndex (an ESkillLevelInfo) of level iLevel; 0 for a level outside 1 to
        /// m_iMaxLevel or an unknown column, so level 0 adds nothing.
        /// </summary>
        public int GetLevelInfo(int iLevel, int iIndex)
        {
            if (iLevel < 1 || iLevel > m_iLevelInfo.Length || iIndex < 0 || iIndex >= LEVEL_INFO_COUNT)
            {
                return 0;
            }
            return m_iLevelInfo[iLevel - 1][iIndex];
        }

        /// <summary>
        /// A skill attribute value, 0 when the table gives none.
        /// </summary>
        public int GetAttr(int iIndex)
        {
            int iValue;
            m_oAttrs.TryGetValue(iIndex, out iValue);
            return iValue;
        }

        /// <summary>
        /// Reads one row of the skill table: skill id, icon, max level (1 or more), role attribute 1,
        /// role attribute 2, the count of skill attributes then that many (index, value) pairs, then
        /// for each level from 1 to max level the five ESkillLevelInfo columns.
        /// </summary>
        public bool Load(IcCSVFile p)
        {
            int iAttrCount;
            if (!p.TextGetInt(out m_iId, IcCSVFile.NEXTWORD) ||
                !p.TextGetString(out m_szIcon, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out m_iMaxLevel, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out m_iRoleAttr1, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out m_iRoleAttr2, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out iAttrCount, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (m_iId <= 0 || m_iMaxLevel < 1 || iAttrCount < 0 ||
                m_iRoleAttr1 < 0 || m_iRoleAttr1 >= CRoleDefine.ATTR_COUNT || m_iRoleAttr2 < 0 || m_iRoleAttr2 >= CRoleDefine.ATTR_COUNT)
            {
                return false;
            }
            for (int i = 0; i < iAttrCount; ++i)
            {
                int iIndex, iValue;
                if (!p.TextGetInt(out iIndex, IcCSVFile.NEXTWORD) || !p.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                m_oAttrs[iIndex] = iValue;
            }
            m_iLevelInfo = new int[m_iMaxLevel][];
            for (int iLevel = 0; iLevel < m_iMaxLevel; ++iLevel)
            {
                m_iLevelInfo[iLevel] = new int[LEVEL_INFO_COUNT];
                for (int i = 0; i < LEVEL_INFO_COUNT; ++i)
                {
                    if (!p.TextGetInt(out m_iLevelInfo[iLevel][i], IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The columns of a level: ESLI_NeedLvl to ESLI_RoleAttrValue2.
    /// </summary>
    private const int LEVEL_INFO_COUNT = (int)ESkillLevelInfo.ESLI_RoleAttrValue2 + 1;

    public int m_iTypeId;
    public int m_iLevel;
    public stSkillInfo m_pAttrInfo;

    public CBaseSkill()
    {
    }

    public CBaseSkill(stSkillInfo pInfo, int iLevel)
    {
        m_pAttrInfo = pInfo;
        m_iTypeId = pInfo != null ? pInfo.m_iId : 0;
        m_iLevel = iLevel;
    }

    /// <summary>
    /// The skill's type (the same object as m_pAttrInfo).
    /// </summary>
    public stSkillInfo GetSkillInfo()
    {
        return m_pAttrInfo;
    }

    public string GetName()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.GetName() : string.Empty;
    }

    /// <summary>
    /// A skill attribute of the type (index 4 the cool-down in milliseconds); 0 without a type.
    /// </summary>
    public int GetValidAttr(int iIndex)
    {
        return m_pAttrInfo != null ? m_pAttrInfo.GetAttr(iIndex) : 0;
    }

    /// <summary>
    /// The cool-down in seconds.
    /// </summary>
    public float GetCoolDown()
    {
        return GetValidAttr(ATTR_COOL_DOWN) / 1000f;
    }

    /// <summary>
    /// Whether the skill's other event is iEven (0 is none).
    /// </summary>
    public bool IsOtherEven(int iEven)
    {
        return iEven != 0 && GetValidAttr(ATTR_OTHER_EVEN) == iEven;
    }

    /// <summary>
    /// pCaster uses the skill on pTaget: it hits (SkillDamage) and gives its caster hp back
    /// (AddLifeMpFirst). Returns -1 when the skill is not used (no caster or target, or a dead
    /// caster without a skill usable while dead) and 0 otherwise. bHost: the client runs the fight.
    /// </summary>
    public virtual int UseSkillTaget(IcRole pCaster, IcRole pTaget, bool bHost = false)
    {
        if (pCaster == null || pTaget == null || (!pCaster.IsAlive() && !pCaster.IsDeadSkill(m_iTypeId)))
        {
            return -1;
        }
        SkillDamage(pCaster, pTaget, true);
        AddLifeMpFirst(pCaster, pTaget);
        return 0;
    }

    /// <summary>
    /// The hit of pCaster on pTaget: the mean of the caster's two attacks times the skill's power
    /// (bSkill; a plain hit otherwise) per thousand, less the target's magic defence for a magic
    /// hero and its physical defence otherwise, at least 1. The target takes it as an hp event.
    /// Returns how it is shown: IcFightManager.DAMAGE_SKILL for a skill, DAMAGE_NORMAL otherwise.
    /// </summary>
    public int SkillDamage(IcRole pCaster, IcRole pTaget, bool bSkill)
    {
        if (pCaster == null || pTaget == null)
        {
            return IcFightManager.DAMAGE_NORMAL;
        }
        int iAttack = (pCaster.GetValidAttr(CRoleDefine.ATTR_MATTACK) + pCaster.GetValidAttr(CRoleDefine.ATTR_PATTACK)) / 2;
        int iPower = bSkill ? GetValidAttr(ATTR_POWER) : POWER_BASE;
        if (iPower <= 0)
        {
            iPower = POWER_BASE;
        }
        int iDefence = pTaget.GetValidAttr(pCaster.GetMagicDamage() ? CRoleDefine.ATTR_MDEF : CRoleDefine.ATTR_DEF);
        int iDamage = Mathf.Max(1, iAttack * iPower / POWER_BASE - iDefence);
        sbyte hitState = bSkill ? IcFightManager.DAMAGE_SKILL : IcFightManager.DAMAGE_NORMAL;
        pTaget.AddHpEvent(eHpEventType.none, iDamage, hitState, 0f, pCaster, this);
        return hitState;
    }

    /// <summary>
    /// The caster gets back the hp the skill gives on each use (skill attribute 2), if any.
    /// </summary>
    public void AddLifeMpFirst(IcRole pCaster, IcRole pTaget)
    {
        int iLife = GetValidAttr(ATTR_ADD_LIFE);
        if (pCaster != null && iLife > 0 && pCaster.IsAlive())
        {
            pCaster.AddHp(iLife);
        }
    }

    /// <summary>
    /// The effect text at the next level.
    /// </summary>
    public string GetNextInfo()
    {
        return GetSkillCurInfoByLvl(m_iLevel + 1);
    }

    /// <summary>
    /// The effect text at this skill's level.
    /// </summary>
    public string GetCurInfo()
    {
        return GetSkillCurInfoByLvl(m_iLevel);
    }

    /// <summary>
    /// The effect text at level iLevel: "skillLvlDesc" of the skill id with the level's two role
    /// attribute values, e.g. "Attack +30" for a value of 30.
    /// </summary>
    public string GetSkillCurInfoByLvl(int iLevel)
    {
        if (m_pAttrInfo == null)
        {
            return string.Empty;
        }
        return string.Format(Language.Get(m_iTypeId.ToString(), "skillLvlDesc"),
            m_pAttrInfo.GetLevelInfo(iLevel, (int)ESkillLevelInfo.ESLI_RoleAttrValue1),
            m_pAttrInfo.GetLevelInfo(iLevel, (int)ESkillLevelInfo.ESLI_RoleAttrValue2));
    }
}

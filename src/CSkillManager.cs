using System.Collections.Generic;

/// <summary>
/// The skill types of the skill table, by skill id, each as a skill at level 1.
/// </summary>
public class CSkillManager
{
    private readonly Dictionary<int, CBaseSkill> m_oSkills = new Dictionary<int, CBaseSkill>();

    /// <summary>
    /// Table otherdata/attrres/skill: after "yinku,count", one row per skill type (see
    /// CBaseSkill.stSkillInfo.Load); skill ids are unique.
    /// </summary>
    public bool InitAll()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/skill", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        for (int i = 0; i < iCount; ++i)
        {
            CBaseSkill.stSkillInfo pInfo = new CBaseSkill.stSkillInfo();
            if (!pInfo.Load(p) || m_oSkills.ContainsKey(pInfo.m_iId))
            {
                IcLog.LogError(string.Format("skill table row {0} is malformed.", i + 1));
                return false;
            }
            m_oSkills.Add(pInfo.m_iId, new CBaseSkill(pInfo, 1));
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// The skill type with this id at level 1, or null. The object is shared: read it, don't
    /// change it.
    /// </summary>
    public CBaseSkill FindSkill(int iSkillId)
    {
        CBaseSkill pSkill;
        m_oSkills.TryGetValue(iSkillId, out pSkill);
        return pSkill;
    }
}

using System.Collections.Generic;

/// <summary>
/// The skill types of the skill table, by skill id.
/// </summary>
public class CSkillManager
{
    private readonly Dictionary<int, CBaseSkill> m_oSkills = new Dictionary<int, CBaseSkill>();

    /// <summary>
    /// Table otherdata/attrres/skill: after "yinku,count", one row per skill (see CBaseSkill.Load);
    /// skill ids are unique.
    /// </summary>
    public bool InitAll()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/skill", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        for (int i = 0; i < iCount; ++i)
        {
            CBaseSkill pSkill = new CBaseSkill();
            if (!pSkill.Load(p) || m_oSkills.ContainsKey(pSkill.m_iTypeId))
            {
                IcLog.LogError(string.Format("skill table row {0} is malformed.", i + 1));
                return false;
            }
            m_oSkills.Add(pSkill.m_iTypeId, pSkill);
            p.NextLine();
        }
        return true;
    }
}

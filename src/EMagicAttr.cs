/// <summary>
/// Skill values by the numbers the skill screens pass: EMA_Level is the level column of a skill
/// level (ESkillLevelInfo 0, the level the skill needs), EMA_CD the skill attribute of the
/// cool-down in milliseconds (CBaseSkill.GetValidAttr 4).
/// </summary>
public enum EMagicAttr
{
    EMA_Level = ESkillLevelInfo.ESLI_NeedLvl,
    EMA_CD = CBaseSkill.ATTR_COOL_DOWN,
}

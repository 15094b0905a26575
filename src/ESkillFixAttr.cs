/// <summary>
/// Skill attributes (CBaseSkill.GetValidAttr): the cool-down in milliseconds, 4.
/// </summary>
public enum ESkillFixAttr
{
    eSkill_CoolTime = CBaseSkill.ATTR_COOL_DOWN,
}

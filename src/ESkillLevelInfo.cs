/// <summary>
/// The columns of one level of a skill (CBaseSkill.stSkillInfo.GetLevelInfo), in table order: the
/// level the skill needs (a hero level for a hero skill, eSkill_MinHeroLevel; a rank for a rank
/// skill, ESLI_NeedLvl), the gold coefficient of a level-up, the exploit (zhanxun) a level-up
/// costs, and the values the skill adds to its first and second role attribute.
/// </summary>
public enum ESkillLevelInfo
{
    ESLI_NeedLvl = 0,
    eSkill_MinHeroLevel = 0,
    ESLI_NeedMoney = 1,
    eSkill_MoneyCoefficient = 1,
    ESLI_NowZhanXun = 2,
    ESLI_RoleAttrValue1 = 3,
    ESLI_RoleAttrValue2 = 4,
}

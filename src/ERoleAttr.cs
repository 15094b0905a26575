/// <summary>
/// Role values by the numbers the screens pass. ERA_Level, ERA_Metier, ROLEATTR_LEVEL and the item
/// attribute pair EROLEATTR_LINGQI and EROLEATTR_MINJIE (attack 20 and 21, shown as one value) are
/// role attribute ids (CBaseCreature.GetAttr, see CRoleDefine), EROLEATTR_MAX their count;
/// ERA_Gold_Unbind, ERA_Money, ROLEATTR_MONEY (gold), ERA_SkillPoint, ROLEATTR_SKILL_POINTS,
/// ERA_Reputation and ERA_ZhanXun are save attribute indexes of the player (IcPlayer.GetSaveAttr,
/// see eCreatureSaveAttribute).
/// </summary>
public enum ERoleAttr
{
    ERA_Gold_Unbind = 0,
    ERA_Money = 0,
    ROLEATTR_MONEY = 0,
    ERA_SkillPoint = 2,
    ROLEATTR_SKILL_POINTS = 2,
    ERA_Reputation = 3,
    ERA_ZhanXun = 4,
    EROLEATTR_LINGQI = CRoleDefine.ATTR_MATTACK,
    EROLEATTR_MINJIE = CRoleDefine.ATTR_PATTACK,
    ERA_Level = CRoleDefine.ATTR_LEVEL,
    ROLEATTR_LEVEL = CRoleDefine.ATTR_LEVEL,
    ERA_Metier = CRoleDefine.ATTR_METIER,
    EROLEATTR_MAX = CRoleDefine.ATTR_COUNT,
}

/// <summary>
/// Role values by the numbers the hero soul (zhuhun) screens pass. ROLE_ATT_HP (max hp),
/// ROLE_ATT_DEF, ROLE_ATT_MCDEF, ROLE_ATT_OA (attack), ROLE_ATT_LEVEL, ROLE_ATT_JOB (metier) and
/// ROLE_ATT_ZHU_HUN_LEVEL are role attribute ids (CBaseCreature.GetAttr, see CRoleDefine);
/// ROLE_ATT_MONEY (gold) and ROLE_ATT_STAR (map stars, the soul material) are save attribute
/// indexes of the player (IcPlayer.GetSaveAttr, see eCreatureSaveAttribute).
/// </summary>
public enum RoleAttr
{
    ROLE_ATT_MONEY = 0,
    ROLE_ATT_STAR = 5,
    ROLE_ATT_HP = CRoleDefine.ATTR_MAX_HP,
    ROLE_ATT_DEF = CRoleDefine.ATTR_DEF,
    ROLE_ATT_MCDEF = CRoleDefine.ATTR_MDEF,
    ROLE_ATT_OA = CRoleDefine.ATTR_MATTACK,
    ROLE_ATT_LEVEL = CRoleDefine.ATTR_LEVEL,
    ROLE_ATT_JOB = CRoleDefine.ATTR_METIER,
    ROLE_ATT_ZHU_HUN_LEVEL = CRoleDefine.ATTR_ZHUHUN_LEVEL,
}

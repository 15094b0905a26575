/// <summary>
/// Role attribute ids as the enhancement screen names them; they index CBaseCreature.GetAttr. An
/// item's enhancement level is capped at its role's level (CGameWorld.GetStrengthMaxlvl).
/// </summary>
public static class PeProperty
{
    public const int StrengthenLevelMAX = CRoleDefine.ATTR_LEVEL;
}

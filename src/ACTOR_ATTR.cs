/// <summary>
/// Role attribute ids as the actor code names them; they index CBaseCreature.GetAttr.
/// </summary>
public static class ACTOR_ATTR
{
    public const int ACTOR_ATTR_ON_CHANGE_LEVEL_LEVEL = CRoleDefine.ATTR_LEVEL;
}

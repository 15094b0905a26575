/// <summary>
/// Role attribute ids; cast to int they index CBaseCreature.GetAttr.
/// </summary>
public enum ERoleAttr
{
    ERA_Metier = CRoleDefine.ATTR_METIER,
}

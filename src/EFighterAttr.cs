/// <summary>
/// Role attribute ids (see CRoleDefine): the star, 43.
/// </summary>
public enum EFighterAttr
{
    EFighterAttr_Star = CRoleDefine.ATTR_STAR,
}

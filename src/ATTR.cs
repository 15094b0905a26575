/// <summary>
/// Role attribute ids by the names the hero list screens use (see CRoleDefine): level 22, metier
/// (profession) 26.
/// </summary>
public enum ATTR
{
    ROLE_ATT_LEVEL = CRoleDefine.ATTR_LEVEL,
    ROLE_ATT_PROFESSION = CRoleDefine.ATTR_METIER,
}

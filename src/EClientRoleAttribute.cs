/// <summary>
/// Role attribute ids the formation screen sorts by (see CRoleDefine): quality level 42, combat
/// power 47.
/// </summary>
public enum EClientRoleAttribute
{
    ECRA_Quality = CRoleDefine.ATTR_QUALITY,
    ECRA_ZhanLi = CRoleDefine.ATTR_ZHANLI,
}

/// <summary>
/// Role attribute ids (see CRoleDefine): the level, 22.
/// </summary>
public enum EFighterUint
{
    EFU_Level = CRoleDefine.ATTR_LEVEL,
}

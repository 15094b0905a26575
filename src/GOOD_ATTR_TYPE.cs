/// <summary>
/// Role attribute ids that the statistics report reads; they index CBaseCreature.GetAttr.
/// </summary>
public static class GOOD_ATTR_TYPE
{
    public const int GOOD_LEVEL = CRoleDefine.ATTR_LEVEL;
    public const int GOOD_EXPERIENCE = CRoleDefine.ATTR_EXP;
    public const int GOOD_CAREER = CRoleDefine.ATTR_METIER;
}

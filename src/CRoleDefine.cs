/// <summary>
/// Role attribute ids and the texts that go with role values. Attribute ids index
/// CBaseCreature.GetAttr and run from 0 to ATTR_COUNT - 1.
/// </summary>
public static class CRoleDefine
{
    public const int ATTR_COUNT = 64;
    public const int ATTR_MAX_HP = 1;
    public const int ATTR_HP = 14;
    public const int ATTR_LEVEL = 22;
    public const int ATTR_EXP = 23;
    public const int ATTR_METIER = 26;
    public const int ATTR_QUALITY = 42;

    /// <summary>
    /// The name of a fight position, from the language sheet "heroHor" keyed by its number.
    /// </summary>
    public static string GetHeroHor(eFightPosition ePosition)
    {
        return Language.Get(((int)ePosition).ToString(), "heroHor");
    }
}

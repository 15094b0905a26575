/// <summary>
/// Window names (the names LorviVanManager opens windows by), as the first-charge window names
/// them.
/// </summary>
public static class EWindowDefine
{
    public const string EWD_attributepanel = LorviVanDefine.ROLEPANEL;
    public const string EWD_libaopanel = LorviVanDefine.LIBAO_PANEL;
    public const string EWD_libaoshouchong = LorviVanDefine.FIRST_CHARGE;
}

/// <summary>
/// What the player entered to create a guild: its name, declaration (xuanyan) and flag (qizhi),
/// kept while the server checks the name.
/// </summary>
public struct stGuildCreateInfo
{
    public string strName;
    public string strXuanYan;
    public int iQiZhi;
}

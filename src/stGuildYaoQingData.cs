/// <summary>
/// An invitation into a guild (yaoqing) the current role received: the guild and its leader.
/// </summary>
public struct stGuildYaoQingData
{
    public int iGuildId;
    public string strGuildName;
    public int iHuiZhangId;
    public string strHuiZhangName;

    /// <summary>
    /// No invitation: ids 0, names empty.
    /// </summary>
    public static stGuildYaoQingData Default
    {
        get
        {
            stGuildYaoQingData data;
            data.iGuildId = 0;
            data.strGuildName = string.Empty;
            data.iHuiZhangId = 0;
            data.strHuiZhangName = string.Empty;
            return data;
        }
    }
}

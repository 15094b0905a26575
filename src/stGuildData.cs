/// <summary>
/// A guild as the ranking shows it: its id, flag, level and name.
/// </summary>
public class stGuildData
{
    public int m_iDataId;
    public int m_iFlag;
    public int m_iLvl;
    public string m_iStrName = string.Empty;
}

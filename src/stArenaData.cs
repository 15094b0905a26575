/// <summary>
/// A player the current role can challenge in the arena: data id, name, level, rank, fighting
/// power and the type id of the hero shown for the player.
/// </summary>
public class stArenaData
{
    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iLevel;
    public int m_iRank;
    public int m_iZhanLi;
    public int m_iTypeId;
}

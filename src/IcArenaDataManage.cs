using System.Collections.Generic;

/// <summary>
/// The current role's arena: its rank, the fight it is in, the secret realm (mijing) it entered,
/// and the item awards of the last plunder, mijing and trial fights as item id and number pairs.
/// </summary>
public class IcArenaDataManage
{
    /// <summary>
    /// Ranking tab another screen asks the ranking window to open on; -1 for none. The ranking
    /// window uses it once and sets it back to -1.
    /// </summary>
    public int ShowRankIndex { get; set; } = -1;

    private int m_iMyRank = 0;
    private int m_iNowFightIndex = 0;
    private int m_iNowMiJingId = 0;
    private List<KeyValuePair<int, int>> m_pLueDuoAward = new List<KeyValuePair<int, int>>();
    private List<KeyValuePair<int, int>> m_pMiJingAward = new List<KeyValuePair<int, int>>();
    private List<KeyValuePair<int, int>> m_pShiLianAward = new List<KeyValuePair<int, int>>();

    public IcArenaDataManage()
    {
    }

    public void ClearAll()
    {
        m_iMyRank = 0;
        m_iNowFightIndex = 0;
        m_iNowMiJingId = 0;
        m_pLueDuoAward.Clear();
        m_pMiJingAward.Clear();
        m_pShiLianAward.Clear();
    }
}

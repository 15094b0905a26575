using System.Collections.Generic;

/// <summary>
/// One level of the trial (shilian) tower: the map it is fought on, the role level it needs and
/// the items clearing it awards.
/// </summary>
public class stTrialLvl
{
    public int mapId;
    public int minLvl;
    public List<stItemInfo> m_oAwards = new List<stItemInfo>();

    /// <summary>
    /// With -1, the number of different award items (the bag places the award takes); otherwise
    /// how many of that item the level awards.
    /// </summary>
    public int GetAwardCount(int iItemId)
    {
        if (iItemId == -1)
        {
            return m_oAwards.Count;
        }
        int iCount = 0;
        foreach (stItemInfo award in m_oAwards)
        {
            if (award.m_iItemId == iItemId)
            {
                iCount += award.m_iItemNum;
            }
        }
        return iCount;
    }
}

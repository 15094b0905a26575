using System.Collections.Generic;

/// <summary>
/// The trial (shilian) tower: for each trial level the map it is fought on, the role level it
/// needs and its award. Levels start at 1 and follow one another. Also the result of the last
/// quick trial: its text lines and the items it gave, as r2c_new_2_even 99 reports them.
/// </summary>
public class IcTrialManager
{
    /// <summary>
    /// Indexed by trial level minus 1.
    /// </summary>
    private List<stTrialLvl> m_oAllLevel = new List<stTrialLvl>();
    private List<string> m_oDisplay = new List<string>();
    /// <summary>
    /// Ids below 16 are award types (EAwardType), as the award screens read stItemInfo.
    /// </summary>
    private List<stItemInfo> m_oAwardItems = new List<stItemInfo>();

    public IcTrialManager()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/trial: trial level from 1 in order, map id, role level needed (never
    /// lower than the level before), award item count n, then n x (item id, number).
    /// </summary>
    public bool Load()
    {
        m_oAllLevel.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/trial", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        int iLastMinLvl = 0;
        for (int i = 0; i < iCount; ++i)
        {
            int iLevel = 0;
            int iAwardCount = 0;
            stTrialLvl data = new stTrialLvl();
            if (!p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) || iLevel != i + 1
                || !p.TextGetInt(out data.mapId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out data.minLvl, IcCSVFile.NEXTWORD) || data.minLvl < iLastMinLvl
                || !p.TextGetInt(out iAwardCount, IcCSVFile.NEXTWORD) || iAwardCount < 0)
            {
                return false;
            }
            for (int j = 0; j < iAwardCount; ++j)
            {
                stItemInfo award = new stItemInfo();
                if (!p.TextGetInt(out award.m_iItemId, IcCSVFile.NEXTWORD)
                    || !p.TextGetInt(out award.m_iItemNum, IcCSVFile.NEXTWORD) || award.m_iItemNum < 1)
                {
                    return false;
                }
                data.m_oAwards.Add(award);
            }
            iLastMinLvl = data.minLvl;
            m_oAllLevel.Add(data);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// The data of trial level iIndex + 1 (so the layer just cleared gives the next level); false
    /// past the top.
    /// </summary>
    public bool GetTrialLevel(int iIndex, out stTrialLvl data)
    {
        data = null;
        if (iIndex < 0 || iIndex >= m_oAllLevel.Count)
        {
            return false;
        }
        data = m_oAllLevel[iIndex];
        return true;
    }

    public void ClearDisplay()
    {
        m_oDisplay.Clear();
    }

    /// <summary>
    /// One line of the quick trial's result, e.g. "Level 3: Gold x100".
    /// </summary>
    public void AddDisplay(string szLine)
    {
        m_oDisplay.Add(szLine);
    }

    public List<string> GetDisplay()
    {
        return m_oDisplay;
    }

    public void ClearAwardList()
    {
        m_oAwardItems.Clear();
    }

    /// <summary>
    /// Adds one level's award to the quick trial's items, summing numbers of the same id. The award
    /// is copied: the caller reuses it for the next level.
    /// </summary>
    public void AddAwardItem(stGetAward pAward)
    {
        foreach (KeyValuePair<EAwardType, int> value in pAward.m_oValues)
        {
            AddAward((int)value.Key, value.Value);
        }
        foreach (KeyValuePair<short, short> item in pAward.m_oItems)
        {
            AddAward(item.Key, item.Value);
        }
    }

    private void AddAward(int iId, int iNum)
    {
        foreach (stItemInfo info in m_oAwardItems)
        {
            if (info.m_iItemId == iId)
            {
                info.m_iItemNum += iNum;
                return;
            }
        }
        m_oAwardItems.Add(new stItemInfo(iId, iNum));
    }
}

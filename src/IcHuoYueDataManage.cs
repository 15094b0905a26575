using System.Collections.Generic;

/// <summary>
/// Daily activity (huoyue): the table of daily deeds with the times each needs and the points it
/// gives, and the current role's counts and points for the day.
/// </summary>
public class IcHuoYueDataManage
{
    private class stHuoYue
    {
        public int m_iId;
        public int m_iNeedTimes;
        public int m_iFen;
    }

    private Dictionary<int, stHuoYue> m_oAllHuoYue = new Dictionary<int, stHuoYue>();
    /// <summary>
    /// Current role: times done by deed id, and the points gathered today.
    /// </summary>
    private Dictionary<int, int> m_oRoleTimes = new Dictionary<int, int>();
    private int m_iHuoYueFen = 0;

    public IcHuoYueDataManage()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/huoyue: id, times needed, points given.
    /// </summary>
    public bool Load()
    {
        m_oAllHuoYue.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/huoyue", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            stHuoYue data = new stHuoYue();
            if (!p.TextGetInt(out data.m_iId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out data.m_iNeedTimes, IcCSVFile.NEXTWORD) || data.m_iNeedTimes < 1
                || !p.TextGetInt(out data.m_iFen, IcCSVFile.NEXTWORD) || data.m_iFen < 0)
            {
                return false;
            }
            m_oAllHuoYue[data.m_iId] = data;
            p.NextLine();
        }
        return true;
    }

    public void ClearData()
    {
        m_oRoleTimes.Clear();
        m_iHuoYueFen = 0;
    }
}

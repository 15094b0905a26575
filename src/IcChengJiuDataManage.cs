using System.Collections.Generic;

/// <summary>
/// Achievements: the table of goals and awards, and the current role's progress on them, which the
/// server sends after login.
/// </summary>
public class IcChengJiuDataManage
{
    private class stChengJiu
    {
        public int m_iId;
        public int m_iType;
        public int m_iNeedNum;
        public int m_iAwardItemId;
        public int m_iAwardNum;
    }

    private Dictionary<int, stChengJiu> m_oAllChengJiu = new Dictionary<int, stChengJiu>();
    /// <summary>
    /// Current role: progress by achievement id, and the achievements whose award is taken.
    /// </summary>
    private Dictionary<int, int> m_oRoleProgress = new Dictionary<int, int>();
    private HashSet<int> m_oRoleTaken = new HashSet<int>();

    public IcChengJiuDataManage()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/chengjiu: id, type, need number, award item id, award number.
    /// </summary>
    public bool Initialize()
    {
        m_oAllChengJiu.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/chengjiu", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            stChengJiu data = new stChengJiu();
            if (!p.TextGetInt(out data.m_iId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out data.m_iType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out data.m_iNeedNum, IcCSVFile.NEXTWORD) || data.m_iNeedNum < 1
                || !p.TextGetInt(out data.m_iAwardItemId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out data.m_iAwardNum, IcCSVFile.NEXTWORD) || data.m_iAwardNum < 1)
            {
                return false;
            }
            m_oAllChengJiu[data.m_iId] = data;
            p.NextLine();
        }
        return true;
    }

    public void ClearRoleChengJiuData()
    {
        m_oRoleProgress.Clear();
        m_oRoleTaken.Clear();
    }
}

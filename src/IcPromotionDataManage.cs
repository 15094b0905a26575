using System.Collections.Generic;

/// <summary>
/// Invitation (promotion) awards: award A for the first friend invited, award B for each step of
/// invited friends who reach the needed level; and which of them the current role has taken.
/// </summary>
public class IcPromotionDataManage
{
    private class stInviteAward
    {
        public int m_iType;
        public int m_iNeedCount;
        public int m_iItemId;
        public int m_iItemNum;
    }

    private List<stInviteAward> m_oAllAward = new List<stInviteAward>();
    private HashSet<int> m_oTaken = new HashSet<int>();

    public IcPromotionDataManage()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/promotion: type (0 award A, 1 award B), invited friends needed, item
    /// id, item number. Both types must be present.
    /// </summary>
    public bool Init()
    {
        m_oAllAward.Clear();
        m_oTaken.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/promotion", out iCount);
        if (p == null) return false;
        bool bHasA = false;
        bool bHasB = false;
        for (int i = 0; i < iCount; ++i)
        {
            stInviteAward data = new stInviteAward();
            if (!p.TextGetInt(out data.m_iType, IcCSVFile.NEXTWORD) || data.m_iType < 0 || data.m_iType > 1
                || !p.TextGetInt(out data.m_iNeedCount, IcCSVFile.NEXTWORD) || data.m_iNeedCount < 1
                || !p.TextGetInt(out data.m_iItemId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out data.m_iItemNum, IcCSVFile.NEXTWORD) || data.m_iItemNum < 1)
            {
                return false;
            }
            bHasA |= data.m_iType == 0;
            bHasB |= data.m_iType == 1;
            m_oAllAward.Add(data);
            p.NextLine();
        }
        return bHasA && bHasB;
    }
}

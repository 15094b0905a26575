using System.Collections.Generic;

/// <summary>
/// Daily activity (huoyue): the table of daily deeds with the times each needs and the points it
/// gives, the award boxes and the points each needs, and the current role's counts, points and
/// boxes taken for the day. Also the hero activity: its tasks (herohuoyue table), the hero it
/// features and the role's progress on each task. The server sends them with r2c_chengjiu.
/// </summary>
public class IcHuoYueDataManage
{
    /// <summary>
    /// In table order.
    /// </summary>
    private List<stHuoYueInfo> m_oAllHuoYue = new List<stHuoYueInfo>();
    /// <summary>
    /// Points each award box needs, by box index from 0.
    /// </summary>
    private List<int> m_oAwardNeedFen = new List<int>();
    private List<stHeroHuoYue> m_oAllHeroHuoYue = new List<stHeroHuoYue>();

    /// <summary>
    /// Current role: times done by deed type, the points gathered today, and the boxes taken
    /// (bit i for box i).
    /// </summary>
    private Dictionary<int, int> m_oRoleTimes = new Dictionary<int, int>();
    private int m_iHuoYueFen = 0;
    private int m_iAwardTakenMask = 0;

    /// <summary>
    /// The hero the hero activity features (its debris are the awards); null before the server
    /// names one.
    /// </summary>
    public IcRoleInfo m_pNowHero = null;
    /// <summary>
    /// Current role's progress on the hero activity, by task type.
    /// </summary>
    private Dictionary<int, stHeroHuoYueInfo> m_oHeroHuoYueInfo = new Dictionary<int, stHeroHuoYueInfo>();

    public IcHuoYueDataManage()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/huoyue (deed type, times needed, points given),
    /// otherdata/attrres/huoyue_award (box index from 0 in order, points needed, never lower than
    /// the box before) and otherdata/attrres/herohuoyue (task type, times needed, debris awarded).
    /// </summary>
    public bool Load()
    {
        m_oAllHuoYue.Clear();
        m_oAwardNeedFen.Clear();
        m_oAllHeroHuoYue.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/huoyue", out iCount);
        if (p == null) return false;
        HashSet<int> types = new HashSet<int>();
        for (int i = 0; i < iCount; ++i)
        {
            stHuoYueInfo data = new stHuoYueInfo();
            if (!p.TextGetInt(out data.m_eType, IcCSVFile.NEXTWORD) || !types.Add(data.m_eType)
                || !p.TextGetInt(out data.m_iNeedTimes, IcCSVFile.NEXTWORD) || data.m_iNeedTimes < 1
                || !p.TextGetInt(out data.m_iFen, IcCSVFile.NEXTWORD) || data.m_iFen < 0)
            {
                return false;
            }
            m_oAllHuoYue.Add(data);
            p.NextLine();
        }

        p = CGameWorld.GetResources().GetTable("otherdata/attrres/huoyue_award", out iCount);
        if (p == null) return false;
        int iLastFen = 0;
        for (int i = 0; i < iCount; ++i)
        {
            int iIndex;
            int iNeedFen;
            if (!p.TextGetInt(out iIndex, IcCSVFile.NEXTWORD) || iIndex != i
                || !p.TextGetInt(out iNeedFen, IcCSVFile.NEXTWORD) || iNeedFen < iLastFen)
            {
                return false;
            }
            iLastFen = iNeedFen;
            m_oAwardNeedFen.Add(iNeedFen);
            p.NextLine();
        }

        p = CGameWorld.GetResources().GetTable("otherdata/attrres/herohuoyue", out iCount);
        if (p == null) return false;
        types.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            stHeroHuoYue data = new stHeroHuoYue();
            if (!p.TextGetInt(out data.m_eType, IcCSVFile.NEXTWORD) || !types.Add(data.m_eType)
                || !p.TextGetInt(out data.m_iNeedCount, IcCSVFile.NEXTWORD) || data.m_iNeedCount < 1
                || !p.TextGetInt(out data.m_iAwardCount, IcCSVFile.NEXTWORD) || data.m_iAwardCount < 1)
            {
                return false;
            }
            m_oAllHeroHuoYue.Add(data);
            p.NextLine();
        }
        return true;
    }

    public void ClearData()
    {
        m_oRoleTimes.Clear();
        m_iHuoYueFen = 0;
        m_iAwardTakenMask = 0;
        m_pNowHero = null;
        m_oHeroHuoYueInfo.Clear();
    }

    /// <summary>
    /// The daily deeds in table order.
    /// </summary>
    public List<stHuoYueInfo> GetHuoYueList()
    {
        return m_oAllHuoYue;
    }

    /// <summary>
    /// True when the deed of this type was done as often as it needs today.
    /// </summary>
    public bool IsComplete(int iType)
    {
        int iTimes;
        if (!m_oRoleTimes.TryGetValue(iType, out iTimes))
        {
            return false;
        }
        foreach (stHuoYueInfo info in m_oAllHuoYue)
        {
            if (info.m_eType == iType)
            {
                return iTimes >= info.m_iNeedTimes;
            }
        }
        return false;
    }

    /// <summary>
    /// True when an award box has enough points and is not taken yet.
    /// </summary>
    public bool IsHasNoTakeHuoYue()
    {
        for (int i = 0; i < m_oAwardNeedFen.Count; ++i)
        {
            if (m_iHuoYueFen >= m_oAwardNeedFen[i] && (m_iAwardTakenMask & (1 << i)) == 0)
            {
                return true;
            }
        }
        return false;
    }

    public int GetHuoYueFen()
    {
        return m_iHuoYueFen;
    }

    /// <summary>
    /// The number of award boxes.
    /// </summary>
    public int GetAwardCount()
    {
        return m_oAwardNeedFen.Count;
    }

    /// <summary>
    /// Points box iIndex needs; 0 for a box that does not exist.
    /// </summary>
    public int GetAwardNeedFen(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_oAwardNeedFen.Count ? m_oAwardNeedFen[iIndex] : 0;
    }

    /// <summary>
    /// True when box iIndex is taken today.
    /// </summary>
    public bool IsHuoYueAward(int iIndex)
    {
        return iIndex >= 0 && iIndex < 32 && (m_iAwardTakenMask & (1 << iIndex)) != 0;
    }

    /// <summary>
    /// The hero activity's tasks in table order.
    /// </summary>
    public List<stHeroHuoYue> GetHeroHuoYueInfoList()
    {
        return m_oAllHeroHuoYue;
    }

    /// <summary>
    /// The role's progress on the hero activity task of this type; null when the server has sent
    /// none (nothing done yet).
    /// </summary>
    public stHeroHuoYueInfo FindHeroHuoYueInfo(int iType)
    {
        stHeroHuoYueInfo info = null;
        m_oHeroHuoYueInfo.TryGetValue(iType, out info);
        return info;
    }

    /// <summary>
    /// Packet (r2c_chengjiu 5): int points today, signed byte count, count x (signed byte deed type,
    /// signed byte times done); then the hero activity: int featured hero type id (0 for none),
    /// signed byte count, count x (signed byte task type, short times done, signed byte award taken
    /// 0/1). It also answers the hero activity's summon and task claims: their wait ends and the open
    /// hero activity shows the new state.
    /// </summary>
    public void ReadAllHuoYueInfo(CG_CmdPacket pPacket)
    {
        m_oRoleTimes.Clear();
        m_iHuoYueFen = pPacket.ReadInt();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iType = pPacket.ReadSByte();
            m_oRoleTimes[iType] = pPacket.ReadSByte();
        }

        m_oHeroHuoYueInfo.Clear();
        int iHeroTypeId = pPacket.ReadInt();
        m_pNowHero = iHeroTypeId > 0 ? CGameWorld.GetRoleManager().FindCreatureTP(iHeroTypeId) : null;
        iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iType = pPacket.ReadSByte();
            stHeroHuoYueInfo info = new stHeroHuoYueInfo();
            info.m_iFinishedCount = pPacket.ReadShort();
            info.m_bIsAward = pPacket.ReadSByte() != 0;
            m_oHeroHuoYueInfo[iType] = info;
        }

        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHeroHuoYue);
        if (IcCommonUIManager.Instance.OpActivityManage != null)
        {
            IcCommonUIManager.Instance.OpActivityManage.UpdateHeroHuoYue();
        }
    }

    /// <summary>
    /// Packet (r2c_chengjiu 4): signed byte deed type, signed byte times done, int points today.
    /// </summary>
    public void UpdateHuoYueInfo(CG_CmdPacket pPacket)
    {
        int iType = pPacket.ReadSByte();
        m_oRoleTimes[iType] = pPacket.ReadSByte();
        m_iHuoYueFen = pPacket.ReadInt();
    }

    /// <summary>
    /// Packet (r2c_chengjiu 6): int, the award boxes taken today (bit i for box i).
    /// </summary>
    public void UpdateState(CG_CmdPacket pPacket)
    {
        m_iAwardTakenMask = pPacket.ReadInt();
    }
}

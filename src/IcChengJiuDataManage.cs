using System.Collections.Generic;
using System.Text;

/// <summary>
/// Achievements: the table of goals and awards, and the current role's progress on them, which the
/// server sends after login (r2c_chengjiu).
/// </summary>
public class IcChengJiuDataManage
{
    /// <summary>
    /// Request to the map server: short EMSG_ID.EMSG_HUOYUE (the achievement and activity command),
    /// signed byte CHENGJIU_GET_AWARD, short achievement id; r2c_chengjiu 3 answers with the same
    /// code.
    /// </summary>
    const sbyte CHENGJIU_GET_AWARD = 3;

    private Dictionary<int, stChengJiuInfo> m_oAllChengJiu = new Dictionary<int, stChengJiuInfo>();
    /// <summary>
    /// The same achievements in table order.
    /// </summary>
    private List<stChengJiuInfo> m_oChengJiuList = new List<stChengJiuInfo>();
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
        m_oChengJiuList.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/chengjiu", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            stChengJiuInfo data = new stChengJiuInfo();
            if (!p.TextGetInt(out data.m_iId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out data.m_iType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out data.m_iNeedNum, IcCSVFile.NEXTWORD) || data.m_iNeedNum < 1
                || !p.TextGetInt(out data.m_iAwardItemId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out data.m_iAwardNum, IcCSVFile.NEXTWORD) || data.m_iAwardNum < 1)
            {
                return false;
            }
            if (m_oAllChengJiu.ContainsKey(data.m_iId))
            {
                IcLog.LogError(string.Format("chengjiu table: repeated id {0}", data.m_iId));
                return false;
            }
            m_oAllChengJiu[data.m_iId] = data;
            m_oChengJiuList.Add(data);
            p.NextLine();
        }
        return true;
    }

    public void ClearRoleChengJiuData()
    {
        m_oRoleProgress.Clear();
        m_oRoleTaken.Clear();
    }

    /// <summary>
    /// The achievements in table order.
    /// </summary>
    public List<stChengJiuInfo> GetChengJiuList()
    {
        return m_oChengJiuList;
    }

    /// <summary>
    /// The current role's progress on the achievement; 0 before the server sent any.
    /// </summary>
    public int GetProgress(int iId)
    {
        int iProgress;
        return m_oRoleProgress.TryGetValue(iId, out iProgress) ? iProgress : 0;
    }

    public bool IsTaken(int iId)
    {
        return m_oRoleTaken.Contains(iId);
    }

    /// <summary>
    /// Asks for the award of an achievement whose goal is reached and award not taken; the wait
    /// overlay shows until r2c_chengjiu 3 answers. False when it is not takeable or cannot be sent.
    /// </summary>
    public bool SendGetChengJiuAward(int iId)
    {
        stChengJiuInfo data;
        if (!m_oAllChengJiu.TryGetValue(iId, out data) || GetProgress(iId) < data.m_iNeedNum || IsTaken(iId))
        {
            return false;
        }
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return false;
        }
        CG_CmdPacket cmd = net.BeginWrite();
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteShort((short)EMSG_ID.EMSG_HUOYUE);
        cmd.WriteByte(CHENGJIU_GET_AWARD);
        cmd.WriteShort(iId);
        if (!net.Send(cmd))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGetCJAward);
        return true;
    }

    /// <summary>
    /// True when an achievement's goal is reached and its award not yet taken.
    /// </summary>
    public bool IsHasFinishedChengJiu()
    {
        foreach (KeyValuePair<int, int> progress in m_oRoleProgress)
        {
            stChengJiuInfo data;
            if (m_oAllChengJiu.TryGetValue(progress.Key, out data) && progress.Value >= data.m_iNeedNum
                && !m_oRoleTaken.Contains(progress.Key))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Packet (r2c_chengjiu 2): short count, then count x (short achievement id, int progress,
    /// signed byte award taken 0/1).
    /// </summary>
    public void ReadAllChengJiuInfo(CG_CmdPacket pPacket)
    {
        ClearRoleChengJiuData();
        int iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            ReadProgress(pPacket);
        }
    }

    /// <summary>
    /// Packet (r2c_chengjiu 1, and 3 after an OK code): short achievement id, int progress, signed
    /// byte award taken 0/1; with bAward (the award was just taken) the award follows as
    /// stGetAward.ReadCmd reads it, and is shown.
    /// </summary>
    public void ReadOneChengJiuInfo(CG_CmdPacket pPacket, bool bAward)
    {
        ReadProgress(pPacket);
        if (!bAward)
        {
            return;
        }
        stGetAward pAward = new stGetAward();
        pAward.ReadCmd(pPacket);
        StringBuilder builder = new StringBuilder(64);
        pAward.AppendStringBuilder(builder);
        if (builder.Length > 0)
        {
            IcMessageQueue.PushMessage(builder.ToString());
        }
    }

    private void ReadProgress(CG_CmdPacket pPacket)
    {
        int iId = pPacket.ReadShort();
        m_oRoleProgress[iId] = pPacket.ReadInt();
        if (pPacket.ReadSByte() != 0)
        {
            m_oRoleTaken.Add(iId);
        }
        else
        {
            m_oRoleTaken.Remove(iId);
        }
    }
}

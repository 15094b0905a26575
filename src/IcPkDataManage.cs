using System.Collections.Generic;

/// <summary>
/// Cross-server PK (kuafu) and realm war: the players the current role can challenge, which the
/// login server lists on request.
/// </summary>
public class IcPkDataManage
{
    /// <summary>
    /// The login server's event request, as CGameWorld.LookPaiHang sends it: short id, signed byte
    /// event, then the event's words.
    /// </summary>
    const short CMD_EVEN = 1102;

    /// <summary>
    /// The last list the login server sent, in rank order, and the role's own rank in it.
    /// </summary>
    private List<stPkData> m_oPkList = new List<stPkData>();
    private int m_iMyRank = 0;

    public IcPkDataManage()
    {
    }

    /// <summary>
    /// Asks for the PK list of event iCmd (-74 the realm-war and cross-server rankings, -73 the
    /// famous players); iType 1 for the realm war, 0 for cross-server. The list comes back under
    /// the same event.
    /// </summary>
    public void SendUpdateCanPKPlayer(int iType, int iCmd)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net == null)
        {
            return;
        }

        CG_CmdPacket cmd = net.BeginWrite();
        if (cmd == null)
        {
            return;
        }

        cmd.WriteShort(CMD_EVEN);
        cmd.WriteByte((sbyte)iCmd);
        cmd.WriteByte((sbyte)iType);
        net.Send(cmd);
    }

    /// <summary>
    /// Packet (l2c_even -74 or -73, after the event byte): int the role's own rank, signed byte
    /// count, then count x (string name, int fighting power, signed byte heroes, heroes x (int hero
    /// type id, short level)), in rank order. The ranking window shows it on tab iIndex, for event
    /// iType.
    /// </summary>
    public void RaadPkInfo(CG_CmdPacket pPacket, int iIndex, int iType)
    {
        m_oPkList.Clear();
        m_iMyRank = pPacket.ReadInt();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            stPkData data = new stPkData();
            data.m_iName = pPacket.ReadString();
            data.m_iZhanLi = pPacket.ReadInt();
            int iJiangCount = pPacket.ReadSByte();
            for (int j = 0; j < iJiangCount; ++j)
            {
                stPkJiangInfo jiang = new stPkJiangInfo();
                jiang.iTypeId = pPacket.ReadInt();
                jiang.iLvl = pPacket.ReadShort();
                data.m_iPkJiangInfo.Add(jiang);
            }
            m_oPkList.Add(data);
        }

        if (IcCommonUIManager.Instance.RankingPanelManage != null)
        {
            IcCommonUIManager.Instance.RankingPanelManage.UpdateRankKuaGuoKuaFu(iIndex, iType, m_iMyRank, m_oPkList);
        }
    }
}

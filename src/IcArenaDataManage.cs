using System.Collections.Generic;

/// <summary>
/// The current role's arena: its rank, the players it can challenge, its fight record, the result
/// of its last arena fight, the fight it is in, the secret realm (mijing) it entered, the players
/// it can plunder, and the awards of the last plunder, mijing, trial and expedition fights. An
/// award list holds item id and number pairs; ids below 16 are award types (EAwardType), as the
/// award screens read them.
/// </summary>
public class IcArenaDataManage
{
    /// <summary>
    /// The login server's event request: short CMD_EVEN, signed byte event, then its words; each is
    /// answered under the same event (Command.EEV_*):
    /// EEV_PVP_LEVEL signed byte 0 the players to challenge, 1 buy off the challenge cooldown (the
    /// list follows); EEV_PVP_FIGHT_INFO challenge: int rank, int data id (EEV_PVP_OUT_RANGE
    /// answers when that rank moved); EEV_PVP_ADD the fight record; EEV_PVP_RANK_CHANGE take the
    /// rank award: int the rank it is for; EEV_PLUNDER_LIST int plunder (lueduo) id;
    /// EEV_PLUNDER_INFO plunder: int lueduo id, int data id.
    /// </summary>
    const short CMD_EVEN = 1102;
    const sbyte PVP_CHALLENGERS = 0;
    const sbyte PVP_BUY_DOWN_TIME = 1;
    /// <summary>
    /// Records kept at most; newer ones first.
    /// </summary>
    const int MAX_JILU = 20;
    const int MAX_LOOK_INFO = 4;

    /// <summary>
    /// Ranking tab another screen asks the ranking window to open on; -1 for none. The ranking
    /// window uses it once and sets it back to -1.
    /// </summary>
    public int ShowRankIndex { get; set; } = -1;

    public int m_iMyRank = 0;
    public int m_iNowFightIndex = 0;
    /// <summary>
    /// The secret realm the player is going to (set by the item screens from an item's land).
    /// </summary>
    public int m_iNowMiJingId = 0;
    /// <summary>
    /// The plunder (lueduo) whose target list was asked for last.
    /// </summary>
    private int m_iNowLueDuoId = 0;
    /// <summary>
    /// The debris item the last plunder won; 0 when it won none.
    /// </summary>
    public int DebrisId { get; private set; }
    public List<stItemInfo> m_pLueDuoAward = new List<stItemInfo>();
    public List<stItemInfo> m_pMiJingAward = new List<stItemInfo>();
    public List<stItemInfo> m_pShiLianAward = new List<stItemInfo>();

    /// <summary>
    /// The players the role can challenge, up to four (null for an empty place); and whether the
    /// server has sent them since login.
    /// </summary>
    public stArenaData[] m_pLookInfo = new stArenaData[MAX_LOOK_INFO];
    private bool m_bHaveLookInfo = false;
    /// <summary>
    /// The role's arena fights, newest first; and whether the server has sent them.
    /// </summary>
    public List<stJiLuData> m_pAllJiLu = new List<stJiLuData>();
    private bool m_bHaveJiLu = false;
    private stArenaAwardData m_pPvpResult = null;
    private stGetAwardData m_pYuanZhengAward = null;
    private List<stPlunderInfo> m_pPlunderList = new List<stPlunderInfo>();
    /// <summary>
    /// The player the role plunders (asked for last, and described by the server).
    /// </summary>
    private stPlunderInfo m_pNowPlunder = null;

    public IcArenaDataManage()
    {
    }

    public void ClearAll()
    {
        m_iMyRank = 0;
        m_iNowFightIndex = 0;
        m_iNowMiJingId = 0;
        m_iNowLueDuoId = 0;
        DebrisId = 0;
        m_pLueDuoAward.Clear();
        m_pMiJingAward.Clear();
        m_pShiLianAward.Clear();
        System.Array.Clear(m_pLookInfo, 0, MAX_LOOK_INFO);
        m_bHaveLookInfo = false;
        m_pAllJiLu.Clear();
        m_bHaveJiLu = false;
        m_pPvpResult = null;
        m_pYuanZhengAward = null;
        m_pPlunderList.Clear();
        m_pNowPlunder = null;
    }

    /// <summary>
    /// True when the challengers are here and the arena panel can show them; otherwise they are
    /// asked for (false), and the panel waits for them.
    /// </summary>
    public bool OpenArenaPanel()
    {
        if (m_bHaveLookInfo)
        {
            return true;
        }
        SendUpdateCanPvpPlayer();
        return false;
    }

    /// <summary>
    /// Asks for the players to challenge; ReadUpdateCanPvpPlayer takes them.
    /// </summary>
    public bool SendUpdateCanPvpPlayer()
    {
        CG_CmdPacket cmd = BeginEvenCmd(Command.EEV_PVP_LEVEL);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteByte(PVP_CHALLENGERS);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// Buys off the challenge cooldown (the premium money is already spent by the panel); the new
    /// list follows.
    /// </summary>
    public bool SendBuyPvpDownTime()
    {
        CG_CmdPacket cmd = BeginEvenCmd(Command.EEV_PVP_LEVEL);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteByte(PVP_BUY_DOWN_TIME);
        if (!CGameWorld.GetApp().LoginNet.Send(cmd))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
        return true;
    }

    /// <summary>
    /// Challenges the player at that rank; the server then starts the arena fight.
    /// </summary>
    public bool SendFightPlayerByRank(stArenaData pData)
    {
        if (pData == null)
        {
            return false;
        }
        CG_CmdPacket cmd = BeginEvenCmd(Command.EEV_PVP_FIGHT_INFO);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(pData.m_iRank);
        cmd.WriteInt(pData.m_iDataId);
        if (!CGameWorld.GetApp().LoginNet.Send(cmd))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
        return true;
    }

    /// <summary>
    /// Takes the award of the role's rank; the server answers that the rank changed when it did.
    /// </summary>
    public bool SendGetPvpRankAward()
    {
        CG_CmdPacket cmd = BeginEvenCmd(Command.EEV_PVP_RANK_CHANGE);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(m_iMyRank);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// True when the fight record was asked for (it has not come since login); false when the
    /// record here can be shown at once.
    /// </summary>
    public bool ShowAllPvpJiLu()
    {
        if (m_bHaveJiLu)
        {
            return false;
        }
        CG_CmdPacket cmd = BeginEvenCmd(Command.EEV_PVP_ADD);
        return cmd != null && CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// The result of the last arena fight; null before the first.
    /// </summary>
    public stArenaAwardData GetPvpResultData()
    {
        return m_pPvpResult;
    }

    /// <summary>
    /// The award of the last expedition (yuanzheng) fight won; null before the first.
    /// </summary>
    public stGetAwardData GetYuanZhengAwardData()
    {
        return m_pYuanZhengAward;
    }

    /// <summary>
    /// The players the role can plunder for the debris asked last.
    /// </summary>
    public List<stPlunderInfo> GetPlunderList()
    {
        return m_pPlunderList;
    }

    /// <summary>
    /// Plunders the player with this data id for the debris asked last; the wait overlay shows
    /// until the server answers (EEV_PLUNDER_INFO, or ERE_PLUNDER_ERR).
    /// </summary>
    public bool SendPlunderFight(int iDataId)
    {
        CG_CmdPacket cmd = BeginEvenCmd(Command.EEV_PLUNDER_INFO);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(m_iNowLueDuoId);
        cmd.WriteInt(iDataId);
        if (!CGameWorld.GetApp().LoginNet.Send(cmd))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLueDuoFight);
        return true;
    }

    /// <summary>
    /// Plunders the last plundered player once more; false when there was none.
    /// </summary>
    public bool AgainPlunderFight()
    {
        return m_pNowPlunder != null && SendPlunderFight(m_pNowPlunder.m_iDataId);
    }

    /// <summary>
    /// Packet (l2c_even EEV_PVP_LEVEL): int the role's rank, signed byte count (at most 4), then
    /// count x (int data id, string name, short level, int rank, int fighting power, int hero type
    /// id). An open arena panel shows them.
    /// </summary>
    public void ReadUpdateCanPvpPlayer(CG_CmdPacket pPacket)
    {
        System.Array.Clear(m_pLookInfo, 0, MAX_LOOK_INFO);
        m_iMyRank = pPacket.ReadInt();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            stArenaData data = new stArenaData();
            data.m_iDataId = pPacket.ReadInt();
            data.m_szName = pPacket.ReadString();
            data.m_iLevel = pPacket.ReadShort();
            data.m_iRank = pPacket.ReadInt();
            data.m_iZhanLi = pPacket.ReadInt();
            data.m_iTypeId = pPacket.ReadInt();
            if (i < MAX_LOOK_INFO)
            {
                m_pLookInfo[i] = data;
            }
        }
        m_bHaveLookInfo = true;
        if (IcCommonUIManager.Instance.ArenaPanelManage != null)
        {
            IcCommonUIManager.Instance.ArenaPanelManage.UpdateInfo();
        }
    }

    /// <summary>
    /// Packet (l2c_even EEV_PVP_ADD), the whole fight record: signed byte count, then count x
    /// record (stJiLuData.ReadCmd), newest first. An open arena panel shows it.
    /// </summary>
    public void ReadAllPvpJiLu(CG_CmdPacket pPacket)
    {
        m_pAllJiLu.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            stJiLuData data = new stJiLuData();
            data.ReadCmd(pPacket);
            if (m_pAllJiLu.Count < MAX_JILU)
            {
                m_pAllJiLu.Add(data);
            }
        }
        m_bHaveJiLu = true;
        UpdateJiLuUI();
    }

    /// <summary>
    /// Packet (l2c_even EEV_PVP_LIST), one new fight of the record: the record (stJiLuData.ReadCmd).
    /// </summary>
    public void ReadAddOnePvpJiLu(CG_CmdPacket pPacket)
    {
        stJiLuData data = new stJiLuData();
        data.ReadCmd(pPacket);
        m_pAllJiLu.Insert(0, data);
        if (m_pAllJiLu.Count > MAX_JILU)
        {
            m_pAllJiLu.RemoveAt(m_pAllJiLu.Count - 1);
        }
        UpdateJiLuUI();
    }

    /// <summary>
    /// Packet (r2c_dungeon 9, on the arena map), the arena fight's end: signed byte 1 won / 0 lost,
    /// int the role's new rank, int money, int honour points, int experience each hero gets. Both
    /// open the revive window, which shows the result.
    /// </summary>
    public void ReadPvpResultData(CG_CmdPacket pPacket)
    {
        bool bWin = pPacket.ReadSByte() == 1;
        m_iMyRank = pPacket.ReadInt();
        m_pPvpResult = new stArenaAwardData();
        m_pPvpResult.m_iMoney = pPacket.ReadInt();
        m_pPvpResult.m_iRongYu = pPacket.ReadInt();
        m_pPvpResult.m_iExp = pPacket.ReadInt();
        // The challengers change with the rank: ask again when the panel opens.
        m_bHaveLookInfo = false;

        IcCommonUIManager.Instance.IsWin = bWin;
        // Won or lost, the arena's result screen (IcArenaLostUI) shows the award and the ways back: the
        // settlement's cards are not dealt on the arena map.
        IcCommonUIManager.Instance.ShowResurrePanel();
    }

    /// <summary>
    /// Packet (r2c_new_2_even EV_YUANZHENGEND, a won expedition fight, after the monsters' hp): signed
    /// byte count, then count x (int item id, int number).
    /// </summary>
    public void ReadYuanZhengAwardData(CG_CmdPacket pPacket)
    {
        m_pYuanZhengAward = new stGetAwardData();
        ReadItems(pPacket, m_pYuanZhengAward.m_iItems);
    }

    /// <summary>
    /// Packet (l2c_even EEV_PLUNDER_LIST, after its OK code): signed byte count, then count x
    /// player (stPlunderInfo.ReadCmd). An open activity panel shows them.
    /// </summary>
    public void ReadPlunderList(CG_CmdPacket pPacket)
    {
        m_pPlunderList.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            stPlunderInfo info = new stPlunderInfo();
            info.ReadCmd(pPacket);
            info.m_iIndex = i;
            m_pPlunderList.Add(info);
        }
        if (IcCommonUIManager.Instance.ActivityManage != null)
        {
            IcCommonUIManager.Instance.ActivityManage.UpdateLueDuoList();
        }
    }

    /// <summary>
    /// Packet (l2c_even EEV_PLUNDER_INFO, after its OK code), the player being plundered: the
    /// player (stPlunderInfo.ReadCmd). The server then starts the plunder fight.
    /// </summary>
    public void ReadPlunderPlayerInfo(CG_CmdPacket pPacket)
    {
        m_pNowPlunder = new stPlunderInfo();
        m_pNowPlunder.ReadCmd(pPacket);
    }

    /// <summary>
    /// Asks for the players the role can plunder for lueduo iLueDuoId (the debris of one item);
    /// the wait overlay shows until EEV_PLUNDER_LIST answers.
    /// </summary>
    public bool SendGetPlunderList(int iLueDuoId)
    {
        CG_CmdPacket cmd = BeginEvenCmd(Command.EEV_PLUNDER_LIST);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(iLueDuoId);
        if (!CGameWorld.GetApp().LoginNet.Send(cmd))
        {
            return false;
        }
        m_iNowLueDuoId = iLueDuoId;
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLueDuoUpdate);
        return true;
    }

    /// <summary>
    /// Packet (r2c_even ERE_PLUNDER_AWARD), the end of a plunder fight: signed byte 1 won / 0 lost,
    /// int debris item won (0 none), then the award as stGetAward.ReadCmd reads it. A win opens the
    /// fight result window on the plunder award; a loss the revive window.
    /// </summary>
    public void ReadPlunderAward(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoFight);
        bool bWin = pPacket.ReadSByte() == 1;
        DebrisId = pPacket.ReadInt();
        ReadAward(pPacket, m_pLueDuoAward);
        if (!bWin)
        {
            IcCommonUIManager.Instance.ShowResurrePanel();
            return;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LueDuoAward_OK;
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel");
    }

    /// <summary>
    /// Packet (r2c_new_2_even EV_MIJINGINFO 4), the awards of the secret realm: signed byte count,
    /// then count x (int item id, int number).
    /// </summary>
    public void ReadMiJingAward(CG_CmdPacket pPacket)
    {
        ReadItems(pPacket, m_pMiJingAward);
    }

    /// <summary>
    /// Packet (r2c_new_2_even EV_SHILIANINFO, after its OK code), the awards of the trial: signed
    /// byte count, then count x (int item id, int number).
    /// </summary>
    public void ReadShiLianAward(CG_CmdPacket pPacket)
    {
        ReadItems(pPacket, m_pShiLianAward);
    }

    /// <summary>
    /// Packet (l2c_even EEV_PVP_FIGHT_INFO, and the guild command EG_C_POINTS_INFO): int the role's
    /// rank, int the index of the fight it is starting. The formation's heroes are saved as they
    /// are before the fight, for the result screens (IcCommonUIManager.SaveOldFightData).
    /// </summary>
    public void ReadFightInfo(CG_CmdPacket pPacket)
    {
        m_iMyRank = pPacket.ReadInt();
        m_iNowFightIndex = pPacket.ReadInt();
        IcCommonUIManager.Instance.SaveOldFightData(true);
    }

    private void UpdateJiLuUI()
    {
        if (IcCommonUIManager.Instance.ArenaPanelManage != null)
        {
            IcCommonUIManager.Instance.ArenaPanelManage.UpdateAllJiLu();
        }
    }

    /// <summary>
    /// An event request with its event written; null when the login server is not reachable.
    /// </summary>
    private static CG_CmdPacket BeginEvenCmd(Command eEvent)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net == null)
        {
            return null;
        }
        CG_CmdPacket cmd = net.BeginWrite();
        if (cmd == null)
        {
            return null;
        }
        cmd.WriteShort(CMD_EVEN);
        cmd.WriteByte((sbyte)eEvent);
        return cmd;
    }

    private static void ReadItems(CG_CmdPacket pPacket, List<stItemInfo> list)
    {
        list.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iItemId = pPacket.ReadInt();
            list.Add(new stItemInfo(iItemId, pPacket.ReadInt()));
        }
    }

    /// <summary>
    /// Reads an award (stGetAward.ReadCmd) into the list: its values (as award-type ids) first,
    /// then its items.
    /// </summary>
    private static void ReadAward(CG_CmdPacket pPacket, List<stItemInfo> list)
    {
        list.Clear();
        stGetAward pAward = new stGetAward();
        pAward.ReadCmd(pPacket);
        foreach (KeyValuePair<EAwardType, int> value in pAward.m_oValues)
        {
            list.Add(new stItemInfo((int)value.Key, value.Value));
        }
        foreach (KeyValuePair<short, short> item in pAward.m_oItems)
        {
            list.Add(new stItemInfo(item.Key, item.Value));
        }
    }
}

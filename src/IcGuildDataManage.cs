using System.Collections.Generic;

/// <summary>
/// Guilds: the level table (experience to the next level, member cap), and what the login server
/// told the current role: its own guild, its members and the players asking to join, the guild
/// list it last asked for, the guild's mercenaries, the award of the last guild dungeon fight, the
/// guild melee (luanzhan) standings and the war for XinYang city.
/// </summary>
public class IcGuildDataManage
{
    /// <summary>
    /// Guild request to the login server: short CMD_GUILD, signed byte operation, then its words.
    /// An operation is answered under the same code (Command.*): EG_C_REQUEST_LIST 1 the guild
    /// list (string name filter, short first rank, short count), EG_C_MY_GUILD the role's own
    /// guild, EG_C_GET_USERS_LIST its members, EG_C_REQUEST_USER_LIST the players asking to join,
    /// EG_C_ALLOW_JOIN_RETURN / EG_C_NOT_ALLOW_JOIN let a player in or not (int data id),
    /// EG_C_SETANNOUNCEMENT set the declaration (string), EG_C_RCANNOUNCEMENT set the notice
    /// (string), EG_C_RC_LOG a page of the guild log (signed byte page), 30 donate (signed byte 0
    /// gold, 1 gems), EG_C_KICKED expel a member (int data id), EG_C_POSITIONCHANGED change a
    /// member's post (int data id, signed byte post), EG_C_AUTHORITYDENY leave the guild (answered
    /// with the role's data id), EG_C_GET_MECENARY_LIST the mercenaries, EG_C_ADD_MECENARY lend a
    /// hero (int hero data id), eGuildCityInfo the XinYang city (answered by l2c_new_2_even).
    /// </summary>
    const short CMD_GUILD = 1103;
    const sbyte GUILD_REQUEST_LIST = 1;
    const sbyte GUILD_JUANXIAN = 30;

    /// <summary>
    /// Guild post (IcPlayer.m_iGuildZhiWei) of the leader (huizhang).
    /// </summary>
    const int POST_LEADER = 3;

    private class stGuildLevel
    {
        public int m_iNeedExe;
        public int m_iMaxMember;
    }

    /// <summary>
    /// Indexed by guild level minus 1.
    /// </summary>
    private List<stGuildLevel> m_oGuildLevel = new List<stGuildLevel>();

    /// <summary>
    /// In rank order, as the server listed them.
    /// </summary>
    private List<stGuildData> m_oGuildList = new List<stGuildData>();

    /// <summary>
    /// The role's own guild; its members and the players asking to join.
    /// </summary>
    private stMyGuildData m_pMyGuild = new stMyGuildData();
    private List<stGuildPlayer> m_oMembers = new List<stGuildPlayer>();
    private List<stGuildPlayer> m_oRequests = new List<stGuildPlayer>();

    /// <summary>
    /// The guild's mercenaries, and those the role lent; the mercenary it hired (data id, 0 none).
    /// </summary>
    private List<stGuildMecenary> m_oAllMecenary = new List<stGuildMecenary>();
    private List<stGuildMecenary> m_oMyMecenary = new List<stGuildMecenary>();
    private int m_iHireMecenaryId = 0;
    /// <summary>
    /// The award of the last guild dungeon fight won.
    /// </summary>
    private List<stItemInfo> m_oGuildFuBenAward = new List<stItemInfo>();

    /// <summary>
    /// Guild melee: the own guild's points, the ranking as (guild name, points), the current
    /// target guild.
    /// </summary>
    private int m_iLuanZhanPoints = 0;
    private List<KeyValuePair<string, int>> m_oLuanZhanPaiHang = new List<KeyValuePair<string, int>>();
    private int m_iLuanZhanTarGuildId = 0;
    private string m_szLuanZhanTarName = string.Empty;
    private int m_iLuanZhanTarPoints = 0;

    /// <summary>
    /// XinYang city: its owner guild, when the next war starts (server time), the guilds that
    /// declared war on it, the guild the role supports, and the own guild's war team.
    /// </summary>
    private int m_iCityOwnerId = 0;
    private string m_szCityOwnerName = string.Empty;
    private int m_iCityWarTime = 0;
    private List<stGuildData> m_oCityXuanZhan = new List<stGuildData>();
    private int m_iSupportGuildId = 0;
    private List<stGuildPlayer> m_oCityTeam = new List<stGuildPlayer>();

    public IcGuildDataManage()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/guild: one row per level from 1 in order, the level, experience to
    /// the next level, member cap.
    /// </summary>
    public bool Load()
    {
        m_oGuildLevel.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/guild", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        for (int i = 0; i < iCount; ++i)
        {
            int iLevel = 0;
            stGuildLevel data = new stGuildLevel();
            if (!p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) || iLevel != i + 1
                || !p.TextGetInt(out data.m_iNeedExe, IcCSVFile.NEXTWORD) || data.m_iNeedExe < 0
                || !p.TextGetInt(out data.m_iMaxMember, IcCSVFile.NEXTWORD) || data.m_iMaxMember < 1)
            {
                return false;
            }
            m_oGuildLevel.Add(data);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Asks for iCount guilds from rank iStart on, whose name holds strName (all when empty). The
    /// list arrives as the guild command's request-list answer.
    /// </summary>
    public bool LookAllGuilds(string strName, int iStart, int iCount)
    {
        CG_CmdPacket cmd = BeginGuildCmd(GUILD_REQUEST_LIST);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteString(strName ?? string.Empty);
        cmd.WriteShort((short)iStart);
        cmd.WriteShort((short)iCount);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// Asks to join guild iGuildId (EG_C_INVITE_USER: the role asks the guild's leader to take it).
    /// The server answers EG_C_ALLOW_JOIN_ME when the role is in, or EG_C_ALREADYIN,
    /// EG_C_FULLMEMBERSLOT.
    /// </summary>
    public bool SendJoinGuild(int iGuildId)
    {
        CG_CmdPacket cmd = BeginGuildCmd((sbyte)Command.EG_C_INVITE_USER);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(iGuildId);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// Asks to create a guild (name, declaration, flag 0 to 3); what was asked is kept for the
    /// answer (LorviVanDataManager.GuildCreateInfo, read by EG_C_CREATE), and the wait shows until
    /// it comes.
    /// </summary>
    public bool SendCreateGuild(string strName, string strXuanYan, int iQiZhi)
    {
        CG_CmdPacket cmd = BeginGuildCmd((sbyte)Command.EG_C_CREATE);
        if (cmd == null)
        {
            return false;
        }
        stGuildCreateInfo info;
        info.strName = strName ?? string.Empty;
        info.strXuanYan = strXuanYan ?? string.Empty;
        info.iQiZhi = iQiZhi;
        CGameWorld.GetUIDataManager().GuildCreateInfo = info;
        cmd.WriteString(info.strName);
        cmd.WriteString(info.strXuanYan);
        cmd.WriteByte(iQiZhi);
        if (!CGameWorld.GetApp().LoginNet.Send(cmd))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);
        return true;
    }

    /// <summary>
    /// Asks for the role's own guild; ReadMyGuild takes the answer.
    /// </summary>
    public bool LookMyGuild()
    {
        return SendGuildCmd(Command.EG_C_MY_GUILD);
    }

    /// <summary>
    /// Asks for the players asking to join; ReadRequistList takes the answer.
    /// </summary>
    public bool LookRequestList()
    {
        return SendGuildCmd(Command.EG_C_REQUEST_USER_LIST);
    }

    /// <summary>
    /// Lets the player who asked to join in (bAllow) or not.
    /// </summary>
    public bool SendAllowJoin(int iDataId, bool bAllow)
    {
        CG_CmdPacket cmd = BeginGuildCmd((sbyte)(bAllow ? Command.EG_C_ALLOW_JOIN_RETURN : Command.EG_C_NOT_ALLOW_JOIN));
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(iDataId);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    public bool SendSetXuanYan(string strXuanYan)
    {
        return SendGuildText(Command.EG_C_SETANNOUNCEMENT, strXuanYan);
    }

    public bool SendSetGongGao(string strGongGao)
    {
        return SendGuildText(Command.EG_C_RCANNOUNCEMENT, strGongGao);
    }

    /// <summary>
    /// Asks for page iPage (from 0) of the guild log; the wait overlay shows until it comes.
    /// </summary>
    public bool SendLookRiZhi(int iPage)
    {
        CG_CmdPacket cmd = BeginGuildCmd((sbyte)Command.EG_C_RC_LOG);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteByte(iPage);
        if (!CGameWorld.GetApp().LoginNet.Send(cmd))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);
        return true;
    }

    /// <summary>
    /// Donates to the guild: iType 0 gold, 1 gems.
    /// </summary>
    public bool SendJuanXian(int iType)
    {
        CG_CmdPacket cmd = BeginGuildCmd(GUILD_JUANXIAN);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteByte(iType);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    public bool SendKickMember(int iDataId)
    {
        CG_CmdPacket cmd = BeginGuildCmd((sbyte)Command.EG_C_KICKED);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(iDataId);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    public bool SendChangePost(int iDataId, int iPost)
    {
        CG_CmdPacket cmd = BeginGuildCmd((sbyte)Command.EG_C_POSITIONCHANGED);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(iDataId);
        cmd.WriteByte(iPost);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// The name of the guild that holds XinYang city; empty when none does (or before the city
    /// was asked for).
    /// </summary>
    public string GetXinYangCityOwnerName()
    {
        return m_iCityOwnerId > 0 ? m_szCityOwnerName : string.Empty;
    }

    public List<stGuildPlayer> GetMemberList()
    {
        return m_oMembers;
    }

    public List<stGuildPlayer> GetRequestList()
    {
        return m_oRequests;
    }

    /// <summary>
    /// The player's request was answered: it leaves the list.
    /// </summary>
    public void RemoveRequest(int iDataId)
    {
        m_oRequests.RemoveAll(p => p.m_iDataId == iDataId);
        CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = m_oRequests.Count > 0;
    }

    public string GetXuanYan()
    {
        return m_pMyGuild.m_szXuanYan;
    }

    /// <summary>
    /// The server took a new declaration.
    /// </summary>
    public void SetXuanYan(string strXuanYan)
    {
        m_pMyGuild.m_szXuanYan = strXuanYan ?? string.Empty;
    }

    public string GetGongGao()
    {
        return m_pMyGuild.m_iGongGao;
    }

    public int GetMyGuildLevel()
    {
        return m_pMyGuild.m_iAttrs[stMyGuildData.ATTR_LEVEL];
    }

    public int GetMyGuildExp()
    {
        return m_pMyGuild.m_iAttrs[stMyGuildData.ATTR_EXP];
    }

    /// <summary>
    /// Asks for the guild's members; ReadAllGuildMemberList takes the answer.
    /// </summary>
    public bool LookAllMember()
    {
        return SendGuildCmd(Command.EG_C_GET_USERS_LIST);
    }

    /// <summary>
    /// Asks for the XinYang city; ReadXinYangCityInfo takes the answer.
    /// </summary>
    public bool LookXinYangCityInfo()
    {
        return SendGuildCmd(Command.eGuildCityInfo);
    }

    /// <summary>
    /// Leaves the guild; the server answers with the role's data id (EG_C_AUTHORITYDENY), which
    /// clears the role's guild.
    /// </summary>
    public bool TuiChuGuild()
    {
        return SendGuildCmd(Command.EG_C_AUTHORITYDENY);
    }

    /// <summary>
    /// Asks for the guild's mercenaries; the wait overlay shows until ReadAllMecenary takes them
    /// and opens the mercenary panel.
    /// </summary>
    public bool SendShowAllMecenary()
    {
        if (!SendGuildCmd(Command.EG_C_GET_MECENARY_LIST))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);
        return true;
    }

    /// <summary>
    /// Lends the hero with this data id to the guild as a mercenary; the wait overlay shows until
    /// the server answers (ReadAddMecenary, or a refusal code).
    /// </summary>
    public bool SendAddMyMecenary(int iDataId)
    {
        CG_CmdPacket cmd = BeginGuildCmd((sbyte)Command.EG_C_ADD_MECENARY);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(iDataId);
        if (!CGameWorld.GetApp().LoginNet.Send(cmd))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);
        return true;
    }

    /// <summary>
    /// Experience a guild of level iLvl needs for the next level (0 at the top or for a level not
    /// in the table).
    /// </summary>
    public int GetLevelGuildExe(int iLvl)
    {
        if (iLvl < 1 || iLvl > m_oGuildLevel.Count)
        {
            return 0;
        }
        return m_oGuildLevel[iLvl - 1].m_iNeedExe;
    }

    public List<stGuildMecenary> GetAllMecenary()
    {
        return m_oAllMecenary;
    }

    /// <summary>
    /// The mercenaries the role lent.
    /// </summary>
    public List<stGuildMecenary> GetmyAllMecenary()
    {
        return m_oMyMecenary;
    }

    /// <summary>
    /// The award of the last guild dungeon fight won.
    /// </summary>
    public List<stItemInfo> GetGuildFuBenAward()
    {
        return m_oGuildFuBenAward;
    }

    public List<stGuildData> GetGuildList()
    {
        return m_oGuildList;
    }

    public void Clear()
    {
        m_oGuildList.Clear();
        m_pMyGuild = new stMyGuildData();
        m_oMembers.Clear();
        m_oRequests.Clear();
        m_oAllMecenary.Clear();
        m_oMyMecenary.Clear();
        m_iHireMecenaryId = 0;
        m_oGuildFuBenAward.Clear();
        m_iLuanZhanPoints = 0;
        m_oLuanZhanPaiHang.Clear();
        m_iLuanZhanTarGuildId = 0;
        m_szLuanZhanTarName = string.Empty;
        m_iLuanZhanTarPoints = 0;
        m_iCityOwnerId = 0;
        m_szCityOwnerName = string.Empty;
        m_iCityWarTime = 0;
        m_oCityXuanZhan.Clear();
        m_iSupportGuildId = 0;
        m_oCityTeam.Clear();
    }

    /// <summary>
    /// The server made the guild the role asked for (name, declaration, flag): the role leads it,
    /// the create window gives way to the role's guild window, and the guild's data is asked for.
    /// </summary>
    public void CreateGuild(string strName, string strXuanYan, int iQiZhi)
    {
        IcPlayer pMain = CGameWorld.MainRole();
        pMain.guildName = strName;
        pMain.m_iGuildQiZhi = iQiZhi;
        pMain.m_iGuildZhiWei = POST_LEADER;
        m_pMyGuild.m_szXuanYan = strXuanYan ?? string.Empty;
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatGuildCreated"), strName));
        IcCommonUIManager.Instance.DeleteWindow("guildpanel");
        IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
        LookMyGuild();
    }

    /// <summary>
    /// Packet (EG_C_REQUEST_LIST): short count, then count x (int guild id, signed byte flag, short
    /// level, string name), in rank order. An open ranking window or guild list window shows it.
    /// </summary>
    public void ReadAllGuildList(CG_CmdPacket pPacket)
    {
        m_oGuildList.Clear();
        int iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            m_oGuildList.Add(ReadGuild(pPacket));
        }
        if (IcCommonUIManager.Instance.RankingPanelManage != null)
        {
            IcCommonUIManager.Instance.RankingPanelManage.SetGuildInfo();
        }
        if (IcCommonUIManager.Instance.GetGuildPanel() != null)
        {
            IcCommonUIManager.Instance.GetGuildPanel().UpdateGuildList();
        }
    }

    /// <summary>
    /// Packet (EG_C_MY_GUILD): int guild id, 0 when the role is in no guild; otherwise then string
    /// name, signed byte flag, signed byte the role's post (3 leader), short level, short members,
    /// int experience, string declaration, string notice. An open guild window shows it.
    /// </summary>
    public void ReadMyGuild(CG_CmdPacket pPacket)
    {
        IcPlayer pMain = CGameWorld.MainRole();
        m_pMyGuild = new stMyGuildData();
        pMain.m_iGuildId = pPacket.ReadInt();
        if (pMain.m_iGuildId < 1)
        {
            pMain.guildName = string.Empty;
            pMain.m_iGuildQiZhi = 0;
            pMain.m_iGuildZhiWei = 0;
            return;
        }
        pMain.guildName = pPacket.ReadString();
        pMain.m_iGuildQiZhi = pPacket.ReadSByte();
        pMain.m_iGuildZhiWei = pPacket.ReadSByte();
        m_pMyGuild.m_iAttrs[stMyGuildData.ATTR_LEVEL] = pPacket.ReadShort();
        m_pMyGuild.m_iAttrs[stMyGuildData.ATTR_MEMBERS] = pPacket.ReadShort();
        m_pMyGuild.m_iAttrs[stMyGuildData.ATTR_EXP] = pPacket.ReadInt();
        m_pMyGuild.m_szXuanYan = pPacket.ReadString();
        m_pMyGuild.m_iGongGao = pPacket.ReadString();
        IcMyGuildPanelManage panel = IcCommonUIManager.Instance.MyGuildPanelManage;
        if (panel != null)
        {
            panel.SetInfo();
            panel.UpdateInfo(m_pMyGuild);
        }
    }

    /// <summary>
    /// Packet (EG_C_REQUEST_USER_LIST), the players asking to join: short count, then count x (int
    /// data id, string name, short level).
    /// </summary>
    public void ReadRequistList(CG_CmdPacket pPacket)
    {
        m_oRequests.Clear();
        int iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            m_oRequests.Add(ReadPlayer(pPacket));
        }
        CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = iCount > 0;
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestList();
        }
    }

    /// <summary>
    /// Packet (EG_C_GET_USERS_LIST): short count, then count x (int data id, string name, short
    /// level, signed byte post, signed byte online 0/1).
    /// </summary>
    public void ReadAllGuildMemberList(CG_CmdPacket pPacket)
    {
        m_oMembers.Clear();
        int iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            stGuildPlayer member = ReadPlayer(pPacket);
            member.m_iPost = pPacket.ReadSByte();
            member.m_bOnline = pPacket.ReadSByte() != 0;
            m_oMembers.Add(member);
        }
        m_pMyGuild.m_iAttrs[stMyGuildData.ATTR_MEMBERS] = iCount;
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateMemberList();
        }
    }

    /// <summary>
    /// Packet (EG_C_GET_MECENARY_LIST), the guild's mercenaries: signed byte count, then count x
    /// mercenary (stGuildMecenary.ReadCmd). The role's guild window opens its mercenary panel.
    /// </summary>
    public void ReadAllMecenary(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
        m_oAllMecenary.Clear();
        m_oMyMecenary.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            stGuildMecenary data = new stGuildMecenary();
            data.ReadCmd(pPacket);
            AddMecenary(data);
        }
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateShowYongBingPanel();
        }
    }

    /// <summary>
    /// Packet (EG_C_ADD_MECENARY), a hero the role lent: the mercenary (stGuildMecenary.ReadCmd).
    /// </summary>
    public void ReadAddMecenary(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
        stGuildMecenary data = new stGuildMecenary();
        data.ReadCmd(pPacket);
        m_oAllMecenary.RemoveAll(m => m.m_iDataId == data.m_iDataId);
        m_oMyMecenary.RemoveAll(m => m.m_iDataId == data.m_iDataId);
        AddMecenary(data);
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.FinishAddYongBing();
        }
    }

    /// <summary>
    /// Packet (EG_C_GET_MECENARY), the mercenary the role hired for its next fight: int hero data
    /// id, 0 when it has none any more.
    /// </summary>
    public void ReadGetMecenary(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
        m_iHireMecenaryId = pPacket.ReadInt();
    }

    /// <summary>
    /// Packet (EG_C_FIHGTS_MECENARY), what a lent hero did: int hero data id, short times hired,
    /// int gold earned.
    /// </summary>
    public void ReadMecenaryFightInfo(CG_CmdPacket pPacket)
    {
        int iDataId = pPacket.ReadInt();
        int iHireNum = pPacket.ReadShort();
        int iGold = pPacket.ReadInt();
        foreach (stGuildMecenary data in m_oAllMecenary)
        {
            if (data.m_iDataId == iDataId)
            {
                data.m_iHireNum = iHireNum;
                data.m_iGold = iGold;
            }
        }
    }

    /// <summary>
    /// Packet (EG_C_ARENAPOINTS), the guild melee ranking: int own guild's points, signed byte
    /// count, then count x (string guild name, int points), best first.
    /// </summary>
    public void ReadLuanZhanPaiHang(CG_CmdPacket pPacket)
    {
        m_oLuanZhanPaiHang.Clear();
        m_iLuanZhanPoints = pPacket.ReadInt();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            string szName = pPacket.ReadString();
            m_oLuanZhanPaiHang.Add(new KeyValuePair<string, int>(szName, pPacket.ReadInt()));
        }
    }

    /// <summary>
    /// Packet (guild command 49), the guild melee target: int guild id, string guild name, int its
    /// points.
    /// </summary>
    public void ReadGuildLuanZhanTarInfo(CG_CmdPacket pPacket)
    {
        m_iLuanZhanTarGuildId = pPacket.ReadInt();
        m_szLuanZhanTarName = pPacket.ReadString();
        m_iLuanZhanTarPoints = pPacket.ReadInt();
    }

    /// <summary>
    /// Packet (guild command 55), the end of a guild dungeon fight: signed byte 1 won / 0 lost, then
    /// the award as stGetAward.ReadCmd reads it. A win opens the fight result window on it (ids
    /// below 16 of the award list are award types), a loss the revive window.
    /// </summary>
    public void ReadGuildFightInfo(CG_CmdPacket pPacket)
    {
        bool bWin = pPacket.ReadSByte() == 1;
        stGetAward pAward = new stGetAward();
        pAward.ReadCmd(pPacket);
        m_oGuildFuBenAward.Clear();
        foreach (KeyValuePair<EAwardType, int> value in pAward.m_oValues)
        {
            m_oGuildFuBenAward.Add(new stItemInfo((int)value.Key, value.Value));
        }
        foreach (KeyValuePair<short, short> item in pAward.m_oItems)
        {
            m_oGuildFuBenAward.Add(new stItemInfo(item.Key, item.Value));
        }
        if (!bWin)
        {
            IcCommonUIManager.Instance.ShowResurrePanel();
            return;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildFuBen;
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel");
    }

    /// <summary>
    /// Packet (l2c_new_2_even eGuildCityInfo): int owner guild id (0 none), string owner guild name,
    /// int server time the next war starts.
    /// </summary>
    public void ReadXinYangCityInfo(CG_CmdPacket pPacket)
    {
        m_iCityOwnerId = pPacket.ReadInt();
        m_szCityOwnerName = pPacket.ReadString();
        m_iCityWarTime = pPacket.ReadInt();
    }

    /// <summary>
    /// Packet (l2c_new_2_even eGuildCityXuanZhanInfo), the guilds that declared war on the city:
    /// signed byte count, then count x guild (as in ReadAllGuildList).
    /// </summary>
    public void ReadXinYangCityXuanZhanInfo(CG_CmdPacket pPacket)
    {
        m_oCityXuanZhan.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            m_oCityXuanZhan.Add(ReadGuild(pPacket));
        }
    }

    /// <summary>
    /// The role now supports guild iGuildId in the city war.
    /// </summary>
    public void ReadXinYangCitySupport(int iGuildId)
    {
        m_iSupportGuildId = iGuildId;
        IcMessageQueue.PushMessage(Language.Get("GuildDuoChengSupportOk"));
    }

    /// <summary>
    /// Packet (l2c_new_2_even eGuildCityTeam), the own guild's city war team: signed byte count,
    /// then count x (int data id, string name, short level).
    /// </summary>
    public void ReadXinYangCityMember(CG_CmdPacket pPacket)
    {
        m_oCityTeam.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            m_oCityTeam.Add(ReadPlayer(pPacket));
        }
    }

    /// <summary>
    /// Keeps a mercenary in the guild's list, and in the role's own when the role lent it.
    /// </summary>
    private void AddMecenary(stGuildMecenary data)
    {
        m_oAllMecenary.Add(data);
        if (data.m_iOwnerId == CGameWorld.MainRole().m_iDataId)
        {
            m_oMyMecenary.Add(data);
        }
    }

    /// <summary>
    /// Sends a guild request whose word is one text.
    /// </summary>
    private static bool SendGuildText(Command eOp, string strText)
    {
        CG_CmdPacket cmd = BeginGuildCmd((sbyte)eOp);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteString(strText ?? string.Empty);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// Sends a guild request that has no words.
    /// </summary>
    private static bool SendGuildCmd(Command eOp)
    {
        CG_CmdPacket cmd = BeginGuildCmd((sbyte)eOp);
        return cmd != null && CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    private static stGuildData ReadGuild(CG_CmdPacket pPacket)
    {
        stGuildData data = new stGuildData();
        data.m_iDataId = pPacket.ReadInt();
        data.m_iFlag = pPacket.ReadSByte();
        data.m_iLvl = pPacket.ReadShort();
        data.m_iStrName = pPacket.ReadString();
        return data;
    }

    /// <summary>
    /// int data id, string name, short level.
    /// </summary>
    private static stGuildPlayer ReadPlayer(CG_CmdPacket pPacket)
    {
        stGuildPlayer player = new stGuildPlayer();
        player.m_iDataId = pPacket.ReadInt();
        player.m_szName = pPacket.ReadString();
        player.m_iLevel = pPacket.ReadShort();
        return player;
    }

    /// <summary>
    /// A guild request with its operation written; null when the login server is not reachable.
    /// </summary>
    private static CG_CmdPacket BeginGuildCmd(sbyte op)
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
        cmd.WriteShort(CMD_GUILD);
        cmd.WriteByte(op);
        return cmd;
    }
}

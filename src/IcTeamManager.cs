/// <summary>
/// Teams for the big boss fights: the team the current role signed up with (boss and players).
/// Requests go to the login server as command CMD_TEAM; the team's changes come back as l2c_even
/// events, invitations and refusals as l2c_team, the map server's notices as r2c_team.
/// </summary>
public class IcTeamManager
{
    /// <summary>
    /// Request to the login server: short CMD_TEAM, signed byte operation, then its words:
    /// 1 sign up for a boss, matched into a team (short boss id; EEV_USER_IS_FIRE answers),
    /// 2 make a friend team for a boss (short boss id; EEV_GET_FRIEND_IS_FIRE answers),
    /// 3 invite a friend (int friend data id, short boss id),
    /// 4 answer an invitation (int inviter data id, short boss id, signed byte 1 agree / 0 refuse),
    /// 5 start the team's fight, 6 leave the team.
    /// </summary>
    public const short CMD_TEAM = 1110;
    const sbyte TEAM_ADD_BOSS = 1;
    const sbyte TEAM_CREATE = 2;
    const sbyte TEAM_INVITE = 3;
    public const sbyte TEAM_ANSWER = 4;
    const sbyte TEAM_BEGIN = 5;
    const sbyte TEAM_LEAVE = 6;

    /// <summary>
    /// l2c_team sub-commands.
    /// </summary>
    const sbyte L2C_TEAM_REFUSED = 1;
    const sbyte L2C_TEAM_INVITE = 2;

    private CBigBossBaoMing m_pNowBigBoss = null;

    public IcTeamManager()
    {
    }

    /// <summary>
    /// Starts with no sign-up; it reads no table, so it cannot fail.
    /// </summary>
    public bool InitAll()
    {
        m_pNowBigBoss = null;
        return true;
    }

    /// <summary>
    /// The team the current role is in; null for none.
    /// </summary>
    public CBigBossBaoMing GetNowBigBoss()
    {
        return m_pNowBigBoss;
    }

    /// <summary>
    /// Signs up for boss iBossId: the server puts the role into a team for it (l2c_even
    /// EEV_USER_IS_FIRE answers).
    /// </summary>
    public bool SendAddBigBoss(short iBossId)
    {
        CG_CmdPacket cmd = BeginTeamCmd(TEAM_ADD_BOSS);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteShort(iBossId);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// Makes a team for boss iBossId that the role leads and fills with invited friends.
    /// </summary>
    public bool SendCreateFriendBigBoss(short iBossId)
    {
        CG_CmdPacket cmd = BeginTeamCmd(TEAM_CREATE);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteShort(iBossId);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// Invites a friend into the team for boss iBossId; the friend gets an l2c_team invitation.
    /// </summary>
    public bool SendInviteFriend(int iFriendDataId, int iBossId)
    {
        CG_CmdPacket cmd = BeginTeamCmd(TEAM_INVITE);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(iFriendDataId);
        cmd.WriteShort(iBossId);
        return CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// Asks to start the team's fight; false when the role is in no team.
    /// </summary>
    public bool SendBeginFriendBigBoss()
    {
        if (m_pNowBigBoss == null)
        {
            return false;
        }
        CG_CmdPacket cmd = BeginTeamCmd(TEAM_BEGIN);
        return cmd != null && CGameWorld.GetApp().LoginNet.Send(cmd);
    }

    /// <summary>
    /// Leaves the team. True when the role is in no team afterwards (also when it was in none);
    /// false, with a message, while the team is locked for its fight, or when the request cannot
    /// be sent.
    /// </summary>
    public bool SendLeaveBigBoss()
    {
        if (m_pNowBigBoss == null)
        {
            return true;
        }
        if (m_pNowBigBoss.m_bLock)
        {
            IcMessageQueue.PushMessage(Language.Get("TextTeamLocked"));
            return false;
        }
        CG_CmdPacket cmd = BeginTeamCmd(TEAM_LEAVE);
        if (cmd == null || !CGameWorld.GetApp().LoginNet.Send(cmd))
        {
            return false;
        }
        m_pNowBigBoss = null;
        return true;
    }

    /// <summary>
    /// Packet (l2c_even EEV_USER_IS_FIRE), the team the role is now in: short boss id, signed byte
    /// count, then count x player (CBigBossPlayer.ReadCmd), in slot order.
    /// </summary>
    public void ReadAllBaoMingBigBoss(CG_CmdPacket pPacket)
    {
        CBigBossBaoMing team = new CBigBossBaoMing();
        team.m_pInfo = CGameWorld.GetSceneManager().FindBigBoss(pPacket.ReadShort());
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            CBigBossPlayer player = new CBigBossPlayer();
            player.ReadCmd(pPacket);
            if (i < CBigBossBaoMing.MAX_PLAYER)
            {
                team.m_pPlayer[i] = player;
            }
        }
        m_pNowBigBoss = team;
        UpdateTeamUI();
    }

    /// <summary>
    /// Packet (l2c_even EEV_AGREE_IS_FIRE), a player joined the team: the player
    /// (CBigBossPlayer.ReadCmd). It takes the first empty slot.
    /// </summary>
    public void ReadPlayerAddToBigBoss(CG_CmdPacket pPacket)
    {
        CBigBossPlayer player = new CBigBossPlayer();
        player.ReadCmd(pPacket);
        if (m_pNowBigBoss == null || m_pNowBigBoss.FindPlayer(player.m_iDataId) >= 0)
        {
            return;
        }
        for (int i = 0; i < CBigBossBaoMing.MAX_PLAYER; ++i)
        {
            if (m_pNowBigBoss.m_pPlayer[i] == null)
            {
                m_pNowBigBoss.m_pPlayer[i] = player;
                break;
            }
        }
        UpdateTeamUI();
    }

    /// <summary>
    /// Packet (l2c_even EEV_REFUSE_IS_FIRE), a player left the team: int data id. When it is the
    /// current role, the role is in no team any more.
    /// </summary>
    public void ReadPlayerRemoveForBigBoss(CG_CmdPacket pPacket)
    {
        int iDataId = pPacket.ReadInt();
        if (m_pNowBigBoss == null)
        {
            return;
        }
        if (iDataId == CGameWorld.MainRole().m_iDataId)
        {
            m_pNowBigBoss = null;
        }
        else
        {
            int iIndex = m_pNowBigBoss.FindPlayer(iDataId);
            if (iIndex >= 0)
            {
                m_pNowBigBoss.m_pPlayer[iIndex] = null;
            }
        }
        UpdateTeamUI();
    }

    /// <summary>
    /// Packet (l2c_even EEV_GET_FRIEND_IS_FIRE), a friend team was made with the role as its owner:
    /// short boss id, then the owner (CBigBossPlayer.ReadCmd) in slot 0.
    /// </summary>
    public void CreateBigBossFriend(CG_CmdPacket pPacket)
    {
        CBigBossBaoMing team = new CBigBossBaoMing();
        team.m_pInfo = CGameWorld.GetSceneManager().FindBigBoss(pPacket.ReadShort());
        CBigBossPlayer owner = new CBigBossPlayer();
        owner.ReadCmd(pPacket);
        team.m_pPlayer[0] = owner;
        m_pNowBigBoss = team;
        UpdateTeamUI();
    }

    /// <summary>
    /// Packet (l2c_even EEV_START_ATTACK_IFRIES), the fight starts: signed byte seconds until the
    /// team enters the boss map (the server then changes the map). The player's state is saved for
    /// the settlement (IcCommonUIManager.SaveOldFightData), the team's players become the fight's
    /// team (LorviVanDataManager.m_teamRole) and the team screen counts down.
    /// </summary>
    public void ReadStartFightBigBoss(CG_CmdPacket pPacket)
    {
        int iSeconds = pPacket.ReadSByte();
        IcCommonUIManager.Instance.SaveOldFightData(false);
        CBigBossPlayer[] teamRole = CGameWorld.GetUIDataManager().m_teamRole;
        for (int i = 0; i < teamRole.Length; ++i)
        {
            teamRole[i] = m_pNowBigBoss != null && i < CBigBossBaoMing.MAX_PLAYER ? m_pNowBigBoss.m_pPlayer[i] : null;
        }
        if (m_pNowBigBoss != null)
        {
            m_pNowBigBoss.m_bLock = true;
        }
        IcTeamSelectedUI teamUI = IcCommonUIManager.Instance.TeamSelectedUIManage;
        if (teamUI != null)
        {
            teamUI.UpdateCoolDown(iSeconds);
        }
    }

    /// <summary>
    /// Packet (l2c_even EEV_IFRIES_USER): signed byte 1 when the team is locked for its fight (no
    /// one joins or leaves), 0 when it is open again.
    /// </summary>
    public void ReadLockBigBoss(CG_CmdPacket pPacket)
    {
        bool bLock = pPacket.ReadSByte() != 0;
        if (m_pNowBigBoss != null)
        {
            m_pNowBigBoss.m_bLock = bLock;
        }
    }

    /// <summary>
    /// Packet (l2c_team): signed byte sub-command, then 1 a refused team request: signed byte
    /// EToClientMsg code, shown; 2 an invitation: int inviter data id, string inviter name, short
    /// boss id, kept by IcTeamInvit.
    /// </summary>
    public void RecvL2CTeam(CG_CmdPacket pPacket)
    {
        int iSub = pPacket.ReadSByte();
        switch (iSub)
        {
            case L2C_TEAM_REFUSED:
                Language.ShowToClientMsg((EToClientMsg)pPacket.ReadSByte());
                break;
            case L2C_TEAM_INVITE:
                {
                    IcInvitData data = new IcInvitData();
                    data.m_iDataId = pPacket.ReadInt();
                    data.m_szName = pPacket.ReadString();
                    data.m_iBossId = pPacket.ReadShort();
                    CGameWorld.GetTeamInvit().AddInvit(data);
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled l2c_team command = {0}", iSub));
                break;
        }
    }

    /// <summary>
    /// Packet (r2c_team), the map server's answer for the team's fight: signed byte EToClientMsg
    /// code; anything but OK is shown (e.g. no tries left).
    /// </summary>
    public void RecvR2CTeam(CG_CmdPacket pPacket)
    {
        EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
        if (ret != EToClientMsg.eToClientMsg_OK)
        {
            Language.ShowToClientMsg(ret);
        }
    }

    private void UpdateTeamUI()
    {
        IcTeamSelectedUI teamUI = IcCommonUIManager.Instance.TeamSelectedUIManage;
        if (teamUI != null)
        {
            teamUI.UpdateTeamPlayer();
        }
    }

    /// <summary>
    /// A team request with its operation written; null when the login server is not reachable.
    /// </summary>
    public static CG_CmdPacket BeginTeamCmd(sbyte op)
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
        cmd.WriteShort(CMD_TEAM);
        cmd.WriteByte(op);
        return cmd;
    }
}

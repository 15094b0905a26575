/// <summary>
/// The weekly challenge: the challenges left to the current role, the matching, and the hero
/// picks of the three rounds for both sides. Requests go to the map server as command
/// CMD_CHALLENGE; the server answers with r2c_challenge (ReadCmd), which also drives the
/// challenge page of the activity panel.
/// </summary>
public class IcChallengeDataMange
{
    /// <summary>
    /// Request to the map server: short CMD_CHALLENGE, signed byte operation, then its words:
    /// 1 join the matching, 2 leave it, 3 pick a hero for the current round (int hero data id).
    /// </summary>
    const short CMD_CHALLENGE = 1106;
    const sbyte CHALLENGE_JOIN = 1;
    const sbyte CHALLENGE_EXIT = 2;
    const sbyte CHALLENGE_SELECT = 3;

    /// <summary>
    /// r2c_challenge sub-commands.
    /// </summary>
    const sbyte R2C_JOIN = 1;
    const sbyte R2C_EXIT = 2;
    const sbyte R2C_BEGIN_SELECT = 3;
    const sbyte R2C_ROUND = 4;
    const sbyte R2C_SELECTED = 5;
    const sbyte R2C_NUM = 6;
    const sbyte R2C_END = 7;

    /// <summary>
    /// The round being picked, 0 to 2.
    /// </summary>
    public int m_iNowSelectIndex = 0;
    /// <summary>
    /// Server time (seconds) at which the current pick ends.
    /// </summary>
    public int m_iEndSelectTime = 0;

    private int m_iChallengeNum = 0;
    private stChallengePlayer m_pMyPlayer = new stChallengePlayer();
    private stChallengePlayer m_pTarPlayer = new stChallengePlayer();

    public IcChallengeDataMange()
    {
    }

    /// <summary>
    /// True while it is the current role's turn to pick.
    /// </summary>
    public bool IsMySelect { get; private set; }

    /// <summary>
    /// Challenges left today, as the server last said.
    /// </summary>
    public int GetChallengeNum()
    {
        return m_iChallengeNum;
    }

    /// <summary>
    /// The current role's side (bMy) or the opponent's; never null.
    /// </summary>
    public stChallengePlayer GetPlayerInfo(bool bMy)
    {
        return bMy ? m_pMyPlayer : m_pTarPlayer;
    }

    /// <summary>
    /// Joins the matching; the server refuses (join answer) when no challenge is left.
    /// </summary>
    public bool SendJoinChallenge()
    {
        CG_CmdPacket cmd = BeginCmd(CHALLENGE_JOIN);
        return cmd != null && CGameWorld.GetApp().MapNet.Send(cmd);
    }

    public bool SendExitChallenge()
    {
        CG_CmdPacket cmd = BeginCmd(CHALLENGE_EXIT);
        return cmd != null && CGameWorld.GetApp().MapNet.Send(cmd);
    }

    /// <summary>
    /// Picks the hero for the current round; false when it is not the role's turn or the request
    /// cannot be sent.
    /// </summary>
    public bool SendSelectServant(int iDataId)
    {
        if (!IsMySelect)
        {
            return false;
        }
        CG_CmdPacket cmd = BeginCmd(CHALLENGE_SELECT);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(iDataId);
        return CGameWorld.GetApp().MapNet.Send(cmd);
    }

    /// <summary>
    /// Packet (r2c_challenge): signed byte sub-command, then
    /// 1 join answer: signed byte EToClientMsg (OK: matching starts);
    /// 2 the role left the matching;
    /// 3 matched, picking begins: string own name, short own level, string opponent's name, short
    /// opponent's level, then the round words of 4;
    /// 4 a round: signed byte round 0..2, int server time the pick ends, signed byte 1 when it is
    /// the role's pick;
    /// 5 a pick: signed byte side (1 own, 0 opponent), signed byte round, int hero data id, int hero
    /// type id;
    /// 6 challenges left today: short;
    /// 7 the picking ended without a fight (the opponent left).
    /// False for an unknown sub-command.
    /// </summary>
    public bool ReadCmd(CG_CmdPacket pPacket)
    {
        int iSub = pPacket.ReadSByte();
        IcChallengePanel panel = GetPanel();
        switch (iSub)
        {
            case R2C_JOIN:
                {
                    EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
                    if (ret != EToClientMsg.eToClientMsg_OK)
                    {
                        Language.ShowToClientMsg(ret);
                    }
                    else if (panel != null)
                    {
                        panel.ShowPiPei(true);
                    }
                }
                return true;
            case R2C_EXIT:
                if (panel != null)
                {
                    panel.ShowPiPei(false);
                }
                return true;
            case R2C_BEGIN_SELECT:
                ClearPlayers();
                m_pMyPlayer.m_szName = pPacket.ReadString();
                m_pMyPlayer.m_iLevel = pPacket.ReadShort();
                m_pTarPlayer.m_szName = pPacket.ReadString();
                m_pTarPlayer.m_iLevel = pPacket.ReadShort();
                ReadRound(pPacket);
                if (panel != null)
                {
                    panel.BeginSelect();
                }
                return true;
            case R2C_ROUND:
                ReadRound(pPacket);
                if (panel != null)
                {
                    panel.UpdateSelectInfo();
                }
                return true;
            case R2C_SELECTED:
                ReadSelected(pPacket);
                if (panel != null)
                {
                    panel.UpdateSelectInfo();
                }
                return true;
            case R2C_NUM:
                m_iChallengeNum = pPacket.ReadShort();
                return true;
            case R2C_END:
                ClearPlayers();
                if (panel != null)
                {
                    panel.CloseSelectInfo();
                }
                return true;
            default:
                IcLog.LogError(string.Format("unhandled r2c_challenge command = {0}", iSub));
                return false;
        }
    }

    private void ReadRound(CG_CmdPacket pPacket)
    {
        m_iNowSelectIndex = pPacket.ReadSByte();
        m_iEndSelectTime = pPacket.ReadInt();
        IsMySelect = pPacket.ReadSByte() != 0;
    }

    /// <summary>
    /// The role's own pick is its hero; the opponent's is a display role made from the type.
    /// </summary>
    private void ReadSelected(CG_CmdPacket pPacket)
    {
        bool bMy = pPacket.ReadSByte() != 0;
        int iRound = pPacket.ReadSByte();
        int iDataId = pPacket.ReadInt();
        int iTypeId = pPacket.ReadInt();
        if (iRound < 0 || iRound >= stChallengePlayer.MAX_SERVANT)
        {
            return;
        }
        CBaseCreature pServant = bMy ? CGameWorld.MainRole().GetServantByDataId(iDataId) : null;
        if (pServant == null)
        {
            pServant = CGameWorld.GetRoleManager().CreateRole(iTypeId, 0, false, false, false);
            if (pServant == null)
            {
                return;
            }
            pServant.m_iDataId = iDataId;
        }
        (bMy ? m_pMyPlayer : m_pTarPlayer).m_pServant[iRound] = pServant;
    }

    /// <summary>
    /// Forgets both sides; the display roles made for the opponent are destroyed.
    /// </summary>
    private void ClearPlayers()
    {
        foreach (CBaseCreature pServant in m_pTarPlayer.m_pServant)
        {
            if (pServant != null)
            {
                CUtil.Destroy(pServant.gameObject);
            }
        }
        m_pMyPlayer = new stChallengePlayer();
        m_pTarPlayer = new stChallengePlayer();
        m_iNowSelectIndex = 0;
        m_iEndSelectTime = 0;
        IsMySelect = false;
    }

    private static IcChallengePanel GetPanel()
    {
        IcActivityPanelManager activity = IcCommonUIManager.Instance.ActivityManage;
        return activity != null ? activity.GetChallengeUI() : null;
    }

    private static CG_CmdPacket BeginCmd(sbyte op)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return null;
        }
        CG_CmdPacket cmd = net.BeginWrite();
        if (cmd == null)
        {
            return null;
        }
        cmd.WriteShort(CMD_CHALLENGE);
        cmd.WriteByte(op);
        return cmd;
    }
}

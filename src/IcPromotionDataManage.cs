using System.Collections.Generic;

/// <summary>
/// Invitation (promotion) awards: awards A for friends the player invited, awards B for an invited
/// player reaching a role level; and which of them the current role can take and has taken.
/// Taking goes to the login server; the state comes back as l2c_even EEV_EXCHANGE_AWARD_B.
/// </summary>
public class IcPromotionDataManage
{
    /// <summary>
    /// The login server's event request: short CMD_EVEN, signed byte event, then its words: award A
    /// with event Command.EEV_EXCHANGE_AWARD_A and short award id, award B with
    /// Command.EEV_EXCHANGE_AWARD_B and short role level. A refusal comes back under the A event
    /// (or EEV_EXCHANGE_MENU_B), success as the state (GetCanTakeAwardB). An invitation code goes
    /// with Command.EEV_EXCHANGE_MENU_A and the code as a string, answered under the same event.
    /// </summary>
    const short CMD_EVEN = 1102;

    /// <summary>
    /// In table order; an A award's id and a B award's index are their places here.
    /// </summary>
    private List<stInviteAwardA> m_oAwardA = new List<stInviteAwardA>();
    private List<stInviteAwardB> m_oAwardB = new List<stInviteAwardB>();
    private HashSet<int> m_oTakenA = new HashSet<int>();
    /// <summary>
    /// The B awards the current role has taken, by index.
    /// </summary>
    private HashSet<int> m_oTakenB = new HashSet<int>();

    public IcPromotionDataManage()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/promotion: type (0 award A, 1 award B), need (A: friends invited,
    /// B: role level), item id, item number. Both types must be present.
    /// </summary>
    public bool Init()
    {
        m_oAwardA.Clear();
        m_oAwardB.Clear();
        m_oTakenA.Clear();
        m_oTakenB.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/promotion", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            int iType, iNeed, iItemId, iItemNum;
            if (!p.TextGetInt(out iType, IcCSVFile.NEXTWORD) || iType < 0 || iType > 1
                || !p.TextGetInt(out iNeed, IcCSVFile.NEXTWORD) || iNeed < 1
                || !p.TextGetInt(out iItemId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iItemNum, IcCSVFile.NEXTWORD) || iItemNum < 1)
            {
                return false;
            }
            if (iType == 0)
            {
                stInviteAwardA award = new stInviteAwardA();
                award.iId = m_oAwardA.Count;
                award.iNeedCount = iNeed;
                award.iItemId = iItemId;
                award.iItemNum = iItemNum;
                m_oAwardA.Add(award);
            }
            else
            {
                stInviteAwardB award = stInviteAwardB.Default;
                award.iIndex = m_oAwardB.Count;
                award.iLvl = iNeed;
                award.iId = iItemId;
                award.iItemNum = iItemNum;
                m_oAwardB.Add(award);
            }
            p.NextLine();
        }
        return m_oAwardA.Count > 0 && m_oAwardB.Count > 0;
    }

    /// <summary>
    /// The A awards in table order.
    /// </summary>
    public List<stInviteAwardA> GetInviteAwardAList()
    {
        return m_oAwardA;
    }

    /// <summary>
    /// The B awards in table order.
    /// </summary>
    public List<stInviteAwardB> GetInviteAwardBList()
    {
        return m_oAwardB;
    }

    /// <summary>
    /// Binds the role to the player whose invitation code this is; the wait overlay shows until the
    /// server answers.
    /// </summary>
    public bool SendInviteCode(string strCode)
    {
        CG_CmdPacket cmd = BeginEvenCmd(Command.EEV_EXCHANGE_MENU_A);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteString(strCode ?? string.Empty);
        return SendAndWait(cmd);
    }

    public bool IsInviteAwardATaken(int iId)
    {
        return m_oTakenA.Contains(iId);
    }

    public bool IsInviteAwardBTaken(int iIndex)
    {
        return m_oTakenB.Contains(iIndex);
    }

    /// <summary>
    /// Asks for award A iId; the wait overlay shows until the server answers.
    /// </summary>
    public bool TakeInviteAwardA(int iId)
    {
        return SendTake(Command.EEV_EXCHANGE_AWARD_A, iId);
    }

    /// <summary>
    /// Asks for the award B of role level iLvl; the wait overlay shows until the server answers.
    /// </summary>
    public bool TakeInviteAwardB(int iLvl)
    {
        return SendTake(Command.EEV_EXCHANGE_AWARD_B, iLvl);
    }

    /// <summary>
    /// Packet (l2c_even EEV_EXCHANGE_AWARD_B), the awards' state, sent after a taken award and on
    /// request: signed byte count, then count x (short award A id, signed byte 1 reached / 0 not,
    /// signed byte 1 taken / 0 not); then int, the B awards taken (bit i for index i).
    /// </summary>
    public void GetCanTakeAwardB(CG_CmdPacket pPacket)
    {
        m_oTakenA.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iId = pPacket.ReadShort();
            bool bReached = pPacket.ReadSByte() != 0;
            bool bTaken = pPacket.ReadSByte() != 0;
            if (bTaken)
            {
                m_oTakenA.Add(iId);
            }
            if (iId >= 0 && iId < m_oAwardA.Count)
            {
                m_oAwardA[iId].eFinishState = bReached && !bTaken ? PromotionTakeState.PTS_NO_TAKE : 0;
            }
        }
        int iMaskB = pPacket.ReadInt();
        m_oTakenB.Clear();
        for (int i = 0; i < m_oAwardB.Count && i < 32; ++i)
        {
            if ((iMaskB & (1 << i)) != 0)
            {
                m_oTakenB.Add(i);
            }
        }
    }

    private bool SendTake(Command eEvent, int iValue)
    {
        CG_CmdPacket cmd = BeginEvenCmd(eEvent);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteShort(iValue);
        return SendAndWait(cmd);
    }

    private static CG_CmdPacket BeginEvenCmd(Command eEvent)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        CG_CmdPacket cmd = net != null ? net.BeginWrite() : null;
        if (cmd == null)
        {
            return null;
        }
        cmd.WriteShort(CMD_EVEN);
        cmd.WriteByte((sbyte)eEvent);
        return cmd;
    }

    private static bool SendAndWait(CG_CmdPacket cmd)
    {
        if (!CGameWorld.GetApp().LoginNet.Send(cmd))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypePromotion);
        return true;
    }
}

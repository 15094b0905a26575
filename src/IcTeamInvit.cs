using System.Collections.Generic;

/// <summary>
/// Team invitations the current role receives (from the login server's l2c_team), oldest first,
/// and the invitation it last agreed to. Made once with the game world.
/// </summary>
public class IcTeamInvit
{
    private List<IcInvitData> m_oInvits = new List<IcInvitData>();

    /// <summary>
    /// The invitation the role agreed to, whose team it is joining; the team screen clears it when
    /// the role leaves.
    /// </summary>
    public IcInvitData CurrentData { get; set; }

    public IcTeamInvit()
    {
    }

    /// <summary>
    /// A newer invitation from the same player for the same boss replaces the older one.
    /// </summary>
    public void AddInvit(IcInvitData data)
    {
        m_oInvits.RemoveAll(old => old.m_iDataId == data.m_iDataId && old.m_iBossId == data.m_iBossId);
        m_oInvits.Add(data);
    }

    /// <summary>
    /// The oldest invitation not yet answered; null for none.
    /// </summary>
    public IcInvitData GetInvitData()
    {
        return m_oInvits.Count > 0 ? m_oInvits[0] : null;
    }

    /// <summary>
    /// Answers an invitation (IcTeamManager.CMD_TEAM operation 4) and forgets it; an agreed one
    /// becomes CurrentData. False when the answer cannot be sent.
    /// </summary>
    public bool SendAnswer(IcInvitData data, bool bAgree)
    {
        if (data == null)
        {
            return false;
        }
        CG_CmdPacket cmd = IcTeamManager.BeginTeamCmd(IcTeamManager.TEAM_ANSWER);
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteInt(data.m_iDataId);
        cmd.WriteShort(data.m_iBossId);
        cmd.WriteByte(bAgree ? 1 : 0);
        if (!CGameWorld.GetApp().LoginNet.Send(cmd))
        {
            return false;
        }
        m_oInvits.Remove(data);
        if (bAgree)
        {
            CurrentData = data;
        }
        return true;
    }
}

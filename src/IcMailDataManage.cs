using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The current role's mail: the gifts (lipin) waiting in the mailbox, by gift id, as the login
/// server lists them, and whether there is any. The city asks for the list now and then and shows
/// its mail button while gifts wait; taking a gift gives its award through the map server.
/// </summary>
public class IcMailDataManage
{
    /// <summary>
    /// The login server's event request: short CMD_EVEN, sbyte event, then the event's words.
    /// </summary>
    private const short CMD_EVEN = 1102;
    /// <summary>
    /// Seconds between two asks for the gift list.
    /// </summary>
    private const float CHECK_MAIL_INTERVAL = 30f;

    private List<int> m_oLiPinIds = new List<int>();
    private bool m_bHaveMail = false;
    private float m_fNextCheckTime = 0f;

    public IcMailDataManage()
    {
    }

    public void ClearAll()
    {
        m_oLiPinIds.Clear();
        m_bHaveMail = false;
        m_fNextCheckTime = 0f;
    }

    /// <summary>
    /// Asks the login server for the waiting gifts, at most once every CHECK_MAIL_INTERVAL seconds:
    /// short CMD_EVEN, sbyte EEV_SEND_GIFT. The list comes back under EEV_SEND_GIFT (UpLiPin).
    /// </summary>
    public void SendCheckHaveMail()
    {
        if (Time.realtimeSinceStartup < m_fNextCheckTime)
        {
            return;
        }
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
        cmd.WriteByte((sbyte)Command.EEV_SEND_GIFT);
        if (net.Send(cmd))
        {
            m_fNextCheckTime = Time.realtimeSinceStartup + CHECK_MAIL_INTERVAL;
        }
    }

    /// <summary>
    /// The mail button: takes the first waiting gift (short CMD_EVEN, sbyte EEV_TAKE_GIFT, int gift
    /// id), or says there is no mail.
    /// </summary>
    public void ShowMail()
    {
        if (m_oLiPinIds.Count < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextNoMail"));
            return;
        }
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
        cmd.WriteByte((sbyte)Command.EEV_TAKE_GIFT);
        cmd.WriteInt(m_oLiPinIds[0]);
        net.Send(cmd);
    }

    /// <summary>
    /// The waiting gifts anew (l2c_even EEV_SEND_GIFT). Packet: sbyte count, then count x int gift id.
    /// </summary>
    public void UpLiPin(CG_CmdPacket pPacket)
    {
        m_oLiPinIds.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            m_oLiPinIds.Add(pPacket.ReadInt());
        }
        UpdateHaveMail();
    }

    /// <summary>
    /// A gift taken (l2c_even EEV_TAKE_GIFT). Packet: sbyte result (0 taken, else an EToClientMsg
    /// code), int gift id. A taken gift leaves the list; its award follows from the map server.
    /// </summary>
    public void ReceLiPin(CG_CmdPacket pPacket)
    {
        sbyte iResult = pPacket.ReadSByte();
        int iId = pPacket.ReadInt();
        if (iResult != 0)
        {
            Language.ShowToClientMsg((EToClientMsg)iResult);
            return;
        }
        m_oLiPinIds.Remove(iId);
        UpdateHaveMail();
    }

    /// <summary>
    /// The award of a taken gift (r2c_even ERE_TAKEGIFT). Packet: the award as stGetAward.ReadCmd
    /// reads it; it is shown as a message.
    /// </summary>
    public void ReceGetLiPin(CG_CmdPacket pPacket)
    {
        stGetAward pAward = new stGetAward();
        if (!pAward.ReadCmd(pPacket))
        {
            return;
        }
        StringBuilder sb = new StringBuilder(64);
        sb.Append(Language.Get("TextGetLiPin"));
        pAward.AppendStringBuilder(sb);
        IcMessageQueue.PushMessage(sb.ToString());
    }

    private void UpdateHaveMail()
    {
        m_bHaveMail = m_oLiPinIds.Count > 0;
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(m_bHaveMail);
        }
    }
}

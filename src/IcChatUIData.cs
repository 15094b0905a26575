using System.Collections.Generic;

/// <summary>
/// The chat lines the chat windows show (LorviVanManager.GetChatUIData): each channel's lines and
/// all lines together, oldest first, at most MAX_LINES each; and the line that came last, which
/// the windows add when IsFinishSend is set and then clear the flag. Lines come from the login
/// server's l2c_chat and from the game's own notices.
/// </summary>
public class IcChatUIData
{
    public const int MAX_LINES = 50;

    private List<LogData> m_oAllList = new List<LogData>();
    private List<LogData> m_oWorldList = new List<LogData>();
    private List<LogData> m_oGuildList = new List<LogData>();
    private List<LogData> m_oTeamList = new List<LogData>();
    private List<LogData> m_oPrivateList = new List<LogData>();
    private List<LogData> m_oSystemList = new List<LogData>();

    /// <summary>
    /// Set when a line came; the window that shows it clears it.
    /// </summary>
    public bool IsFinishSend { get; set; }

    /// <summary>
    /// The line that came last; null before the first.
    /// </summary>
    public LogData CurrentLogData { get; private set; }

    /// <summary>
    /// All channels' lines, for the chat ticker.
    /// </summary>
    public List<LogData> GetChatList()
    {
        return m_oAllList;
    }

    public List<LogData> GetWorldList()
    {
        return m_oWorldList;
    }

    public List<LogData> GetGuildChatList()
    {
        return m_oGuildList;
    }

    public List<LogData> GetTeamList()
    {
        return m_oTeamList;
    }

    public List<LogData> GetPrivateList()
    {
        return m_oPrivateList;
    }

    public List<LogData> GetSystemList()
    {
        return m_oSystemList;
    }

    /// <summary>
    /// Packet (l2c_chat): signed byte channel (EMsgChannel), int sender data id, string sender
    /// name, signed byte sender vip level, string target name (a private line's receiver; empty
    /// otherwise), string text.
    /// </summary>
    public void SetChatInfo(CG_CmdPacket pPacket)
    {
        LogData data = new LogData();
        data.m_type = pPacket.ReadSByte();
        data.m_id = pPacket.ReadInt();
        data.m_sender = pPacket.ReadString();
        data.m_vipLvl = pPacket.ReadSByte();
        data.m_target = pPacket.ReadString();
        data.m_msg = pPacket.ReadString();
        AddLine(data);
    }

    /// <summary>
    /// A server notice for the system channel (sent by nobody).
    /// </summary>
    public void SendSystem(string strMsg)
    {
        LogData data = new LogData();
        data.m_type = (int)EMsgChannel.EMC_System;
        data.m_msg = strMsg ?? string.Empty;
        AddLine(data);
    }

    /// <summary>
    /// A notice in the world channel of the current chat data, from strSender (empty: from nobody).
    /// </summary>
    public static void PushMessage(string strMsg, string strSender)
    {
        IcChatUIData chat = CGameWorld.GetUIManager().GetChatUIData();
        LogData data = new LogData();
        data.m_type = (int)EMsgChannel.EMC_World;
        data.m_sender = strSender ?? string.Empty;
        data.m_msg = strMsg ?? string.Empty;
        chat.AddLine(data);
    }

    /// <summary>
    /// Stamps the line with the time, keeps it in its channel (an unknown channel counts as world)
    /// and in the list of all lines, and marks it as the line that came last.
    /// </summary>
    private void AddLine(LogData data)
    {
        data.m_time = System.DateTime.Now.ToLongTimeString();
        List<LogData> list;
        switch ((EMsgChannel)data.m_type)
        {
            case EMsgChannel.EMC_Guild: list = m_oGuildList; break;
            case EMsgChannel.EMC_Team: list = m_oTeamList; break;
            case EMsgChannel.EMC_Private: list = m_oPrivateList; break;
            case EMsgChannel.EMC_System: list = m_oSystemList; break;
            default: list = m_oWorldList; break;
        }
        Keep(list, data);
        Keep(m_oAllList, data);
        CurrentLogData = data;
        IsFinishSend = true;
    }

    private static void Keep(List<LogData> list, LogData data)
    {
        list.Add(data);
        if (list.Count > MAX_LINES)
        {
            list.RemoveAt(0);
        }
    }
}

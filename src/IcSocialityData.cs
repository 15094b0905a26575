using System.Collections.Generic;

/// <summary>
/// The player's social lists as the login server sends them (l2c_friend_command): friends, the
/// black list, and the messages other players sent through the friend system, oldest first.
/// </summary>
public class IcSocialityData
{
    /// <summary>
    /// Request to the login server: short CMD_FRIEND, signed byte operation 1 (answer a message),
    /// signed byte message type, int sender data id, signed byte 1 agree / 0 refuse.
    /// </summary>
    const short CMD_FRIEND = 1105;
    const sbyte FRIEND_ANSWER_MSG = 1;

    /// <summary>
    /// l2c_friend_command sub-commands.
    /// </summary>
    const sbyte FRIEND_LIST = 1;
    const sbyte FRIEND_ADD = 2;
    const sbyte FRIEND_REMOVE = 3;
    const sbyte FRIEND_MSG = 4;

    private readonly List<IcFriendData> m_oFriends = new List<IcFriendData>();
    private readonly List<IcFriendData> m_oBlackList = new List<IcFriendData>();
    private readonly List<strFriendMsg> m_oMsgs = new List<strFriendMsg>();

    /// <summary>
    /// The number of friends, or with bFriend false the number on the black list.
    /// </summary>
    public int GetFriendCount(bool bFriend)
    {
        return bFriend ? m_oFriends.Count : m_oBlackList.Count;
    }

    /// <summary>
    /// A copy of the friends (bFriend) or of the black list; with bOnlineOnly only those online.
    /// </summary>
    public List<IcFriendData> GetFriendList(bool bFriend, bool bOnlineOnly)
    {
        List<IcFriendData> list = new List<IcFriendData>();
        foreach (IcFriendData friend in bFriend ? m_oFriends : m_oBlackList)
        {
            if (!bOnlineOnly || friend.m_bOnline)
            {
                list.Add(friend);
            }
        }
        return list;
    }

    public bool IsFriendMsgByType(int iType)
    {
        return GetFriendTopMsg(iType) != null;
    }

    /// <summary>
    /// The oldest unanswered message of this type; null for none.
    /// </summary>
    public strFriendMsg GetFriendTopMsg(int iType)
    {
        foreach (strFriendMsg msg in m_oMsgs)
        {
            if (msg.m_iType == iType)
            {
                return msg;
            }
        }
        return null;
    }

    /// <summary>
    /// Answers a message and forgets it; false when the answer cannot be sent.
    /// </summary>
    public bool SendAnswerFriendMsg(strFriendMsg msg, bool bAgree)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (msg == null || net == null)
        {
            return false;
        }
        CG_CmdPacket cmd = net.BeginWrite();
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteShort(CMD_FRIEND);
        cmd.WriteByte(FRIEND_ANSWER_MSG);
        cmd.WriteByte(msg.m_iType);
        cmd.WriteInt(msg.m_iDataId);
        cmd.WriteByte(bAgree ? 1 : 0);
        if (!net.Send(cmd))
        {
            return false;
        }
        m_oMsgs.Remove(msg);
        return true;
    }

    /// <summary>
    /// Packet (l2c_friend_command): signed byte sub-command, then
    /// 1 the lists: short count, count x (friend as IcFriendData.ReadCmd, signed byte 1 black list
    /// / 0 friend);
    /// 2 one player added or changed: the same friend words and black-list byte;
    /// 3 one player removed from both lists: int data id;
    /// 4 a message: signed byte type, int sender data id, string sender name, string text.
    /// False for an unknown sub-command.
    /// </summary>
    public bool ReceFriendData(CG_CmdPacket pPacket)
    {
        int iSub = pPacket.ReadSByte();
        switch (iSub)
        {
            case FRIEND_LIST:
                {
                    m_oFriends.Clear();
                    m_oBlackList.Clear();
                    int iCount = pPacket.ReadShort();
                    for (int i = 0; i < iCount; ++i)
                    {
                        ReadFriend(pPacket);
                    }
                }
                return true;
            case FRIEND_ADD:
                ReadFriend(pPacket);
                return true;
            case FRIEND_REMOVE:
                RemoveFriend(pPacket.ReadInt());
                return true;
            case FRIEND_MSG:
                {
                    strFriendMsg msg = new strFriendMsg();
                    msg.m_iType = pPacket.ReadSByte();
                    msg.m_iDataId = pPacket.ReadInt();
                    msg.m_szName = pPacket.ReadString();
                    msg.m_szMsg = pPacket.ReadString();
                    m_oMsgs.Add(msg);
                }
                return true;
            default:
                IcLog.LogError(string.Format("unhandled l2c_friend_command command = {0}", iSub));
                return false;
        }
    }

    private void ReadFriend(CG_CmdPacket pPacket)
    {
        IcFriendData friend = new IcFriendData();
        friend.ReadCmd(pPacket);
        bool bBlack = pPacket.ReadSByte() != 0;
        RemoveFriend(friend.m_iDataId);
        (bBlack ? m_oBlackList : m_oFriends).Add(friend);
    }

    private void RemoveFriend(int iDataId)
    {
        m_oFriends.RemoveAll(f => f.m_iDataId == iDataId);
        m_oBlackList.RemoveAll(f => f.m_iDataId == iDataId);
    }
}

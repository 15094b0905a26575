using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One TCP link to a game server, framed as CG_CmdPacket describes. Connect goes only where its
/// caller points it. Process reads what has arrived without blocking and hands each whole packet,
/// its command id already read, to the function registered for that id.
/// </summary>
public class CNet
{
    public delegate bool CmdFunction(short cmdID, CG_CmdPacket pPacket);

    /// <summary>
    /// Server-to-client command ids; RegisterCmdFunction binds each to CNetReceiver.net_NAME.
    /// </summary>
    public enum ECmd : short
    {
        r2c_login_chat = 2001,
        l2c_login_server = 2002,
        r2c_login_ret = 2003,
        r2c_chat = 2004,
        r2c_update_attr = 2005,
        r2c_update_item = 2006,
        r2c_update_task = 2007,
        r2c_city_even = 2008,
        r2c_even = 2009,
        r2c_vip = 2010,
        r2c_task = 2011,
        r2c_add_item = 2012,
        r2c_remove_item = 2013,
        r2c_lifeskill = 2014,
        r2c_update_skill = 2015,
        r2c_use_item = 2016,
        r2c_snapshot = 2017,
        r2c_teleport = 2018,
        r2c_leave_game = 2019,
        r2c_pet_command = 2020,
        r2c_change_scene = 2021,
        r2c_dungeon = 2022,
        l2c_friend_command = 2023,
        r2c_shop_item = 2024,
        r2c_chengjiu = 2025,
        l2c_chat = 2026,
        r2c_use_skill = 2027,
        r2c_effect_list = 2028,
        r2c_show_other_type = 2029,
        r2c_relive = 2030,
        r2c_update_state_attr = 2031,
        r2c_skill_hp = 2032,
        r2c_dixiao_hp = 2033,
        r2c_teshu_hp = 2034,
        r2c_fanshan_hp = 2035,
        r2c_fight_hp = 2036,
        r2c_level_up = 2037,
        r2c_killed = 2038,
        r2c_begin_see = 2039,
        r2c_end_see = 2040,
        r2c_show_type = 2041,
        r2c_team = 2042,
        r2c_new_2_even = 2043,
        l2c_team = 2044,
        l2c_even = 2045,
        r2c_info = 2046,
        r2c_runscript = 2047,
        l2c_guild_command = 2048,
        r2c_guild_command = 2049,
        l2c_new_2_even = 2050,
        r2c_challenge = 2051,
        r2c_libao = 2052,
        r2c_do_item = 2053,
    }

    private const int CONNECT_TIMEOUT = 5000;
    private const int MAX_PACKET_SIZE = 1 << 20;

    private Socket m_socket = null;
    private byte[] m_recvBuffer = new byte[4096];
    private int m_recvLength = 0;
    private Queue<CG_CmdPacket> m_recvQueue = new Queue<CG_CmdPacket>();
    private Dictionary<short, CmdFunction> m_cmdFunctions = new Dictionary<short, CmdFunction>();
    private bool m_bLogin = false;
    private float m_fLastRecvTime = 0f;

    /// <summary>
    /// Closes any open link first. Returns false when the address is empty, the port is out of
    /// range, or the server does not accept within five seconds.
    /// </summary>
    public virtual bool Connect(string strIP, int iPort)
    {
        Close();

        if (string.IsNullOrEmpty(strIP) || iPort <= 0 || iPort > 65535)
        {
            IcLog.LogWarning(string.Format("{0}: bad address {1}:{2}", GetType().Name, strIP, iPort));
            return false;
        }

        Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
        try
        {
            if (!socket.ConnectAsync(strIP, iPort).Wait(CONNECT_TIMEOUT) || !socket.Connected)
            {
                socket.Close();
                IcLog.LogWarning(string.Format("{0}: connect to {1}:{2} timed out", GetType().Name, strIP, iPort));
                return false;
            }
        }
        catch (Exception ex)
        {
            socket.Close();
            IcLog.LogWarning(string.Format("{0}: connect to {1}:{2} failed: {3}", GetType().Name, strIP, iPort, ex.GetBaseException().Message));
            return false;
        }

        socket.NoDelay = true;
        m_socket = socket;
        m_fLastRecvTime = Time.realtimeSinceStartup;
        return true;
    }

    public CG_CmdPacket BeginWrite()
    {
        return new CG_CmdPacket();
    }

    /// <summary>
    /// Sends the packet as one frame. False when there is no packet or link, or the link fails
    /// (which closes it).
    /// </summary>
    public bool Send(CG_CmdPacket packet)
    {
        if (packet == null || packet.Length == 0 || m_socket == null)
        {
            return false;
        }

        byte[] frame = new byte[4 + packet.Length];
        int length = packet.Length;
        frame[0] = (byte)length;
        frame[1] = (byte)(length >> 8);
        frame[2] = (byte)(length >> 16);
        frame[3] = (byte)(length >> 24);
        packet.CopyTo(frame, 4);

        try
        {
            m_socket.Send(frame);
        }
        catch (Exception ex)
        {
            IcLog.LogWarning(string.Format("{0}: send failed: {1}", GetType().Name, ex.Message));
            OnClose(true);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Send, then, when it went out, the wait overlay for waitType (none for EWaitTypeNone).
    /// </summary>
    public bool SendNew(CG_CmdPacket packet, EWaitType waitType)
    {
        if (!Send(packet))
        {
            return false;
        }
        if (waitType != EWaitType.EWaitTypeNone)
        {
            CGameWorld.GetApp().WaitStart(waitType);
        }
        return true;
    }

    /// <summary>
    /// Milliseconds since the link last received bytes (since it connected, before the first);
    /// 0 without a link.
    /// </summary>
    public int GetTcpRecvDelay()
    {
        if (m_socket == null)
        {
            return 0;
        }
        return (int)((Time.realtimeSinceStartup - m_fLastRecvTime) * 1000f);
    }

    /// <summary>
    /// Packets are taken off the queue before their function runs, so a function that throws loses
    /// only its own packet, and the rest wait for the next call. A function that closes or
    /// reconnects this link drops the packets still queued from the old one.
    /// </summary>
    public void Process()
    {
        if (m_socket != null && Receive())
        {
            SplitPackets();
        }

        while (m_recvQueue.Count > 0)
        {
            CG_CmdPacket packet = m_recvQueue.Dequeue();
            short cmdID = packet.ReadShort();
            CmdFunction func;
            if (!m_cmdFunctions.TryGetValue(cmdID, out func))
            {
                IcLog.LogWarning(string.Format("{0}: no function for command {1}", GetType().Name, cmdID));
                continue;
            }
            if (!func(cmdID, packet))
            {
                IcLog.LogWarning(string.Format("{0}: command {1} failed", GetType().Name, cmdID));
            }
        }
    }

    /// <summary>
    /// Binds every ECmd id to CNetReceiver's function of the same name, found by name so that this
    /// link builds before CNetReceiver does. Without CNetReceiver nothing is bound.
    /// </summary>
    public void RegisterCmdFunction()
    {
        Type receiver = Type.GetType("CNetReceiver");
        if (receiver == null)
        {
            IcLog.LogWarning(string.Format("{0}: CNetReceiver is not in the build, no command functions", GetType().Name));
            return;
        }

        foreach (ECmd cmd in Enum.GetValues(typeof(ECmd)))
        {
            MethodInfo method = receiver.GetMethod("net_" + cmd, BindingFlags.Public | BindingFlags.Static);
            CmdFunction func = method == null ? null : (CmdFunction)Delegate.CreateDelegate(typeof(CmdFunction), method, false);
            if (func == null)
            {
                IcLog.LogError(string.Format("{0}: CNetReceiver.net_{1} is missing", GetType().Name, cmd));
                continue;
            }
            RegisterCmdFunction((short)cmd, func);
        }
    }

    public void RegisterCmdFunction(short cmdID, CmdFunction func)
    {
        m_cmdFunctions[cmdID] = func;
    }

    /// <summary>
    /// Connected while the link is open.
    /// </summary>
    public ENetState GetTcpState()
    {
        return m_socket != null && m_socket.Connected ? ENetState.NET_STATE_CONNECTED : ENetState.NET_STATE_DISCONNECTED;
    }

    /// <summary>
    /// The server has accepted the login on this link (the login answer of its server). The link
    /// stays logged in until it is closed.
    /// </summary>
    public void OnLogin()
    {
        m_bLogin = true;
        IcLog.Log(string.Format("{0}: logged in", GetType().Name));
    }

    public void Close()
    {
        m_bLogin = false;
        if (m_socket != null)
        {
            try
            {
                m_socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            m_socket.Close();
            m_socket = null;
        }
        m_recvLength = 0;
        m_recvQueue.Clear();
    }

    /// <summary>
    /// Ends the link. bNotify reports the loss of a link that was open (the server or the
    /// network dropped it), saying whether it had logged in; callers that close on purpose pass
    /// false.
    /// </summary>
    public virtual void OnClose(bool bNotify = true)
    {
        bool wasOpen = m_socket != null;
        bool wasLogin = m_bLogin;
        Close();
        if (bNotify && wasOpen)
        {
            IcLog.LogWarning(string.Format("{0}: link lost{1}", GetType().Name, wasLogin ? " after login" : " before login"));
        }
    }

    /// <summary>
    /// Reads all bytes that have arrived. False when the link turned out closed.
    /// </summary>
    private bool Receive()
    {
        try
        {
            if (!m_socket.Poll(0, SelectMode.SelectRead))
            {
                return true;
            }

            int available = m_socket.Available;
            if (available == 0)
            {
                OnClose(true);
                return false;
            }

            if (m_recvLength + available > m_recvBuffer.Length)
            {
                Array.Resize(ref m_recvBuffer, Math.Max(m_recvBuffer.Length * 2, m_recvLength + available));
            }

            int count = m_socket.Receive(m_recvBuffer, m_recvLength, available, SocketFlags.None);
            if (count <= 0)
            {
                OnClose(true);
                return false;
            }
            m_recvLength += count;
            m_fLastRecvTime = Time.realtimeSinceStartup;
        }
        catch (Exception ex)
        {
            IcLog.LogWarning(string.Format("{0}: receive failed: {1}", GetType().Name, ex.Message));
            OnClose(true);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Queues each whole frame and keeps a partial one for later. A length below 2 (no command
    /// id) or above MAX_PACKET_SIZE breaks the stream, so the link is closed.
    /// </summary>
    private void SplitPackets()
    {
        int offset = 0;
        while (m_recvLength - offset >= 4)
        {
            int size = m_recvBuffer[offset] | (m_recvBuffer[offset + 1] << 8) | (m_recvBuffer[offset + 2] << 16) | (m_recvBuffer[offset + 3] << 24);
            if (size < 2 || size > MAX_PACKET_SIZE)
            {
                IcLog.LogError(string.Format("{0}: bad packet length {1}", GetType().Name, size));
                OnClose(true);
                return;
            }
            if (m_recvLength - offset - 4 < size)
            {
                break;
            }
            m_recvQueue.Enqueue(new CG_CmdPacket(m_recvBuffer, offset + 4, size));
            offset += 4 + size;
        }

        if (offset > 0)
        {
            Buffer.BlockCopy(m_recvBuffer, offset, m_recvBuffer, 0, m_recvLength - offset);
            m_recvLength -= offset;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the login flow from CGameWorld's side. Each frame it applies CGameWorld's next status by
/// switching the UI to that status's screens; it restarts the login when the account changes, and
/// reconnects when the login link drops. It keeps the account's roles that the login server
/// reports, chooses the role to play, and runs the scripts the server asks for. It sits on
/// CGameWorld's GameObject.
/// </summary>
public class IcGameHandler : MonoBehaviour
{
    /// <summary>
    /// Role choice to the login server: id, the role's place in the account's role list (sbyte).
    /// The login server answers by handing the role over to a map server (r2c_login_chat
    /// eLogin_Have_Map).
    /// </summary>
    private const short CMD_SELECT_ROLE = 1005;

    /// <summary>
    /// The kill report to the map server (IcSceneManager's dungeon command, code 4): id, code
    /// (sbyte), map id (short), monster type id (short), x (short), z (short), kill type (sbyte).
    /// Kill type KILL_BOSS is the dungeon's boss, whose death clears the dungeon: that report is
    /// sent again until the server answers (r2c_dungeon 50 or 51).
    /// </summary>
    private const short CMD_DUNGEON = 1112;
    private const sbyte DUNGEON_KILL = 4;
    private const int KILL_BOSS = 3;

    /// <summary>
    /// Seconds between two sends of the boss kill report while the server has not answered.
    /// </summary>
    private const float DUNGEON_CLEAR_RESEND = 3f;

    /// <summary>
    /// Chat: the private channel needs a target; a channel takes one message per CHAT_INTERVAL
    /// seconds; a message has at most CHAT_MAX_LENGTH characters.
    /// </summary>
    private const int CHAT_CHANNEL_PRIVATE = 3;
    private const float CHAT_INTERVAL = 2f;
    private const int CHAT_MAX_LENGTH = 100;

    /// <summary>
    /// A role of the account, as the login server describes it.
    /// </summary>
    private class stPlayerRole
    {
        public int m_iDataId;
        public string m_strName;
        public int m_iTypeId;
        public int m_iLevel;
    }

    /// <summary>
    /// Set when the server replaces the role's image on the map (a new image after a reconnect),
    /// so the heroes shown are replaced too; cleared when the old image is kept.
    /// </summary>
    public bool m_bReplaceServant = false;

    /// <summary>
    /// The role type whose skills the skill show map shows (IcSceneManager puts a role of it there).
    /// </summary>
    public int m_showSkillRoleType = 0;

    /// <summary>
    /// Set when the player switched the fight role on the fight screen, rather than the game.
    /// </summary>
    public bool m_bSwitchHeroByUI = false;

    private List<stPlayerRole> m_playerRoles = new List<stPlayerRole>();

    /// <summary>
    /// The boss kill report sent again until the map server answers (null: none), and when it goes
    /// out next.
    /// </summary>
    private CG_CmdPacket m_dungeonClearPacket = null;
    private float m_fNextDungeonClearTime = 0f;

    /// <summary>
    /// When each chat channel last sent, by channel.
    /// </summary>
    private Dictionary<int, float> m_chatTimes = new Dictionary<int, float>();

    /// <summary>
    /// False without the UI manager, whose screens it switches.
    /// </summary>
    public bool Init()
    {
        if (CGameWorld.GetUIManager() == null)
        {
            IcLog.LogError("GameHandler needs the UI manager.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Works only once CGameWorld.init is set. Unity also sends Update as a message; a second call
    /// in a frame finds the status already applied and the dungeon report not yet due.
    /// Statuses: account input opens the login screen, login (choosing a role) the role
    /// selection, create role the role creation; play brings back the main screens of the map
    /// the role is on (the map the login answer entered opens them itself once it has loaded).
    /// </summary>
    public void Update()
    {
        CGameWorld app = CGameWorld.GetApp();
        if (app == null || !app.init)
        {
            return;
        }

        SendDungeonClearIfDue();

        EGameStatusType next = app.NextGameStatus;
        if (next == app.CurrentGameStatus)
        {
            return;
        }
        app.CurrentGameStatus = next;

        LorviVanManager ui = CGameWorld.GetUIManager();
        switch (next)
        {
            case EGameStatusType.EGameStatusAccountInput:
                ui.ChangeToLogin();
                // A loading screen shown before the restart stays up until the account input has loaded.
                ui.HideLoading("loginAccountInput");
                break;
            case EGameStatusType.EGameStatusLogin:
                ui.ChangeToSelectRole();
                break;
            case EGameStatusType.EGameStatusCreateRole:
                ui.ChangeToCreateRole();
                break;
            case EGameStatusType.EGameStatusPlay:
                // Without a map yet (a first login) this waits for the map to open its screens.
                ui.ChangeToMain(false);
                break;
        }
    }

    /// <summary>
    /// Plays the role at this place of the account's role list: asks the login server for it,
    /// and remembers the choice for a reconnect. The answer comes as the map server's address.
    /// </summary>
    public void SelectRole(int iIndex)
    {
        CGameWorld app = CGameWorld.GetApp();
        app.m_cachedSelectedRoleIndex = iIndex;

        CG_CmdPacket packet = app.LoginNet.BeginWrite();
        packet.WriteShort(CMD_SELECT_ROLE);
        packet.WriteByte((sbyte)iIndex);
        if (!app.LoginNet.Send(packet))
        {
            IcLog.LogWarning(string.Format("GameHandler: choosing role {0} was not sent.", iIndex));
        }
    }

    /// <summary>
    /// The role the login server has just created (l2c_login_server eLogin_Ok). Packet: int data
    /// id, string name, short role type id, short level. The new role goes first in the list, so
    /// SelectRole(0) plays it. False when the record has no id or the role is listed already.
    /// </summary>
    public bool AddPlayerRole(CG_CmdPacket pPacket)
    {
        stPlayerRole role = new stPlayerRole();
        role.m_iDataId = pPacket.ReadInt();
        role.m_strName = pPacket.ReadString();
        role.m_iTypeId = pPacket.ReadShort();
        role.m_iLevel = pPacket.ReadShort();

        if (role.m_iDataId <= 0 || m_playerRoles.Exists(r => r.m_iDataId == role.m_iDataId))
        {
            IcLog.LogWarning(string.Format("GameHandler: created role {0} not added.", role.m_iDataId));
            return false;
        }
        m_playerRoles.Insert(0, role);
        return true;
    }

    /// <summary>
    /// The role the login server has deleted (l2c_login_server eLogin_Del). Packet: int data id.
    /// False when the role is not in the list.
    /// </summary>
    public bool DeletePlayerRole(CG_CmdPacket pPacket)
    {
        int iDataId = pPacket.ReadInt();
        return m_playerRoles.RemoveAll(r => r.m_iDataId == iDataId) > 0;
    }

    /// <summary>
    /// The number of the account's roles the login server has described.
    /// </summary>
    public int GetPlayerRoleCount()
    {
        return m_playerRoles.Count;
    }

    /// <summary>
    /// Empty for a place past the list.
    /// </summary>
    public string GetPlayerRoleName(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_playerRoles.Count ? m_playerRoles[iIndex].m_strName : string.Empty;
    }

    /// <summary>
    /// 0 for a place past the list.
    /// </summary>
    public int GetPlayerRoleLevel(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_playerRoles.Count ? m_playerRoles[iIndex].m_iLevel : 0;
    }

    /// <summary>
    /// Leaves the game for the role selection: tells the map server the role quits to choose
    /// another, clears the per-role data and stops reconnecting. Both links stay open; the role
    /// selection opens on the next Update.
    /// </summary>
    public void LoginSelectAgain()
    {
        LeaveRole(SendRoleQuit.type.SELECT);
        CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusLogin;
    }

    /// <summary>
    /// What both ways out of the game share: the role's data is cleared, reconnecting stops and the
    /// map server is told the role quits, and why.
    /// </summary>
    private void LeaveRole(SendRoleQuit.type why)
    {
        CGameWorld app = CGameWorld.GetApp();
        app.LoginAllOk = false;
        app.m_bReconnect = false;
        app.WaitCloseNow();

        // The managers exist only after Init.
        if (app.init)
        {
            app.ResetGameWorld();
            app.ClearData();
        }

        CG_CmdPacket packet = app.MapNet.BeginWrite();
        if (packet != null)
        {
            packet.WriteShort((short)SendRoleQuit.id);
            packet.WriteByte((sbyte)why);
            app.MapNet.Send(packet);
        }
    }

    /// <summary>
    /// Whether a chat message may go: not empty, not longer than CHAT_MAX_LENGTH, free of the
    /// forbidden words, with a target on the private channel, and not within CHAT_INTERVAL seconds
    /// of the channel's last message. The player is told why it may not.
    /// </summary>
    public bool CheckChat(sbyte channel, string text, string targetName)
    {
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
        {
            return false;
        }
        if (text.Length > CHAT_MAX_LENGTH)
        {
            IcMessageQueue.PushMessage(Language.Get("Error_Chat_TooLong"));
            return false;
        }
        if (channel == CHAT_CHANNEL_PRIVATE && string.IsNullOrEmpty(targetName))
        {
            IcMessageQueue.PushMessage(Language.Get("Error_Chat_NoTarget"));
            return false;
        }
        if (!CForbidChat.CheckForbidChat(text))
        {
            IcMessageQueue.PushMessage(Language.Get("Error_Chat_Forbid"));
            return false;
        }
        float fLast;
        if (m_chatTimes.TryGetValue(channel, out fLast) && Time.realtimeSinceStartup - fLast < CHAT_INTERVAL)
        {
            IcMessageQueue.PushMessage(Language.Get("Error_Chat_TooFast"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends a chat message to the map server in SendChat's form: id (one byte), channel (one
    /// byte), the main role's name, the text, then the target's name (empty but on the private
    /// channel). The lines come back on l2c_chat. A server command ("/additem ...", CGameWorld.ParseText
    /// 0) goes instead the way CGameWorld.HandleSendChatMsg sends it, on its own channel.
    /// </summary>
    public void SendChat(sbyte channel, string text, string targetName)
    {
        if (CGameWorld.GetApp().ParseText(text) == 0)
        {
            CGameWorld.GetApp().HandleSendChatMsg(text);
            m_chatTimes[channel] = Time.realtimeSinceStartup;
            return;
        }
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteByte(global::SendChat.id);
        packet.WriteByte(channel);
        packet.WriteString(CGameWorld.MainRole().GetName());
        packet.WriteString(text);
        packet.WriteString(targetName);
        if (net.Send(packet))
        {
            m_chatTimes[channel] = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Reports a monster the client killed on a dungeon map (layout at CMD_DUNGEON): iPosX and
    /// iPosZ where it fell. A boss kill (iKillType KILL_BOSS) clears the dungeon, so its report is
    /// sent again every DUNGEON_CLEAR_RESEND seconds until the server answers.
    /// </summary>
    public void SendDungeonKillMonster(int iMapId, int iMonsterTypeId, int iPosX, int iPosZ, int iKillType)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(CMD_DUNGEON);
        packet.WriteByte(DUNGEON_KILL);
        packet.WriteShort(iMapId);
        packet.WriteShort(iMonsterTypeId);
        packet.WriteShort(iPosX);
        packet.WriteShort(iPosZ);
        packet.WriteByte(iKillType);
        net.Send(packet);

        if (iKillType == KILL_BOSS)
        {
            m_dungeonClearPacket = packet;
            m_fNextDungeonClearTime = Time.time + DUNGEON_CLEAR_RESEND;
        }
    }

    /// <summary>
    /// The map server has answered the dungeon's boss kill: its report is no longer sent.
    /// </summary>
    public void StopSendDungeonClear()
    {
        m_dungeonClearPacket = null;
        m_fNextDungeonClearTime = 0f;
    }

    /// <summary>
    /// Runs the drama script the server asks for (r2c_runscript). Packet: int data id of the role
    /// the script acts on (0 the main role), short script id, string parameters. The role and the
    /// parameters become the script context.
    /// </summary>
    public void ClientRunScript(CG_CmdPacket pPacket)
    {
        int iRoleId = pPacket.ReadInt();
        int iScriptId = pPacket.ReadShort();
        string strParams = pPacket.ReadString();

        IcRole role = iRoleId == 0 ? CGameWorld.MainRole() : CGameWorld.GetRoleManager().GetRole(iRoleId);
        if (role == null)
        {
            IcLog.LogWarning(string.Format("GameHandler: script {0} for unknown role {1}.", iScriptId, iRoleId));
            return;
        }

        CGameWorld.g_ScriptRole = role;
        CGameWorld.g_ScriptParams = strParams;
        if (!IcCmdParser.instance.Run(iScriptId))
        {
            IcLog.LogWarning(string.Format("GameHandler: script {0} did not start.", iScriptId));
        }
    }

    /// <summary>
    /// Sends the boss kill report again every DUNGEON_CLEAR_RESEND seconds until the map server
    /// answers (StopSendDungeonClear).
    /// </summary>
    private void SendDungeonClearIfDue()
    {
        if (m_dungeonClearPacket == null || Time.time < m_fNextDungeonClearTime)
        {
            return;
        }
        m_fNextDungeonClearTime = Time.time + DUNGEON_CLEAR_RESEND;
        CGameWorld.GetApp().MapNet.Send(m_dungeonClearPacket);
    }

    /// <summary>
    /// Leaves the game for the account input: tells the map server the role quits to log in again,
    /// closes the login link, clears the per-role data and stops reconnecting. The login screen
    /// opens on the next Update.
    /// </summary>
    public void LoginAgain()
    {
        LeaveRole(SendRoleQuit.type.AGAIN);
        CGameWorld app = CGameWorld.GetApp();
        app.LoginNet.OnClose(false);
        app.NextGameStatus = EGameStatusType.EGameStatusAccountInput;
    }

    /// <summary>
    /// CGameWorld calls it every few seconds once fully logged in. When the login link has dropped
    /// it connects again to the login server last used, under the "login again" wait, with
    /// m_bReconnect set so the login answers take the reconnect path.
    /// </summary>
    public void ConnectLoginAgain()
    {
        CGameWorld app = CGameWorld.GetApp();
        if (app.LoginNet.GetTcpState() == ENetState.NET_STATE_CONNECTED)
        {
            return;
        }
        if (string.IsNullOrEmpty(app.m_cachedLoginIP))
        {
            return;
        }

        app.m_bReconnect = true;
        app.WaitStart(EWaitType.EWaitTypeAgainLogin);
        app.ConnectLoginServer(app.m_cachedLoginIP, app.m_cachedLoginPort);
    }
}

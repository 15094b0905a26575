using UnityEngine;

/// <summary>
/// Drives the login flow from CGameWorld's side. Each frame it applies CGameWorld's next status by
/// switching the UI to that status's screens; it restarts the login when the account changes, and
/// reconnects when the login link drops. It sits on CGameWorld's GameObject.
/// </summary>
public class IcGameHandler : MonoBehaviour
{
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
    /// in a frame finds the status already applied.
    /// </summary>
    public void Update()
    {
        CGameWorld app = CGameWorld.GetApp();
        if (app == null || !app.init)
        {
            return;
        }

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
        }
    }

    /// <summary>
    /// Leaves the game for the account input: tells the map server the role quits to log in again,
    /// closes the login link, clears the per-role data and stops reconnecting. The login screen
    /// opens on the next Update.
    /// </summary>
    public void LoginAgain()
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
            packet.WriteByte((sbyte)SendRoleQuit.type.AGAIN);
            app.MapNet.Send(packet);
        }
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

/// <summary>
/// The link to the login server. Connecting sends the login request with the account that
/// CGameWorld holds; the server answers with the login result (r2c_login_chat).
/// </summary>
public class CLoginNet : CNet
{
    /// <summary>
    /// Login request: id, login type (sbyte), user name, password, server id (int), app version.
    /// </summary>
    private const short CMD_LOGIN = 1001;

    public override bool Connect(string strIP, int iPort)
    {
        if (!base.Connect(strIP, iPort))
        {
            return false;
        }

        CGameWorld app = CGameWorld.GetApp();
        if (app == null)
        {
            IcLog.LogWarning("CLoginNet: no CGameWorld, login request not sent");
            return true;
        }

        CG_CmdPacket packet = BeginWrite();
        packet.WriteShort(CMD_LOGIN);
        packet.WriteByte(app.LoginType);
        packet.WriteString(app.UserName);
        packet.WriteString(app.UserPwd);
        packet.WriteInt(app.ServerId);
        packet.WriteString(app.appVersion);
        return Send(packet);
    }

    /// <summary>
    /// Logs in again with the same account after the login server turned it away as full:
    /// connects again to the login server last used, which sends the login request again, under
    /// the login wait. Nothing happens when no login server has been reached yet.
    /// </summary>
    public void LoginAgain()
    {
        CGameWorld app = CGameWorld.GetApp();
        if (string.IsNullOrEmpty(app.m_cachedLoginIP))
        {
            IcLog.LogWarning("CLoginNet: no login server to log in to again");
            return;
        }

        if (app.ConnectLoginServer(app.m_cachedLoginIP, app.m_cachedLoginPort))
        {
            app.WaitStart(EWaitType.EWaitTypeLogin);
        }
    }
}

/// <summary>
/// The link to the login server. Connecting sends the login request with the account that
/// CGameWorld holds; the server answers with the login result.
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
}

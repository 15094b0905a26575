/// <summary>
/// The link to the map (scene) server that the login server names once a role is chosen
/// (r2c_login_chat eLogin_Have_Map). Connecting sends the map login with the role and the key the
/// login server gave; the map server answers with r2c_login_ret.
/// </summary>
public class CMapNet : CNet
{
    /// <summary>
    /// Map login: id, the role's data id (int), the key (int).
    /// </summary>
    private const short CMD_MAP_LOGIN = 1003;

    /// <summary>
    /// The data id of the role the login server handed over to the map server.
    /// </summary>
    public int DataId { get; set; }

    /// <summary>
    /// The key the login server gave with its login answer; the map server checks it against the
    /// role.
    /// </summary>
    public int NewPwd { get; set; }

    public override bool Connect(string strIP, int iPort)
    {
        if (!base.Connect(strIP, iPort))
        {
            return false;
        }

        CG_CmdPacket packet = BeginWrite();
        packet.WriteShort(CMD_MAP_LOGIN);
        packet.WriteInt(DataId);
        packet.WriteInt(NewPwd);
        return Send(packet);
    }
}

/// <summary>
/// Cross-server PK (kuafu) and realm war: the players the current role can challenge, which the
/// login server lists on request.
/// </summary>
public class IcPkDataManage
{
    /// <summary>
    /// The login server's event request, as CGameWorld.LookPaiHang sends it: short id, signed byte
    /// event, then the event's words.
    /// </summary>
    const short CMD_EVEN = 1102;

    public IcPkDataManage()
    {
    }

    /// <summary>
    /// Asks for the PK list of event iCmd (-74 the realm-war and cross-server rankings, -73 the
    /// famous players); iType 1 for the realm war, 0 for cross-server. The list comes back under
    /// the same event.
    /// </summary>
    public void SendUpdateCanPKPlayer(int iType, int iCmd)
    {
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
        cmd.WriteByte((sbyte)iCmd);
        cmd.WriteByte((sbyte)iType);
        net.Send(cmd);
    }
}

/// <summary>
/// Looks at another player's role (a name clicked in the chat): SetRole asks the server for the
/// player's snapshot, which r2c_even ERE_INFO_START brings (IcLookPlayerData.LoadData).
/// </summary>
public class LorviVanRoleInfo
{
    /// <summary>
    /// The event command (answered by r2c_even with the same code).
    /// </summary>
    private const short CMD_EVEN = 1030;

    /// <summary>
    /// Asks for the snapshot of the player with data id iDataId (named strName): short CMD_EVEN,
    /// sbyte Command.ERE_INFO_START, int data id. False when nothing was sent.
    /// </summary>
    public bool SetRole(int iDataId, string strName)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet != null ? pNet.BeginWrite() : null;
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteShort(CMD_EVEN);
        pPacket.WriteByte((sbyte)Command.ERE_INFO_START);
        pPacket.WriteInt(iDataId);
        return pNet.Send(pPacket);
    }
}

/// <summary>
/// A player on the current role's friend list or black list, as the login server lists it.
/// </summary>
public class IcFriendData
{
    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iLevel;
    public bool m_bOnline;

    /// <summary>
    /// Packet: int data id, string name, short level, signed byte online 0/1.
    /// </summary>
    public void ReadCmd(CG_CmdPacket pPacket)
    {
        m_iDataId = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_iLevel = pPacket.ReadShort();
        m_bOnline = pPacket.ReadSByte() != 0;
    }
}

/// <summary>
/// A player in a big boss team, as the login server lists it: data id, name, level, fighting
/// power and the type id of the hero shown for the player.
/// </summary>
public class CBigBossPlayer
{
    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iLvl;
    public int m_iZhanLi;
    public int m_iTypeId;

    /// <summary>
    /// Packet: int data id, string name, short level, int fighting power, int hero type id.
    /// </summary>
    public void ReadCmd(CG_CmdPacket pPacket)
    {
        m_iDataId = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_iLvl = pPacket.ReadShort();
        m_iZhanLi = pPacket.ReadInt();
        m_iTypeId = pPacket.ReadInt();
    }
}

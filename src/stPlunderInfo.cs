/// <summary>
/// A player the current role can plunder (lueduo) for a debris: data id, name, level, the type id
/// of the player's hero, and its place in the list the server sent (m_iIndex, from 0).
/// </summary>
public class stPlunderInfo
{
    public int m_iIndex;
    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iLvl;
    public int m_iTypeId;

    /// <summary>
    /// Packet: int data id, string name, short level, int hero type id.
    /// </summary>
    public void ReadCmd(CG_CmdPacket pPacket)
    {
        m_iDataId = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_iLvl = pPacket.ReadShort();
        m_iTypeId = pPacket.ReadInt();
    }
}

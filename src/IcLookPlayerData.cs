using System.Collections.Generic;

/// <summary>
/// Another player the current role looks at: the snapshot the server sends on request (r2c_even
/// ERE_INFO_START).
/// </summary>
public class IcLookPlayerData
{
    private int m_iDataId = 0;
    private string m_strName = string.Empty;
    private int m_iLevel = 0;
    private List<int> m_oServantTypeIds = new List<int>();

    public IcLookPlayerData()
    {
    }

    public void Clear()
    {
        m_iDataId = 0;
        m_strName = string.Empty;
        m_iLevel = 0;
        m_oServantTypeIds.Clear();
    }

    /// <summary>
    /// Packet: int data id, string name, short level, signed byte count, then count x int hero type
    /// id (the player's heroes). Replaces the last snapshot.
    /// </summary>
    public void LoadData(CG_CmdPacket pPacket)
    {
        Clear();
        m_iDataId = pPacket.ReadInt();
        m_strName = pPacket.ReadString();
        m_iLevel = pPacket.ReadShort();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            m_oServantTypeIds.Add(pPacket.ReadInt());
        }
    }
}

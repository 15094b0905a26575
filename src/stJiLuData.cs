/// <summary>
/// One arena fight of the current role's record (jilu): won or lost, how its rank changed, the
/// opponent (name, level, hero type id) and the server time of the fight.
/// </summary>
public class stJiLuData
{
    public bool m_bWin;
    public int m_iChangeNum;
    public string m_szName = string.Empty;
    public int m_iTarLevel;
    public int m_iTarTypeId;
    public int m_iTime;

    /// <summary>
    /// Packet: signed byte 1 won / 0 lost, int rank change (positive: places gained), string
    /// opponent's name, short opponent's level, int opponent's hero type id, int server time.
    /// </summary>
    public void ReadCmd(CG_CmdPacket pPacket)
    {
        m_bWin = pPacket.ReadSByte() == 1;
        m_iChangeNum = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_iTarLevel = pPacket.ReadShort();
        m_iTarTypeId = pPacket.ReadInt();
        m_iTime = pPacket.ReadInt();
    }
}

/// <summary>
/// One row of a ranking list, as the server sends it.
/// </summary>
public class CRankData
{
    public string m_szName = string.Empty;
    public string m_szGuildName = string.Empty;
    public int m_iTypeId = 0;
    public int m_iLvl = 0;
    public int m_iExp = 0;
    public int m_iZhanLi = 0;
    public int m_iShiLian = 0;
    public int m_iShengDian = 0;
    public int m_iPvPWinNum = 0;

    /// <summary>
    /// Name, guild name, type id, level, exp, power, trial floor, shengdian (numbers as int).
    /// </summary>
    public void ReadInfo(CG_CmdPacket pPacket)
    {
        m_szName = pPacket.ReadString();
        m_szGuildName = pPacket.ReadString();
        m_iTypeId = pPacket.ReadInt();
        m_iLvl = pPacket.ReadInt();
        m_iExp = pPacket.ReadInt();
        m_iZhanLi = pPacket.ReadInt();
        m_iShiLian = pPacket.ReadInt();
        m_iShengDian = pPacket.ReadInt();
    }

    /// <summary>
    /// Name, guild name, type id, level, power, arena wins (numbers as int).
    /// </summary>
    public void ReadPvpInfo(CG_CmdPacket pPacket)
    {
        m_szName = pPacket.ReadString();
        m_szGuildName = pPacket.ReadString();
        m_iTypeId = pPacket.ReadInt();
        m_iLvl = pPacket.ReadInt();
        m_iZhanLi = pPacket.ReadInt();
        m_iPvPWinNum = pPacket.ReadInt();
    }
}

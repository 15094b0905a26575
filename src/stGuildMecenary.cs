/// <summary>
/// A hero a guild member lends the guild as a mercenary (yongbing), which other members can hire:
/// the hero (data id, type id, level, fighting power), its owner, how often it was hired and the
/// gold it earned its owner.
/// </summary>
public class stGuildMecenary
{
    public int m_iDataId;
    public int m_iTypeId;
    public int m_iLevel;
    public int m_iZhanLi;
    public int m_iOwnerId;
    public string m_szOwnerName = string.Empty;
    public int m_iHireNum;
    public int m_iGold;

    /// <summary>
    /// Packet: int hero data id, int hero type id, short level, int fighting power, int owner data
    /// id, string owner name, short times hired, int gold earned.
    /// </summary>
    public void ReadCmd(CG_CmdPacket pPacket)
    {
        m_iDataId = pPacket.ReadInt();
        m_iTypeId = pPacket.ReadInt();
        m_iLevel = pPacket.ReadShort();
        m_iZhanLi = pPacket.ReadInt();
        m_iOwnerId = pPacket.ReadInt();
        m_szOwnerName = pPacket.ReadString();
        m_iHireNum = pPacket.ReadShort();
        m_iGold = pPacket.ReadInt();
    }
}

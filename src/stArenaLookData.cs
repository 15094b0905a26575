/// <summary>
/// An arena player's details, as the look window shows them: the challenger's words (stArenaData)
/// plus wins, guild and the three heroes of the player's line-up (display roles; null for an empty
/// place).
/// </summary>
public class stArenaLookData
{
    public const int MAX_SERVANT = 3;

    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iLevel;
    public int m_iRank;
    public int m_iWinNum;
    public int m_iZhanLi;
    public int m_iTypeId;
    public string m_szGuildName = string.Empty;
    public IcRole[] m_oServant = new IcRole[MAX_SERVANT];

    /// <summary>
    /// Packet: int data id, string name, short level, int rank, int wins, int fighting power, int
    /// hero type id, string guild name (empty for none), signed byte heroes (at most 3), heroes x
    /// (int hero type id, short level).
    /// </summary>
    public void ReadInfo(CG_CmdPacket pPacket)
    {
        m_iDataId = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_iLevel = pPacket.ReadShort();
        m_iRank = pPacket.ReadInt();
        m_iWinNum = pPacket.ReadInt();
        m_iZhanLi = pPacket.ReadInt();
        m_iTypeId = pPacket.ReadInt();
        m_szGuildName = pPacket.ReadString();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iTypeId = pPacket.ReadInt();
            int iLevel = pPacket.ReadShort();
            if (i >= MAX_SERVANT)
            {
                continue;
            }
            IcRole role = CGameWorld.GetRoleManager().CreateRole(iTypeId, 0, false, false, false);
            if (role != null)
            {
                role.SetAttr(CRoleDefine.ATTR_LEVEL, iLevel);
                m_oServant[i] = role;
            }
        }
    }
}

using System.Collections.Generic;

/// <summary>
/// Guilds: the level table (experience to the next level, member cap), and what the login server
/// told the current role: its own guild and the guild list it last asked for.
/// </summary>
public class IcGuildDataManage
{
    /// <summary>
    /// Guild request to the login server: short CMD_GUILD, signed byte operation, then its words.
    /// </summary>
    const short CMD_GUILD = 1103;
    const sbyte GUILD_REQUEST_LIST = 1;

    private class stGuildLevel
    {
        public int m_iNeedExe;
        public int m_iMaxMember;
    }

    /// <summary>
    /// Indexed by guild level minus 1.
    /// </summary>
    private List<stGuildLevel> m_oGuildLevel = new List<stGuildLevel>();

    private int m_iMyGuildId = 0;
    private List<int> m_oRequestGuildIds = new List<int>();
    /// <summary>
    /// In rank order, as the server listed them.
    /// </summary>
    private List<stGuildData> m_oGuildList = new List<stGuildData>();

    public IcGuildDataManage()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/guild: one row per level from 1 in order, the level, experience to
    /// the next level, member cap.
    /// </summary>
    public bool Load()
    {
        m_oGuildLevel.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/guild", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        for (int i = 0; i < iCount; ++i)
        {
            int iLevel = 0;
            stGuildLevel data = new stGuildLevel();
            if (!p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) || iLevel != i + 1
                || !p.TextGetInt(out data.m_iNeedExe, IcCSVFile.NEXTWORD) || data.m_iNeedExe < 0
                || !p.TextGetInt(out data.m_iMaxMember, IcCSVFile.NEXTWORD) || data.m_iMaxMember < 1)
            {
                return false;
            }
            m_oGuildLevel.Add(data);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Asks for iCount guilds from rank iStart on, whose name holds strName (all when empty). The
    /// list arrives as the guild command's request-list answer.
    /// </summary>
    public bool LookAllGuilds(string strName, int iStart, int iCount)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net == null)
        {
            return false;
        }

        CG_CmdPacket cmd = net.BeginWrite();
        if (cmd == null)
        {
            return false;
        }

        cmd.WriteShort(CMD_GUILD);
        cmd.WriteByte(GUILD_REQUEST_LIST);
        cmd.WriteString(strName ?? string.Empty);
        cmd.WriteShort((short)iStart);
        cmd.WriteShort((short)iCount);
        return net.Send(cmd);
    }

    public List<stGuildData> GetGuildList()
    {
        return m_oGuildList;
    }

    public void Clear()
    {
        m_iMyGuildId = 0;
        m_oRequestGuildIds.Clear();
        m_oGuildList.Clear();
    }
}

using System.Collections.Generic;

/// <summary>
/// The privileges text of each VIP level: a heading line, then one line per privilege.
/// </summary>
public class IcVipConfig
{
    private List<List<string>> m_oVipContents = new List<List<string>>();

    public IcVipConfig()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/vip: one row per VIP level from 0 in order, the level, then the
    /// heading and privilege lines of that level (at least the heading).
    /// </summary>
    public bool Load()
    {
        m_oVipContents.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/vip", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        for (int i = 0; i < iCount; ++i)
        {
            int iLevel = 0;
            if (!p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) || iLevel != i)
            {
                return false;
            }

            List<string> contents = new List<string>();
            string line;
            while (p.TextGetString(out line, IcCSVFile.NEXTWORD))
            {
                contents.Add(line);
            }
            if (contents.Count < 1)
            {
                return false;
            }

            m_oVipContents.Add(contents);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// The heading and privilege lines of the VIP level; false (and null) for a level the table
    /// does not hold.
    /// </summary>
    public bool GetVipContents(int iVipLevel, out List<string> contents)
    {
        contents = null;
        if (iVipLevel < 0 || iVipLevel >= m_oVipContents.Count)
            return false;
        contents = new List<string>(m_oVipContents[iVipLevel]);
        return true;
    }
}

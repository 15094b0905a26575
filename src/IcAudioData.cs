using System.Collections.Generic;

/// <summary>
/// The sound table: each sound's name and the path of its clip under Resources. Read from
/// otherdata/attrres/sound, rows of name, path.
/// </summary>
public static class IcAudioData
{
    private static readonly Dictionary<string, string> g_pSounds = new Dictionary<string, string>();

    /// <summary>
    /// Replaces the table; a missing or malformed table leaves it empty and returns false.
    /// </summary>
    public static bool LoadAll()
    {
        g_pSounds.Clear();
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/sound", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            string szName;
            string szPath;
            if (!p.TextGetString(out szName, IcCSVFile.NEXTWORD) || !p.TextGetString(out szPath, IcCSVFile.NEXTWORD)
                || szName.Length == 0 || szPath.Length == 0 || g_pSounds.ContainsKey(szName))
            {
                g_pSounds.Clear();
                return false;
            }
            g_pSounds[szName] = szPath;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// The clip path of the named sound (e.g. "qiang01" gives "sound/ui/qiang01"); null, with a
    /// warning, for a name the table does not hold.
    /// </summary>
    public static string Query(string szName)
    {
        string szPath;
        if (szName == null || !g_pSounds.TryGetValue(szName, out szPath))
        {
            IcLog.LogWarning(string.Format("sound table: no sound named {0}", szName));
            return null;
        }
        return szPath;
    }
}

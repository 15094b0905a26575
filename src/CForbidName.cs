using System.Collections.Generic;

/// <summary>
/// Words a role name may not contain. Read from otherdata/attrres/forbidname, one word a row.
/// </summary>
public static class CForbidName
{
    private static readonly List<string> g_pWords = new List<string>();

    /// <summary>
    /// Replaces the list; a missing or malformed table leaves it empty and returns false.
    /// </summary>
    public static bool InitAll()
    {
        return CForbidChat.LoadWords("otherdata/attrres/forbidname", g_pWords);
    }

    /// <summary>
    /// True when the name holds none of the forbidden words (letter case ignored).
    /// </summary>
    public static bool CheckForbidName(string szName)
    {
        if (string.IsNullOrEmpty(szName))
            return false;
        foreach (string szWord in g_pWords)
        {
            if (szName.IndexOf(szWord, System.StringComparison.OrdinalIgnoreCase) >= 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// True when the name is made only of letters, digits and Chinese characters (no spaces,
    /// punctuation or symbols).
    /// </summary>
    public static bool CheckNameOk(string szName)
    {
        if (string.IsNullOrEmpty(szName))
            return false;
        foreach (char c in szName)
        {
            bool ok = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || (c >= '\u4e00' && c <= '\u9fa5');
            if (!ok)
                return false;
        }
        return true;
    }
}

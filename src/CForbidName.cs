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
}

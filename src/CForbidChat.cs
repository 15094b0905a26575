using System.Collections.Generic;

/// <summary>
/// Words a chat message may not contain. Read from otherdata/attrres/forbidchat, one word a row.
/// </summary>
public static class CForbidChat
{
    private static readonly List<string> g_pWords = new List<string>();

    /// <summary>
    /// Replaces the list; a missing or malformed table leaves it empty and returns false.
    /// </summary>
    public static bool InitAll()
    {
        return LoadWords("otherdata/attrres/forbidchat", g_pWords);
    }

    /// <summary>
    /// False when the text holds a forbidden word (any case).
    /// </summary>
    public static bool CheckForbidChat(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return true;
        }
        foreach (string word in g_pWords)
        {
            if (text.IndexOf(word, System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Reads a word table ("yinku,count", then one word a row) into pWords.
    /// </summary>
    internal static bool LoadWords(string szPath, List<string> pWords)
    {
        pWords.Clear();
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable(szPath, out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            string szWord;
            if (!p.TextGetString(out szWord, IcCSVFile.NEXTWORD) || szWord.Length == 0)
            {
                pWords.Clear();
                return false;
            }
            pWords.Add(szWord);
            p.NextLine();
        }
        return true;
    }
}

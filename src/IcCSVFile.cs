using System.Collections.Generic;

/// <summary>
/// Reads a config table word by word. A table is text with one row a line and its words separated by
/// commas (or tabs); blank lines are skipped and each word is trimmed. A cursor stands on one word;
/// every read takes that word and then moves either to the next word of the row (NEXTWORD) or to the
/// first word of the next row (NEXTLINE). A read past the end of a row or of the table fails.
/// </summary>
public class IcCSVFile
{
    public const int NEXTWORD = 0;
    public const int NEXTLINE = 1;

    private readonly List<string[]> m_rows = new List<string[]>();
    private int m_row;
    private int m_word;

    public IcCSVFile(string text)
    {
        if (text == null)
            return;
        foreach (string line in text.Replace("\r", "").Split('\n'))
        {
            if (line.Trim().Length == 0)
                continue;
            string[] words = line.Split(',', '\t');
            for (int i = 0; i < words.Length; ++i)
                words[i] = words[i].Trim();
            m_rows.Add(words);
        }
    }

    /// <summary>
    /// Searches from the cursor, row by row, for a word equal to key, and moves past it by mode.
    /// </summary>
    public bool SkipToKeyWord(string key, int mode)
    {
        for (int r = m_row; r < m_rows.Count; ++r)
        {
            for (int w = (r == m_row ? m_word : 0); w < m_rows[r].Length; ++w)
            {
                if (m_rows[r][w] == key)
                {
                    m_row = r;
                    m_word = w;
                    Advance(mode);
                    return true;
                }
            }
        }
        return false;
    }

    public bool TextGetString(out string value, int mode)
    {
        value = string.Empty;
        if (m_row >= m_rows.Count || m_word >= m_rows[m_row].Length)
            return false;
        value = m_rows[m_row][m_word];
        Advance(mode);
        return true;
    }

    public bool TextGetInt(out int value, int mode)
    {
        value = 0;
        string word;
        if (!Peek(out word) || !int.TryParse(word, out value))
            return false;
        Advance(mode);
        return true;
    }

    public bool TextGetFloat(out float value, int mode)
    {
        value = 0f;
        string word;
        if (!Peek(out word) || !float.TryParse(word, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            return false;
        Advance(mode);
        return true;
    }

    /// <summary>
    /// Moves to the first word of the next row.
    /// </summary>
    public void NextLine()
    {
        Advance(NEXTLINE);
    }

    private bool Peek(out string word)
    {
        word = null;
        if (m_row >= m_rows.Count || m_word >= m_rows[m_row].Length)
            return false;
        word = m_rows[m_row][m_word];
        return true;
    }

    private void Advance(int mode)
    {
        if (mode == NEXTLINE)
        {
            ++m_row;
            m_word = 0;
        }
        else
        {
            ++m_word;
        }
    }
}

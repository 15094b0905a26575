using System;
using System.Collections.Generic;

/// <summary>
/// The drama scripts of the command table, each a chain of statements, by script id.
/// </summary>
public class IcCmdDatabase
{
    public static readonly IcCmdDatabase instance = new IcCmdDatabase();

    private Dictionary<int, IcStatement> m_oScripts = new Dictionary<int, IcStatement>();

    private IcCmdDatabase()
    {
    }

    /// <summary>
    /// Reads the command table: script id, command (an EVocabulary name), then the command's words.
    /// Rows of one script follow each other in the order they run. A speech (SERIFOFSPEAK) has the
    /// speaker's creature type id (0 for the script role) and the line.
    /// </summary>
    public bool Load(string path)
    {
        m_oScripts.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable(path, out iCount);
        if (p == null) return false;
        Dictionary<int, IcStatement> lastOfScript = new Dictionary<int, IcStatement>();
        for (int i = 0; i < iCount; ++i)
        {
            int iScriptId = 0;
            string strCmd;
            EVocabulary semantic;
            if (!p.TextGetInt(out iScriptId, IcCSVFile.NEXTWORD)
                || !p.TextGetString(out strCmd, IcCSVFile.NEXTWORD)
                || !Enum.TryParse(strCmd, out semantic) || !Enum.IsDefined(typeof(EVocabulary), semantic))
            {
                IcLog.LogError(string.Format("{0}: bad command on data row {1}", path, i + 1));
                return false;
            }

            List<string> args = new List<string>();
            string word;
            while (p.TextGetString(out word, IcCSVFile.NEXTWORD))
            {
                args.Add(word);
            }

            int iSpeaker = 0;
            if (semantic == EVocabulary.SERIFOFSPEAK && (args.Count < 2 || !int.TryParse(args[0], out iSpeaker)))
            {
                IcLog.LogError(string.Format("{0}: speech without speaker and line on data row {1}", path, i + 1));
                return false;
            }

            IcStatement statement = new IcStatement();
            statement.semantic = semantic;
            statement.args = args.ToArray();

            IcStatement last = null;
            if (lastOfScript.TryGetValue(iScriptId, out last))
            {
                last.next = statement;
            }
            else
            {
                m_oScripts.Add(iScriptId, statement);
            }
            lastOfScript[iScriptId] = statement;

            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// The first statement of the script, or null when there is no such script.
    /// </summary>
    public IcStatement GetScript(int iScriptId)
    {
        IcStatement first = null;
        m_oScripts.TryGetValue(iScriptId, out first);
        return first;
    }
}

/// <summary>
/// Runs a drama script from IcCmdDatabase statement by statement. A speech shows its line and
/// pauses the script; CGameWorld.ClickOnDrama clears pause, and the script goes on at once from
/// the next statement. running stays true until the last statement is done. While a drama runs the
/// map window is hidden; ClickOnDrama shows it again once the drama has ended.
/// </summary>
public class IcCmdParser
{
    public static readonly IcCmdParser instance = new IcCmdParser();

    private bool m_bPause = false;

    public bool running { get; private set; }

    /// <summary>
    /// The statement run last: while paused, the speech on screen.
    /// </summary>
    public IcStatement currentStatement { get; private set; }

    public bool pause
    {
        get
        {
            return m_bPause;
        }

        set
        {
            bool bResume = m_bPause && !value;
            m_bPause = value;
            if (bResume && running)
            {
                Execute(currentStatement == null ? null : currentStatement.next);
            }
        }
    }

    private IcCmdParser()
    {
    }

    /// <summary>
    /// Starts a script unless a drama already runs or there is no such script. A script without
    /// speech ends within this call.
    /// </summary>
    public bool Run(int iScriptId)
    {
        if (running || m_bPause)
        {
            return false;
        }

        IcStatement first = IcCmdDatabase.instance.GetScript(iScriptId);
        if (first == null)
        {
            return false;
        }

        running = true;
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        Execute(first);

        if (!running)
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }
        return true;
    }

    /// <summary>
    /// Runs from statement on until a speech pauses the script or the script ends.
    /// </summary>
    private void Execute(IcStatement statement)
    {
        for (; statement != null; statement = statement.next)
        {
            currentStatement = statement;

            if (statement.semantic == EVocabulary.SERIFOFSPEAK)
            {
                IcDemoUIManage.Instance.ShowSpeak(GetSpeakerName(int.Parse(statement.args[0])), statement.args[1]);
                m_bPause = true;
                return;
            }
        }

        currentStatement = null;
        running = false;
    }

    /// <summary>
    /// Speaker 0 is the script role (CGameWorld.g_ScriptRole); any other id is a creature type.
    /// </summary>
    private string GetSpeakerName(int iSpeaker)
    {
        if (iSpeaker == 0)
        {
            return CGameWorld.g_ScriptRole == null ? string.Empty : CGameWorld.g_ScriptRole.GetName();
        }

        IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(iSpeaker);
        return info == null ? string.Empty : info.GetName();
    }
}

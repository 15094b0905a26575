/// <summary>
/// Opens and closes the drama dialog window, and holds the line it shows.
/// </summary>
public class IcDemoUIManage
{
    private static IcDemoUIManage s_instance;

    public static IcDemoUIManage Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new IcDemoUIManage();
            return s_instance;
        }
    }

    public string Speaker { get; private set; }
    public string Line { get; private set; }

    /// <summary>
    /// Opens the dialog (or keeps it open) and types out the speaker's line.
    /// </summary>
    public void ShowSpeak(string speaker, string line)
    {
        Speaker = speaker ?? string.Empty;
        Line = line ?? string.Empty;
        CGameWorld.GetUIManager().AddWindow(LorviVanDefine.DEMO_PANEL);
        IcDemoPanel panel = IcCommonUIManager.Instance.DemoPanel;
        if (panel != null)
            panel.Show(Speaker, Line);
    }

    public void Close()
    {
        CGameWorld.GetUIManager().RemoveWindow(LorviVanDefine.DEMO_PANEL);
    }
}

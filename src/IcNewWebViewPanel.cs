/// <summary>
/// The web page panel the role info window opens (the game's page, its forum): the first commit's
/// IcWebviewPanel, given its page as weburl.
/// </summary>
public class IcNewWebViewPanel : IcWebviewPanel
{
    /// <summary>
    /// The page shown; setting it loads it (ShowWebUrl).
    /// </summary>
    public string weburl
    {
        set { ShowWebUrl(value); }
    }
}

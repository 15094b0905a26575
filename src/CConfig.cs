/// <summary>
/// One release configuration: its version numbers, its area on the web services and the address
/// pattern of its files ({0} is the file name).
/// </summary>
public class CConfig
{
    public int m_iGameBigCopy;
    public int m_iGameCopyRight;
    public int m_iGameSmallCopy;
    public string m_strDesc = string.Empty;
    public string m_strUrlArea = string.Empty;
    public string m_strUrlHead = string.Empty;
    /// <summary>
    /// The notice type the announcement page of this release shows.
    /// </summary>
    public int m_iNoticeId;
    /// <summary>
    /// The key this release signs gift-code requests with.
    /// </summary>
    public string m_strSiteKey = string.Empty;
}

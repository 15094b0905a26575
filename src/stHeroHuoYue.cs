/// <summary>
/// One task of the hero activity (a row of the herohuoyue table): its type, the times it must be
/// done, how many of the featured hero's debris it awards, and its text.
/// </summary>
public class stHeroHuoYue
{
    /// <summary>
    /// The task's type id; written as one signed byte when its award is claimed.
    /// </summary>
    public int m_eType;
    public int m_iNeedCount;
    public int m_iAwardCount;
    /// <summary>
    /// The task's text, from the "heroHuoYue" sheet keyed by the task type (read each time, so a
    /// language switch shows at once).
    /// </summary>
    public string m_szDesc
    {
        get { return Language.Get(m_eType.ToString(), "heroHuoYue"); }
    }
}

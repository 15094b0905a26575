/// <summary>
/// The current role's progress on one hero activity task, as the server sends it: the times done
/// and whether the award is taken.
/// </summary>
public class stHeroHuoYueInfo
{
    public int m_iFinishedCount;
    public bool m_bIsAward;
}

using System.Collections.Generic;

/// <summary>
/// Teams for the big boss fights: the boss the current role signed up for and the data ids of the
/// players in its team. The server's team packets come through here.
/// </summary>
public class IcTeamManager
{
    private int m_iNowBigBossId = 0;
    private List<int> m_oTeamDataIds = new List<int>();

    public IcTeamManager()
    {
    }

    /// <summary>
    /// Starts with no sign-up; it reads no table, so it cannot fail.
    /// </summary>
    public bool InitAll()
    {
        m_iNowBigBossId = 0;
        m_oTeamDataIds.Clear();
        return true;
    }
}

using System.Collections.Generic;

/// <summary>
/// Fights the server runs: the ids of the fights the current role watches, and whether one is
/// being shown now. The server's fight packets (skills, hp changes, kills) come through here.
/// </summary>
public class IcFightManager
{
    private List<int> m_oSeeFightIds = new List<int>();
    private bool m_bSeeing = false;

    public IcFightManager()
    {
    }

    /// <summary>
    /// Starts with no fight watched; it reads no table, so it cannot fail.
    /// </summary>
    public bool InitAll()
    {
        m_oSeeFightIds.Clear();
        m_bSeeing = false;
        return true;
    }
}

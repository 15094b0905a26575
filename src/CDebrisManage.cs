using System.Collections.Generic;

/// <summary>
/// The player's debris (fragment) counts by item id; cleared when the player changes role.
/// </summary>
public class CDebrisManage
{
    private readonly Dictionary<int, int> m_pDebris = new Dictionary<int, int>();

    public void ClearAllDebris()
    {
        m_pDebris.Clear();
    }
}

/// <summary>
/// Auto-fight: the servant the player lets fight by itself (its AI picks targets and skills).
/// CGameWorld creates it at the end of Init and updates it every frame.
/// </summary>
public class IcAutoSystem
{
    /// <summary>
    /// The servant auto-fight drives; null while the player fights by hand. The fight screen sets
    /// it.
    /// </summary>
    private IcRole m_pCurrentServant = null;

    /// <summary>
    /// Lets go of a servant that has left the scene or died.
    /// </summary>
    public void Update()
    {
        if (m_pCurrentServant != null && (!m_pCurrentServant.IsExist() || !m_pCurrentServant.IsAlive()))
        {
            m_pCurrentServant = null;
        }
    }

    /// <summary>
    /// The auto-fight servant when it is pRole; null when pRole fights by hand.
    /// </summary>
    public IcRole GetData(IcRole pRole)
    {
        if (pRole == null || pRole != m_pCurrentServant)
        {
            return null;
        }
        return m_pCurrentServant;
    }

    /// <summary>
    /// True while auto-fight drives no servant.
    /// </summary>
    public bool IsEmpty()
    {
        return m_pCurrentServant == null;
    }

    /// <summary>
    /// Lets auto-fight drive pRole (null: the player fights by hand again). With bStopMove the role
    /// first stops where it stands. False when pRole is null, gone or dead.
    /// </summary>
    public bool SetCurrentServant(IcRole pRole, bool bStopMove)
    {
        if (pRole == null || !pRole.IsExist() || !pRole.IsAlive())
        {
            m_pCurrentServant = null;
            return false;
        }
        if (bStopMove)
        {
            pRole.StopMove();
        }
        m_pCurrentServant = pRole;
        return true;
    }
}

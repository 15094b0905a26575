/// <summary>
/// The player's state saved before a fight (IcCommonUIManager.SaveOldFightData), so that the
/// settlement screens can show what the fight gave: the gold then, and the level and experience of
/// each of the three heroes of the line-up, by line-up slot.
/// </summary>
public class stOldFightData
{
    public const int MAX_ROLE = 3;

    /// <summary>
    /// A hero's level and experience before the fight.
    /// </summary>
    public struct stOldRole
    {
        public int Lvl;
        public int Exp;
    }

    public int m_iOldGold = 0;
    public stOldRole[] m_oRoles = new stOldRole[MAX_ROLE];
}

/// <summary>
/// One side of a weekly challenge: the player's name and level and the heroes picked for the three
/// rounds (null for a round not picked yet).
/// </summary>
public class stChallengePlayer
{
    public const int MAX_SERVANT = 3;

    public string m_szName = string.Empty;
    public int m_iLevel;
    public CBaseCreature[] m_pServant = new CBaseCreature[MAX_SERVANT];
}

/// <summary>
/// The big boss team the current role signed up with: the boss, up to three players (slot 0 the
/// team's owner; an empty slot is null) and whether the team is locked for the fight.
/// </summary>
public class CBigBossBaoMing
{
    public const int MAX_PLAYER = 3;

    public CBigBossBaseInfo m_pInfo;
    public CBigBossPlayer[] m_pPlayer = new CBigBossPlayer[MAX_PLAYER];
    /// <summary>
    /// Set while the fight is being started: nobody joins or leaves then.
    /// </summary>
    public bool m_bLock;

    /// <summary>
    /// The slot of the player with this data id; -1 when not in the team.
    /// </summary>
    public int FindPlayer(int iDataId)
    {
        for (int i = 0; i < MAX_PLAYER; ++i)
        {
            if (m_pPlayer[i] != null && m_pPlayer[i].m_iDataId == iDataId)
            {
                return i;
            }
        }
        return -1;
    }
}

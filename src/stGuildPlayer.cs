/// <summary>
/// A player as the guild lists show one: a member (with post (3 the leader) and online state), a
/// player asking to join, or one of the city war team.
/// </summary>
public class stGuildPlayer
{
    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iLevel;
    public int m_iPost;
    public bool m_bOnline;
}

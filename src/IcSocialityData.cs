using System.Collections.Generic;

/// <summary>
/// The player's social lists as the server sends them: friends and the black list, by role data id.
/// </summary>
public class IcSocialityData
{
    private readonly List<int> m_oFriends = new List<int>();
    private readonly List<int> m_oBlackList = new List<int>();

    /// <summary>
    /// The number of friends, or with bFriend false the number on the black list.
    /// </summary>
    public int GetFriendCount(bool bFriend)
    {
        return bFriend ? m_oFriends.Count : m_oBlackList.Count;
    }
}

/// <summary>
/// A message another player sent the current role through the friend system: its type (5 asks to
/// become friends), the sender and the text.
/// </summary>
public class strFriendMsg
{
    public int m_iType;
    public int m_iDataId;
    public string m_szName = string.Empty;
    public string m_szMsg = string.Empty;
}

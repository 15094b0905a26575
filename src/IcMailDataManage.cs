using System.Collections.Generic;

/// <summary>
/// The current role's mail: the gifts (lipin) waiting in the mailbox, by gift id, as the server
/// lists them, and whether the server said there is unread mail.
/// </summary>
public class IcMailDataManage
{
    private List<int> m_oLiPinIds = new List<int>();
    private bool m_bHaveMail = false;

    public IcMailDataManage()
    {
    }

    public void ClearAll()
    {
        m_oLiPinIds.Clear();
        m_bHaveMail = false;
    }
}

using System.Collections.Generic;

/// <summary>
/// The server list: a JSON array of AccountData (servername, serverIp, serverPort, Id, flag), read from
/// otherdata/config/serverlist or the downloaded serverlist.txt. flag is the server's status icon
/// (icon_{flag}); 0 shows none.
/// </summary>
public class AccountManager
{
    public List<AccountData> m_account = new List<AccountData>();

    /// <summary>
    /// With bClear the list is replaced, otherwise the servers are added to it. False, and the list
    /// unchanged, when the text is not a server list or holds no server.
    /// </summary>
    public bool InitServerList(string str, bool bClear)
    {
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }

        List<AccountData> list = null;
        try
        {
            list = LitJson.JsonMapper.ToObject<List<AccountData>>(str);
        }
        catch (System.Exception e)
        {
            IcLog.LogError("server list: " + e.Message);
            return false;
        }
        if (list == null || list.Count == 0)
        {
            return false;
        }

        if (bClear)
        {
            m_account.Clear();
        }
        m_account.AddRange(list);
        return true;
    }

    /// <summary>
    /// The server with this id and its place in the list; null and -1 when it is not listed.
    /// </summary>
    public AccountData GetDataByServerId(int id, out int index)
    {
        for (index = 0; index < m_account.Count; ++index)
        {
            if (m_account[index].Id == id)
            {
                return m_account[index];
            }
        }
        index = -1;
        return null;
    }

    /// <summary>
    /// Empty when the id is not listed (the login screens treat an empty address as no server chosen).
    /// </summary>
    public string GetServerIpByserverId(int id)
    {
        int index;
        AccountData data = GetDataByServerId(id, out index);
        return data == null ? string.Empty : data.serverIp;
    }

    public string GetServerNameByserverId(int id, out int flag)
    {
        int index;
        return GetName(GetDataByServerId(id, out index), out flag);
    }

    /// <summary>
    /// The first server listed at this address.
    /// </summary>
    public string GetServerNameByserverIp(string ip, out int flag)
    {
        AccountData data = m_account.Find(a => a.serverIp == ip);
        return GetName(data, out flag);
    }

    private string GetName(AccountData data, out int flag)
    {
        if (data == null)
        {
            flag = 0;
            return string.Empty;
        }
        flag = data.flag;
        return data.servername;
    }
}

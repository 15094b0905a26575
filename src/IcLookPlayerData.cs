using System.Collections.Generic;

/// <summary>
/// Another player the current role looks at: the snapshot the server sends on request.
/// </summary>
public class IcLookPlayerData
{
    private int m_iDataId = 0;
    private string m_strName = string.Empty;
    private int m_iLevel = 0;
    private List<int> m_oServantTypeIds = new List<int>();

    public IcLookPlayerData()
    {
    }

    public void Clear()
    {
        m_iDataId = 0;
        m_strName = string.Empty;
        m_iLevel = 0;
        m_oServantTypeIds.Clear();
    }
}

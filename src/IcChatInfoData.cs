using System.Collections.Generic;
using System.Text;

/// <summary>
/// The objects a chat line links, e.g. an item shown from the equipment panel, in the order they
/// were added: the line the player is putting together (LorviVanManager.GetSendChatData), or the
/// links of a line received (LogData.m_pData).
/// </summary>
public class IcChatInfoData
{
    private List<object> m_oDatas = new List<object>();

    /// <summary>
    /// Links one more object (a CIsObject item) to the line.
    /// </summary>
    public void AddData(object pData)
    {
        if (pData != null)
        {
            m_oDatas.Add(pData);
        }
    }

    public void Clear()
    {
        m_oDatas.Clear();
    }

    /// <summary>
    /// The links in order; a click on the n-th name of GetDataMsg opens the n-th.
    /// </summary>
    public List<object> GetDatalist()
    {
        return m_oDatas;
    }

    /// <summary>
    /// The links as chat text: each item's coloured name in brackets, underlined as a link
    /// (IcRichText "#u02" ... "/u"), separated by spaces.
    /// </summary>
    public string GetDataMsg()
    {
        StringBuilder builder = new StringBuilder();
        foreach (object pData in m_oDatas)
        {
            CIsObject pObj = pData as CIsObject;
            if (pObj == null || pObj.QueryItem() == null)
            {
                continue;
            }
            if (builder.Length > 0)
            {
                builder.Append(' ');
            }
            builder.AppendFormat("#u02[{0}]/u", pObj.QueryItem().QualityName);
        }
        return builder.ToString();
    }
}

using UnityEngine;

/// <summary>
/// One message of the customer-service (GM) chat: who wrote it (service or player, each in its own
/// colour) with the time, and the text below. LogHeight is the height the entry takes, so the panel
/// can stack the next one under it.
/// </summary>
public class IcgmChatlog : MonoBehaviour
{
    /// <summary>
    /// Height of the header line and the gap under the entry.
    /// </summary>
    private const float HEADER_HEIGHT = 24f;
    private const float SPACING = 10f;

    [SerializeField]
    private UILabel m_header;
    [SerializeField]
    private IcRichText m_content;

    private GMChatLogData m_data;

    public GMChatLogData chatdata
    {
        get { return m_data; }
        set
        {
            m_data = value;
            if (value == null)
            {
                return;
            }
            bool bGm = value.fromtype == EGMChatType.EGMChatType_Gm;
            if (m_header != null)
            {
                m_header.text = string.Format("{0}  {1}", Language.Get(bGm ? "TextGmService" : "TextGmMe"), value.date_time);
                m_header.color = bGm ? IcColorDB.yellow : IcColorDB.green;
            }
            if (m_content != null)
            {
                m_content.text = value.chatContent;
            }
        }
    }

    /// <summary>
    /// The header line, the text's printed height and the gap.
    /// </summary>
    public float LogHeight
    {
        get { return HEADER_HEIGHT + (m_content != null ? m_content.size.y : 0f) + SPACING; }
    }
}

/// <summary>
/// One chat line: its channel (m_type, an EMsgChannel number), the sender (data id, name and vip
/// level), the target player of a private line (empty otherwise), the text, the time it came
/// (the client's clock, as text) and the objects it links (null for none).
/// </summary>
public class LogData
{
    public int m_type;
    public int m_id;
    public string m_sender = string.Empty;
    public int m_vipLvl;
    public string m_target = string.Empty;
    public string m_msg = string.Empty;
    public string m_time = string.Empty;
    public IcChatInfoData m_pData;
}

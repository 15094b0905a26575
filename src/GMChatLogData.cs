/// <summary>
/// One line of the GM (customer service) chat as the chat service lists it: who wrote it, when
/// (the service's date text) and the text.
/// </summary>
public class GMChatLogData
{
    public EGMChatType fromtype;
    public string date_time = string.Empty;
    public string chatContent = string.Empty;
}

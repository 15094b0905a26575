/// <summary>
/// The chat channels' messages shown by the chat windows (LorviVanManager.GetChatUIData).
/// </summary>
public class IcChatUIData
{
}

/// <summary>
/// The chat lines the player has sent (LorviVanManager.GetSendChatData).
/// </summary>
public class IcChatInfoData
{
}

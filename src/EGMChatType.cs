/// <summary>
/// Who wrote a line of the GM (customer service) chat: the service (Gm) or the player (Client).
/// </summary>
public enum EGMChatType
{
    EGMChatType_Client = 0,
    EGMChatType_Gm = 1,
}

/// <summary>
/// The player's choice sent with a map event (EMapEventType). The numbers are what the map server
/// reads.
/// </summary>
public enum EReplyCode
{
    ERC_AfreshPlay = 1,     // play the fight again
}

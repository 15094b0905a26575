/// <summary>
/// What an IcDelayEvent does when its delay ends. No code names a kind yet.
/// </summary>
public enum eDelayEventType
{
}

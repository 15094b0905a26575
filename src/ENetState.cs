/// <summary>
/// Whether a network link is up.
/// </summary>
public enum ENetState
{
    NET_STATE_DISCONNECTED,
    NET_STATE_CONNECTED,
}

/// <summary>
/// Client command ids sent as the first short of a packet to the map server: 1011 the compose
/// command, whose signed byte after it is an ENetComposeCmd.
/// </summary>
public enum ENetCmd
{
    NETCMD_COMPOSE = 1011,
}

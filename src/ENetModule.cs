/// <summary>
/// Client command ids of the server modules, the first short of a packet. 1015 the mall, whose
/// signed byte after it is an EMallID.
/// </summary>
public enum ENetModule
{
    Net_Mall = 1015,
}

/// <summary>
/// Client command ids sent as the first short of a packet to the map server: 1010 the hero star
/// command (short 1010, sbyte CS_BATY_STAR_OPER_TYPE, int hero data id), answered by r2c_even
/// EV_ZHUHUN for the soul level.
/// </summary>
public enum ClientCmdType
{
    CMD_BATY_UP_STAR = 1010,
}

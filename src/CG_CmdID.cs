/// <summary>
/// Client command ids, the first short of a packet: 1006 the item command, whose signed byte after
/// it is an EGameOperate_Type; 1030 the city event command, whose signed byte after it is the code
/// its r2c_even answer carries (e.g. Daily7CmdOffsetType).
/// </summary>
public enum CG_CmdID
{
    C2LS_REQUEST_GAME_OPERATE = 1006,
    CMD_GETPLAYERINFO = 1030,
}

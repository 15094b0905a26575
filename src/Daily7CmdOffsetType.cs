/// <summary>
/// Sub-commands of the seven-day activity on the city event request (CG_CmdID.CMD_GETPLAYERINFO,
/// 1030): the number the answer comes back under in r2c_even, 16 take a seven-day consume award
/// (Command.ERE_GET_7DAYSCONSUME_AWARD).
/// </summary>
public enum Daily7CmdOffsetType
{
    EDaily7_get_consume = 16,
}

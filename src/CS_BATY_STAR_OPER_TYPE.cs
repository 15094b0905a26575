/// <summary>
/// The operations of the hero star command (ClientCmdType.CMD_BATY_UP_STAR), as its signed byte
/// after the command: 1 raises a hero's soul (zhuhun) level.
/// </summary>
public enum CS_BATY_STAR_OPER_TYPE
{
    MATYPE_ZHUHUN = 1,
}

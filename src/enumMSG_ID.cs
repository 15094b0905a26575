/// <summary>
/// Client command ids as the enhancement screen names them, the first short of a packet: 1006 the
/// item command, whose signed byte after it is an enum_PlayerMsg_Mask.
/// </summary>
public enum enumMSG_ID
{
    ID_MCG_NOTIFY_ITEMMSG = 1006,
}

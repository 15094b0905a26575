/// <summary>
/// Client command ids, the first short of a packet: 977 the logic event command, whose signed byte
/// after it is the code its r2c_new_2_even answer carries (EMapEventType); 1006 the item command,
/// whose signed byte after it is an EMakeItemType.
/// </summary>
public enum ECGCmdType
{
    eCmd_CG_MapEvent = 977,
    CG_MakeItem = 1006,
}

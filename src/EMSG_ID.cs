/// <summary>
/// Request ids of the map server's message families: 1109 the achievement and activity command
/// (also sent as a number by the hero activity and IcChengJiuDataManage).
/// </summary>
public enum EMSG_ID
{
    EMSG_HUOYUE = 1109,
}

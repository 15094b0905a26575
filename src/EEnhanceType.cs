/// <summary>
/// 附魔种类 of an item; EEnhanceType_Max marks an item that cannot be enhanced.
/// </summary>
public enum EEnhanceType
{
    EEnhanceType_Common = 0,
    EEnhanceType_Amulets = 1,
    EEnhanceType_Medal = 2,
    EEnhanceType_Fashion = 3,
    EEnhanceType_Wing = 4,
    EEnhanceType_Ride = 5,
    EEnhanceType_Max = 6,
}

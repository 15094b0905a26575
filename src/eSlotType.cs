/// <summary>
/// What an IcSlotObject shown in a slot is.
/// </summary>
public enum eSlotType
{
    Item,
}

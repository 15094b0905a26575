/// <summary>
/// What an IcSlotObject shown in a slot is: an item type (CIsItem), an owned item (CIsObject), a
/// hero the player has (CBaseCreature), a role type (IcRoleInfo) or another object wrapped for a
/// slot (IcWrappedObject).
/// </summary>
public enum eSlotType
{
    Item,
    IsObject,
    Hero,
    Role,
    Wrapped,
}

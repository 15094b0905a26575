/// <summary>
/// Which window to show again when a window opened over it (the world map, the chat) closes
/// (LorviVanDataManager.closeType): the equipment, shop, role or guild window, or, for ECT_Map, the
/// world map was closed to enter a level. ECT_None (0, the default) is none.
/// </summary>
public enum ECloseType
{
    ECT_None = 0,
    ECT_EquipPanel = 1,
    ECT_ShopPanel = 2,
    ECT_RolePanel = 3,
    ECT_GuildPanel = 4,
    ECT_Map = 5,
}

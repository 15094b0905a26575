/// <summary>
/// A player's item containers, carried as a signed byte by the item packets (r2c_update_item,
/// r2c_add_item, r2c_remove_item): 0 the bag, 1 the debris store, whose counts CDebrisManage keeps.
/// </summary>
public enum EItemContainer
{
    ITEM_PACK = 0,
    eIC_DEBRIS = 1,
}

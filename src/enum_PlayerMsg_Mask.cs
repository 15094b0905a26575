/// <summary>
/// Item operations on the item message command (enumMSG_ID.ID_MCG_NOTIFY_ITEMMSG, 1006), the
/// signed byte after the command; the answer carries the same number. 4 enhances an item (then int
/// object id, int role data id (0 for the main role), short levels), answered by r2c_update_item 4.
/// </summary>
public enum enum_PlayerMsg_Mask
{
    PlayerMsg_ItemEnhance = 4,
}

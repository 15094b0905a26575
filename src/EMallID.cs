/// <summary>
/// Operations of the mall command (ENetModule.Net_Mall), the signed byte after the command. 1 makes
/// the item that an item debris stack makes (then int debris item id; the stack must hold the
/// debris item's m_iVNum1): the server takes the debris (r2c_update_item 22) and gives the item
/// named by the debris' m_iVNum0 (r2c_add_item).
/// </summary>
public enum EMallID
{
    EMA_COMPOSE_CURRENCY_DEBRIS = 1,
}

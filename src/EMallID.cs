/// <summary>
/// Operations of the mall command (ENetModule.Net_Mall), the signed byte after the command. 1 makes
/// the item that an item debris makes (then int debris item id; the debris store must hold the
/// debris item's m_iVNum1): the server takes the debris (their new count, r2c_add_item of the
/// debris store), gives the item named by the debris' m_iVNum0 (r2c_add_item) and answers
/// r2c_use_item 14.
/// </summary>
public enum EMallID
{
    EMA_COMPOSE_CURRENCY_DEBRIS = 1,
}

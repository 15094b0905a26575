/// <summary>
/// Client command ids written as the packet's first short. 1016 the item operation (short id,
/// int 0, operation byte, then the operation's words), answered by r2c_shop_item; 1030 the city
/// event, whose black-market buy (OperateSecShop) is answered by r2c_even ERE_BLACKMARKET_BUY.
/// </summary>
public enum ECommandID
{
    CMD_LUA2GAME_ITEMOPERATION = 1016,
    CMD_LUA2GAME_MYSTERYSHOP = 1030,
}

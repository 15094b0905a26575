/// <summary>
/// Black-market operations, the signed byte after ECommandID.CMD_LUA2GAME_MYSTERYSHOP. OS_BuyItem
/// -30: short shop id (EHeiShiType), byte goods index.
/// </summary>
public enum OperateSecShop
{
    OS_BuyItem = -30,
}

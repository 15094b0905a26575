/// <summary>
/// Operation byte of command 1016 (eCGCmd_ExchangeNotify). 23 asks for the VIP limited-shop offers,
/// answered by r2c_shop_item 23 (the same operation CItemManager.SendGetMallQuotaData sends).
/// </summary>
public enum e016Type
{
    Op_Get_VipShop = 23,
}

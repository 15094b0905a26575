/// <summary>
/// The pages of the shop window, the index of its page objects: 0 the VIP shop (paid in gems), 1
/// the honour shop.
/// </summary>
public enum EShopUiIndex
{
    ESysUi_Vip = 0,
    ESysUi_RongYu = 1,
}

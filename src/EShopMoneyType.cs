/// <summary>
/// The currency of a VIP shop offer, a signed byte in the offer packet (stVipShopData.ReadData) and
/// a number in vipshop.csv: 0 VIP money (gems), 1 honour, 2 feng mo stones, 3 guild contribution.
/// </summary>
public enum EShopMoneyType
{
    EShopMoneyType_VipMoney = 0,
    EShopMoneyType_RongYu = 1,
    EShopMoneyType_FengMoShi = 2,
    EShopMoneyType_GongXian = 3,
}

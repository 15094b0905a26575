/// <summary>
/// The black-market shops: the shop id that the shop packets carry as a short and that the rows of
/// heishi.csv (CItemManager.GetHeiShi) are keyed by. 0 the gold shop, 1 the expedition (feng mo
/// stone) shop, 2 the courage shop, 3 the VIP limited shop, 4 the fortune wheel, 5 the guild shop.
/// </summary>
public enum EHeiShiType
{
    EHS_HeiShi_01 = 0,
    EHS_HeiShi_YuanZheng = 1,
    EHS_HeiShi_Courage = 2,
    EHS_HeiShi_XianGou = 3,
    EHS_HeiShi_ZhuanPan = 4,
    EHS_HeiShi_Guild = 5,
}

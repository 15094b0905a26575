/// <summary>
/// The screen or tab a window opens on when another window sends the player there
/// (IcCommonUIManager.gotoTarget). EMD_None is no target; the operating-activity tabs count up from
/// EMD_ActivityBegin = 100 in the order of eOperatingActivity.
/// </summary>
public enum EMaterialDefault
{
    EMD_None = 0,
    EMD_ActivityShiLian = 3,
    EMD_Challenge = 6,
    EMD_Item_Shop = 22,
    EMD_JinjiChang = 23,
    EMD_ShopRongYu = 36,
    EMD_Task = 39,
}

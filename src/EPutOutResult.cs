/// <summary>
/// How an item leaves the bag, sent as the operation byte of the item operation packet. The numbers
/// are IcEquipItemInfoUi's button indices that choose them (SELL_BUTTON_NUM 3 for equipment above
/// green, which is broken down; SHOW_BUTTON_NUM 2 for the rest, which is sold); the server answers
/// in r2c_shop_item under the same number.
/// </summary>
public enum EPutOutResult
{
    EPO_Sell = 2,
    EPO_Decompose = 3,
}

/// <summary>
/// Item making operations on the item ask command (ECGCmdType.CG_MakeItem, 1006), the signed byte
/// after the command; the answer carries the same number. 32 ming ke (engraving): then int object
/// id, int role data id (0 for the main role), sbyte times; answered by r2c_update_item 32
/// (IcMakePanelManage.UpdateMingKe).
/// </summary>
public enum EMakeItemType
{
    EMakeItem_MingKe = 32,
}

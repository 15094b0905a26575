/// <summary>
/// Sub-commands of the item ask command (short 1006), the signed byte after it; the answer carries
/// the same number. 68 advances a worn item (then int object id, int role data id), answered by
/// r2c_update_attr 68 (IcMakePanelManage.ReturnAdvance).
/// </summary>
public enum Command_CG_ITEM
{
    ITEMASK_ADVANCE = 68,
}

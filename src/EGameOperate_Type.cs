/// <summary>
/// Item operations on the item command (CG_CmdID.C2LS_REQUEST_GAME_OPERATE, 1006), the signed byte
/// after the command; the answer carries the same number. 26 polishes an item (then int object id,
/// int role data id, int gold, sbyte material count, count x (int object id, short count)),
/// answered by r2c_update_item 26 (IcMakePanelManage.UpdatePolished).
/// </summary>
public enum EGameOperate_Type
{
    GameOperate_Polished = 26,
}

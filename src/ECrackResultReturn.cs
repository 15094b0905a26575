/// <summary>
/// Result byte of an enhancement (r2c_update_item 4): a value below OPERATE_SUCCESSFUL 0 is a
/// failure code; 0 or more is a done enhancement and the number of levels it gained (0 when the
/// roll gained none).
/// </summary>
public enum ECrackResultReturn
{
    OPERATE_SUCCESSFUL = 0,
}

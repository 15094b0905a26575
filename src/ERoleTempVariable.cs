/// <summary>
/// Player variables (IcPlayer.GetPlayerVar) by index (see ePropertyString): VIP currency spent in
/// the running consume event, 9.
/// </summary>
public enum ERoleTempVariable
{
    ERTV_Consume = 9,
}

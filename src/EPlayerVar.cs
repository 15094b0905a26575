/// <summary>
/// Player variables (IcPlayer.GetPlayerVar) of the seven-day consume award, by index (see
/// ePropertyString): VIP currency spent in the seven days (7), the award tiers taken (8, bit n:
/// tier n).
/// </summary>
public enum EPlayerVar
{
    Daily7_accu_consume_num = 7,
    Daily7_state_get = 8,
}

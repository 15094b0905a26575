/// <summary>
/// Player settings kept as bits of one PlayerPrefs int ("SystemSetingData"); each value is its own bit.
/// </summary>
[System.Flags]
public enum eSystemSeting
{
    eSystemSeting_CityMusic = 1 << 0,
    ESystemSeting_ShowStarEvent = 1 << 1,
}

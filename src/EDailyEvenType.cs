/// <summary>
/// Families of the role's daily counters (the first number of IcPlayer.GetDoEven): 8 the daily
/// deeds, where the arena challenges are kept (Pvp).
/// </summary>
public enum EDailyEvenType
{
    Pvp = 8,
}

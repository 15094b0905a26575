/// <summary>
/// Within the main set: the city windows or the fight windows.
/// </summary>
public enum eUISubSet
{
    none,
    city,
    fight,
}

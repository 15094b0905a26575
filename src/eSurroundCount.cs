/// <summary>
/// How many other players the city shows around the role (the settings' 5, 10 or 20); kept in
/// PlayerPrefs "surround" by its number.
/// </summary>
public enum eSurroundCount
{
    Low = 0,
    Normal = 1,
    High = 2,
}

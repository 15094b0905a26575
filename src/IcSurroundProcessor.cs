/// <summary>
/// Limits how many other players are shown around the main role (the count the settings screen
/// chooses). CGameWorld initialises it in Awake.
/// </summary>
public static class IcSurroundProcessor
{
    /// <summary>
    /// Nothing is shown around the main role before a map is entered, so there is nothing to set
    /// up yet; the players around come with the map's role list.
    /// </summary>
    public static void Initialize()
    {
    }
}

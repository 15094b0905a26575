/// <summary>
/// Day limits of the timed activities, counted in the activity's days from its start.
/// </summary>
public static class IcConstAuctionIdDay
{
    /// <summary>
    /// The online gift runs for the first seven days.
    /// </summary>
    public const int OnlineAward = 7;
}

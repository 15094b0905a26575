/// <summary>
/// Item draws, by the number of items drawn, which the draw request carries as its draw type
/// (IcLotteryUI.CheckRandItem): 1 or 10.
/// </summary>
public enum eRandItemType
{
    ERandItemType_One = 1,
    ERandItemType_Ten = 10,
}

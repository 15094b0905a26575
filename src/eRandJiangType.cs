/// <summary>
/// Hero draws, by the number of heroes drawn, which the draw request carries as its draw type
/// (IcLotteryUI.CheckRandJiang): 1 or 10.
/// </summary>
public enum eRandJiangType
{
    ERandJiangType_One = 1,
    ERandJiangType_Ten = 10,
}

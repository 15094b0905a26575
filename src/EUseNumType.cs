/// <summary>
/// What the player may do a limited number of times a day, by the index of its count of today
/// (IcPlayer.GetUseNumByDay): 0 gold bought with gems (IcPlayer.SendBuyGold).
/// </summary>
public enum EUseNumType
{
    BuyGold = 0,
}

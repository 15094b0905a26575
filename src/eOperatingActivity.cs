/// <summary>
/// The operating-activity tabs of the opActivity window. The number is the tab's index in
/// IcOpActivityManager's button, panel and red-dot arrays (0 hero activity, 1 fortune wheel, 2 online
/// gifts, 3 level gift bags, 4 daily activity, 5 achievements, 7 VIP gift bags); Invalid (-1) is no
/// tab.
/// </summary>
public enum eOperatingActivity
{
    Invalid = -1,
    HeroHuoYue = 0,
    FortuneWheel = 1,
    OnlineGift = 2,
    LevelLibao = 3,
    MeiriHuoyue = 4,
    ChengjiuLibao = 5,
    VipLibao = 7,
}

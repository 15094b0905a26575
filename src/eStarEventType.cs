/// <summary>
/// The goal of a map's star event, held as a number by the map tables; EventMax means none.
/// </summary>
public enum eStarEventType
{
    EventPassMap = 0,
    EventKillMonster = 1,
    EventKillBox = 2,
    EventHeroDead = 3,
    EventJiGuanDamage = 4,
    EventNpc = 5,
    EventHeroZhen = 6,
    EventPlayerHp = 7,
    EventFriend = 8,
    EventNoFriend = 9,
    EventUseHero = 10,
    EventBossTime = 11,
    EventMax = 12,
}

/// <summary>
/// Sub-commands of the hero activity request (command 1109, then this as a signed byte, then its
/// words): 11 claims a finished task's award (the task type follows). The summon, 10, is written
/// as a number by IcOpActivityHeroHuoYue.
/// </summary>
public enum HeroHuoYueType
{
    HeroHuoYueType_GetAward = 11,
}

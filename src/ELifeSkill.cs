/// <summary>
/// The commands of r2c_lifeskill, as its first signed byte: 1 a VIP level pack was given, 2 the
/// fight role got hp back, 3 the month card changed.
/// </summary>
public enum ELifeSkill
{
    ELS_GernalVIPGift = 1,
    ELS_ResumeBlood = 2,
    ELS_Month_Card = 3,
}

/// <summary>
/// The player's variables (IcPlayer.GetPlayerVar), by index: VIP currency spent today (0), the
/// daily consume award tiers taken (1, bit n: tier n), the daily top-up awards taken (2, bit n:
/// the award of day n), the growth plan rows taken (3, bit n: row n), the days with a top-up (4),
/// the free fortune-wheel spins used today (5), the month card award taken today (6, 1 when
/// taken), 7 to 10 (EPlayerVar, ERoleTempVariable, EActorVar), the days logged in (11), the daily
/// login awards taken (12, bit n: day n), the seven-day sign-in days signed (13, bit n: day n), the
/// shop's bought counts (20 to 22, one decimal digit an offer: vipshop.csv names each offer's).
/// </summary>
public enum ePropertyString
{
    EPS_TodayConsumeAccumVip = 0,
    EPS_TodayConsumeAwardGet = 1,
    EPS_DailyChargeAwardGet = 2,
    EPS_GrowthPlanAwardGet = 3,
    EPS_DailyChargeAccumDay = 4,
    EPS_FortuneWheelUsed = 5,
    EPS_MonthCardAwardGet = 6,
    EPS_LoginDays = 11,
    EPS_LoginAwardGet = 12,
    EPS_QiRiQianDao = 13,
}

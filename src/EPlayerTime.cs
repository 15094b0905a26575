/// <summary>
/// The player's count-downs (IcPlayer.GetPlayerDownTime), by the number r2c_even 87 sends: 0 the
/// wait until the next arena fight, 1 until the next hero encounter (qiyuan), 2 until the next free
/// item draw, 3 until the next free hero draw, 4 until the next skill point.
/// </summary>
public enum EPlayerTime
{
    EPlayerTime_Pvp = 0,
    EPlayerTime_QiYuan = 1,
    EPlayerTime_Rand_Item = 2,
    EPlayerTime_Rand_Jiang = 3,
    EPlayerTime_Skill = 4,
}

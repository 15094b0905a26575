/// <summary>
/// Bits of the player's state save attribute (IcPlayer.IsSaveState): the noon free stamina taken
/// today (0x1), the evening free stamina taken today (0x2), the first hero draw with gems done
/// (0x4), the first ten-item draw done (0x8). The bought tiers of the chained gift (lian gou) are
/// the bits 0x100 shifted left by tier - 1, which the screens cast from numbers.
/// </summary>
public enum ESaveAttrStateType
{
    ESaveAttrState_Tili = 0x1,
    ESaveAttrState_VipJiang = 0x2,
    ESaveAttrState_GemJiang = 0x4,
    ESaveAttrState_RandTenItem = 0x8,
}

/// <summary>
/// 物品类型. Item tables hold it as a number. Stackable types (money, consumables, materials,
/// debris) take 0 to 21 and end with EIS_EnchantStone = 21, since CIsObject.GetPrice treats every
/// type up to EIS_EnchantStone as stackable; equipment and heroes take 22 upward. The EIS_USE_*
/// items give their m_iVNum0 times the count used of one resource. EIS_TeShu 18 are special items,
/// whose description shows only its last part; EIS_ZhaoMuEye 19 (recruiting eyes) and
/// EIS_ALMIGHTY_DEBRIS 20 (debris of any hero) are spent in the draw window. EIS_Player 34 is an
/// award entry that stands for one item of each metier (CItemManager.GetPlayerItem).
/// </summary>
public enum EIsType
{
    EIS_Money = 0,
    EIS_Life = 1,
    EIS_USE_EXP = 2,
    EIS_USE_TILI = 3,
    EIS_USE_VIP_MONEY = 4,
    EIS_USE_SKILL_POINT = 5,
    EIS_USE_GUILD_GONGXIAN = 6,
    EIS_USE_SHENGWANG = 7,
    EIS_USE_NAILI = 8,
    EIS_USE_RONGYU = 9,
    EIS_USE_FENGMOSHI = 10,
    EIS_STRENGTH = 11,
    EIS_POLISHED = 12,
    EIS_MINGKE = 13,
    EIS_FAVOR = 14,
    EIS_ITEM_DEBRIS = 15,
    EIS_SEVANT_DEBRIS = 16,
    EIS_SEVANT_QUALITY = 17,
    EIS_TeShu = 18,
    EIS_ZhaoMuEye = 19,
    EIS_ALMIGHTY_DEBRIS = 20,
    EIS_EnchantStone = 21,
    EIS_Weapon = 22,
    EIS_Armor = 23,
    EIS_Necklace = 24,
    EIS_Amulets = 25,
    EIS_Ring = 26,
    EIS_Huiji = 27,
    EIS_SZ_Armor = 28,
    EIS_Ride = 29,
    EIS_Wing = 30,
    EIS_ZS_Weapon = 31,
    EIS_ZS_Necklace = 32,
    EIS_PET_EGG = 33,
    EIS_Player = 34,
}

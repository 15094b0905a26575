/// <summary>
/// 物品类型. Item tables hold it as a number. Stackable types (money, consumables, materials,
/// debris) take 0 to 20 and end with EIS_EnchantStone = 20, since CIsObject.GetPrice treats every
/// type up to EIS_EnchantStone as stackable; equipment and heroes take 21 upward.
/// </summary>
public enum EIsType
{
    EIS_Life = 1,
    EIS_ITEM_DEBRIS = 15,
    EIS_SEVANT_DEBRIS = 16,
    EIS_Weapon = 21,
    EIS_Armor = 22,
    EIS_Necklace = 23,
    EIS_Amulets = 24,
    EIS_Ring = 25,
    EIS_Huiji = 26,
    EIS_SZ_Armor = 27,
    EIS_Ride = 28,
    EIS_Wing = 29,
    EIS_ZS_Weapon = 30,
    EIS_ZS_Necklace = 31,
    EIS_PET_EGG = 32,
}

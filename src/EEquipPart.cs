/// <summary>
/// 装备部位, also the index of a role's equipment slot: parts 0 to 5 are the base equipment and
/// 6 to 8 the extra pieces; EEP_NULL marks an item that is not worn.
/// </summary>
public enum EEquipPart
{
    EEP_NULL = -1,
    EEP_Weapon = 0,
    EEP_Armor = 1,
    EEP_Necklace = 2,
    EEP_Amulets = 3,
    EEP_Ring = 4,
    EEP_HuiJi = 5,
    EEP_SZ_Armor = 6,
    EEP_Ride = 7,
    EEP_Wing = 8,
    EEP_ItemCount = 9,
}

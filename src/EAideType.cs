/// <summary>
/// The tabs of the helper (aide) window, by the index of its buttons: ways to more experience,
/// more combat power, more gold and better equipment, the VIP rights, and the player's own notes.
/// </summary>
public enum EAideType
{
    EAT_ViaExp = 0,
    EAT_ViaFight = 1,
    EAT_ViaGold = 2,
    EAT_ViaEquip = 3,
    EAT_VipRights = 4,
    EAT_Custom = 5,
}

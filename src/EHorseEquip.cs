/// <summary>
/// A role's equipment slots (CIsEquipBox.m_PetItem) as the enhancement screen walks them: the base
/// equipment takes slots 0 to Eq_Count - 1 (6 slots, weapon to emblem, EEquipPart 0 to 5), and the
/// extra pieces follow from slot Eq_BaseCount (6).
/// </summary>
public enum EHorseEquip
{
    Eq_BaseCount = 6,
    Eq_Count = 6,
}

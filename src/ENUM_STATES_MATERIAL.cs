/// <summary>
/// Materials that are not items, by the id CItemManager.GetMaterialDefault keys their sources by:
/// map stars are 7, the number of EAwardType.eAward_Star.
/// </summary>
public enum ENUM_STATES_MATERIAL
{
    ENUM_STATES_MATERIAL_MAPSTAR = 7,
}

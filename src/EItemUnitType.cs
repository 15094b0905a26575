/// <summary>
/// Award units by the award id IcGetAward.SetAward takes (an EAwardType number): 1 the player's own
/// gold (EAwardType.eAward_Money).
/// </summary>
public enum EItemUnitType
{
    EIUT_PRIVIATE_MONEY = 1,
}

/// <summary>
/// Which rules the rule window shows (LorviVanDataManager.ruleType): the challenge's, the guild
/// mercenaries'.
/// </summary>
public enum ERule_Type
{
    ERT_Challenge,
    ERT_Mecenary,
}

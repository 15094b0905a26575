/// <summary>
/// Award places of one activity award row (stConsumeAwardData's id and number arrays): 3.
/// </summary>
public enum EAwardCount
{
    EAwardCount_Max = 3,
}

/// <summary>
/// How an item attribute's value applies, a number in the objectattr table: 0 adds to the role
/// attribute it names; EAI_All_Fastness 1 is the all-resistances bonus, shown under its own label.
/// </summary>
public enum EAttrInfo
{
    EAI_All_Fastness = 1,
}

/// <summary>
/// Names of an owned item's data values (CIsData.GetAttr) as the hero bag screens use them.
/// </summary>
public static class CHero
{
    /// <summary>
    /// EHero_Num 0: the count of the stack (CIsData attribute 0).
    /// </summary>
    public enum EHero
    {
        EHero_Num = 0,
    }
}

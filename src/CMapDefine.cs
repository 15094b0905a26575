/// <summary>
/// Fixed numbers of the maps.
/// </summary>
public static class CMapDefine
{
    /// <summary>
    /// Stars a land needs for its secret realms (mi jing), by realm: the first, the second.
    /// </summary>
    private static readonly int[] g_iMiJingStarNum = { 3, 6 };

    /// <summary>
    /// Stars won on a land's levels that open its secret realm iIndex (0 or 1); any other index
    /// never opens (int.MaxValue).
    /// </summary>
    public static int GetMiJingStarNum(int iIndex)
    {
        if (iIndex < 0 || iIndex >= g_iMiJingStarNum.Length)
        {
            return int.MaxValue;
        }
        return g_iMiJingStarNum[iIndex];
    }
}

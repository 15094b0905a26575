/// <summary>
/// Item type groups and quality colours.
/// </summary>
public static class CItemDefine
{
    /// <summary>
    /// NGUI colour codes indexed by quality number, white to widh.
    /// </summary>
    private static readonly string[] g_szQualityColor = { "ffffff", "00ff00", "0096ff", "c800ff", "ff8000", "ff0000" };

    /// <summary>
    /// The text in the quality's colour as an NGUI colour tag, e.g. "[00ff00]Sword[-]" for green;
    /// an unknown quality shows white.
    /// </summary>
    public static string GetColorFormatByQuality(EIsQuality eQuality, string szText)
    {
        int iQuality = (int)eQuality;
        if (iQuality < 0 || iQuality >= g_szQualityColor.Length)
        {
            iQuality = 0;
        }
        return string.Format("[{0}]{1}[-]", g_szQualityColor[iQuality], szText);
    }

    /// <summary>
    /// Types whose m_iMetier holds the creature template id of the one hero that may use them.
    /// </summary>
    public static bool IsMetierType(EIsType eType)
    {
        switch (eType)
        {
            case EIsType.EIS_ZS_Weapon:
            case EIsType.EIS_ZS_Necklace:
            case EIsType.EIS_Ride:
            case EIsType.EIS_PET_EGG:
                return true;
            default:
                return false;
        }
    }
}

using UnityEngine;

/// <summary>
/// Item type groups, quality colours and award texts.
/// </summary>
public static class CItemDefine
{
    /// <summary>
    /// NGUI colour codes indexed by quality number, white to widh.
    /// </summary>
    private static readonly string[] g_szQualityColor = { "ffffff", "00ff00", "0096ff", "c800ff", "ff8000", "ff0000" };

    /// <summary>
    /// What separates the parts of an item description: an ASCII or a full-width semicolon, as in
    /// the other description texts.
    /// </summary>
    public static readonly char[] SPLIT = { ';', '；' };

    /// <summary>
    /// What polishing takes as material (the bag items the polishing screen lists): polishing
    /// stones, which give their m_iVNum0 of polishing experience, and a hero's own equipment, which
    /// gives experience by quality (CIsObject.GetPolishedExp).
    /// </summary>
    public static readonly EIsType[] PolishedType =
    {
        EIsType.EIS_POLISHED,
        EIsType.EIS_Weapon,
        EIsType.EIS_Armor,
        EIsType.EIS_Necklace,
        EIsType.EIS_Amulets,
        EIsType.EIS_Ring,
        EIsType.EIS_Huiji,
        EIsType.EIS_ZS_Weapon,
        EIsType.EIS_ZS_Necklace,
    };

    /// <summary>
    /// The types IsNoPropType is true for, in number order.
    /// </summary>
    public static readonly EIsType[] NoPropType = System.Array.FindAll((EIsType[])System.Enum.GetValues(typeof(EIsType)), IsNoPropType);

    /// <summary>
    /// The text in the quality's colour as an NGUI colour tag, e.g. "[00ff00]Sword[-]" for green;
    /// an unknown quality shows white.
    /// </summary>
    public static string GetColorFormatByQuality(EIsQuality eQuality, string szText)
    {
        return string.Format("[{0}]{1}[-]", g_szQualityColor[QualityIndex((int)eQuality)], szText);
    }

    /// <summary>
    /// The quality's colour, as GetColorFormatByQuality writes it; an unknown quality is white.
    /// </summary>
    public static Color GetColorByQuality(EIsQuality eQuality)
    {
        string szHex = g_szQualityColor[QualityIndex((int)eQuality)];
        int iRgb = System.Convert.ToInt32(szHex, 16);
        return new Color(((iRgb >> 16) & 0xff) / 255f, ((iRgb >> 8) & 0xff) / 255f, (iRgb & 0xff) / 255f, 1f);
    }

    /// <summary>
    /// The colour of a ming ke effect level (CIsObject.GetMingKeEffectLvl, 0 to 3): the colours of
    /// qualities white, green, blue and purple.
    /// </summary>
    public static Color GetColorByMingKeLvl(int iLevel)
    {
        return GetColorByQuality((EIsQuality)Mathf.Clamp(iLevel, 0, 3));
    }

    /// <summary>
    /// Who may use the item, as "label:metier": the metier the item needs (or all metiers) and, for
    /// a role, green when that role may use it and red when not.
    /// </summary>
    public static string GetItemMetireString(CIsItem pItem, IcRole pRole)
    {
        if (pItem == null)
        {
            return string.Empty;
        }
        string szMetier = pItem.m_iMetier > 0 ? CRoleDefine.GetRoleMetierString(pItem.GetRideMetier()) : Language.Get("TextAllMetier");
        if (pRole != null)
        {
            szMetier = IcColorDB.GetColorFormatStr(pItem.CanUseByMetier(pRole) ? IcColorDB.green : IcColorDB.red, szMetier);
        }
        return string.Format(Language.Get("FormatItemMetier"), szMetier);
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

    /// <summary>
    /// A hero's own equipment, parts weapon to emblem: weapon, armor, necklace, amulet, ring, emblem
    /// and the hero-bound weapon and necklace.
    /// </summary>
    public static bool IsOwnEquipType(EIsType eType)
    {
        switch (eType)
        {
            case EIsType.EIS_Weapon:
            case EIsType.EIS_Armor:
            case EIsType.EIS_Necklace:
            case EIsType.EIS_Amulets:
            case EIsType.EIS_Ring:
            case EIsType.EIS_Huiji:
            case EIsType.EIS_ZS_Weapon:
            case EIsType.EIS_ZS_Necklace:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Treasures (宝物), the extra pieces: fashion, mount, wings and pet egg.
    /// </summary>
    public static bool IsBaoWuType(EIsType eType)
    {
        switch (eType)
        {
            case EIsType.EIS_SZ_Armor:
            case EIsType.EIS_Ride:
            case EIsType.EIS_Wing:
            case EIsType.EIS_PET_EGG:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Equipment that enhancement refines and whose extra attributes open with its level: the set
    /// piece types (weapon, armor, necklace, ring and the hero-bound weapon and necklace).
    /// </summary>
    public static bool IsStrengthType(EIsType eType)
    {
        switch (eType)
        {
            case EIsType.EIS_Weapon:
            case EIsType.EIS_Armor:
            case EIsType.EIS_Necklace:
            case EIsType.EIS_Ring:
            case EIsType.EIS_ZS_Weapon:
            case EIsType.EIS_ZS_Necklace:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Equipment that advances into a better item (CItemManager.FindItemAdvance) instead of only
    /// being enhanced: the hero-bound weapon and necklace.
    /// </summary>
    public static bool IsAdvanceType(EIsType eType)
    {
        return eType == EIsType.EIS_ZS_Weapon || eType == EIsType.EIS_ZS_Necklace;
    }

    /// <summary>
    /// Hero fragments: debris that makes a hero the player owns, not an item.
    /// </summary>
    public static bool IsOwnSuiPianType(EIsType eType)
    {
        return eType == EIsType.EIS_SEVANT_DEBRIS;
    }

    /// <summary>
    /// Items shown in the equipment window: equipment, treasures and the debris that makes them.
    /// </summary>
    public static bool IsEquipType(EIsType eType)
    {
        return IsOwnEquipType(eType) || IsBaoWuType(eType) || eType == EIsType.EIS_ITEM_DEBRIS;
    }

    /// <summary>
    /// Props: items that are not shown in the equipment window (see IsEquipType).
    /// </summary>
    public static bool IsNoPropType(EIsType eType)
    {
        return !IsEquipType(eType);
    }

    /// <summary>
    /// Icons in the equipment atlas (IcSlot.m_ItemAtlas0): a hero's own equipment.
    /// </summary>
    public static bool IsAtlas1EquipType(EIsType eType)
    {
        return IsOwnEquipType(eType);
    }

    /// <summary>
    /// Icons in the treasure atlas (IcSlot.m_ItemAtlas2): the treasures.
    /// </summary>
    public static bool IsAtlas3EquipType(EIsType eType)
    {
        return IsBaoWuType(eType);
    }

    /// <summary>
    /// A format for an amount of the award, "name x{0}", e.g. "Gold x{0}"; the name is
    /// IcSlot.GetAwardName's (empty for a kind without one).
    /// </summary>
    public static string GetAwardTypeString(EAwardType eType)
    {
        return IcSlot.GetAwardName(eType) + "x{0}";
    }

    private static int QualityIndex(int iQuality)
    {
        return (iQuality < 0 || iQuality >= g_szQualityColor.Length) ? 0 : iQuality;
    }
}

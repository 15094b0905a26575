using UnityEngine;

/// <summary>
/// Role attribute ids and the texts that go with role values. Attribute ids index
/// CBaseCreature.GetAttr and run from 0 to ATTR_COUNT - 1: 1 max hp, 4 physical defence, 5 magic
/// defence, 6 hit, 7 dodge, 8 critical hit, 10 block rate (tenths of a percent), 14 hp, 15 vigour,
/// 16 bloodline, 17 charm, 20 magic attack and 21 physical attack (shown as one attack, their
/// mean), 22 level, 23 experience, 26 metier (1 to 3), 27 element (0 none, 1 fire, 2 ice,
/// 3 lightning, 4 nature), 30 to 37 fire, ice, lightning and nature attack and defence in turn,
/// 42 quality level, 43 star (0 shows one star), 44 favor level, 45 favor experience, 46 soul
/// (zhuhun) level, 47 combat power (counted from the others).
/// </summary>
public static class CRoleDefine
{
    public const int ATTR_COUNT = 64;
    public const int ATTR_MAX_HP = 1;
    public const int ATTR_DEF = 4;
    public const int ATTR_MDEF = 5;
    public const int ATTR_HIT = 6;
    public const int ATTR_DODGE = 7;
    public const int ATTR_CRITICAL = 8;
    public const int ATTR_CRITICAL_SUCCESS_RATE = 10;
    public const int ATTR_HP = 14;
    public const int ATTR_VIGOUR = 15;
    public const int ATTR_BLOOD = 16;
    public const int ATTR_SEXY = 17;
    public const int ATTR_MATTACK = 20;
    public const int ATTR_PATTACK = 21;
    public const int ATTR_LEVEL = 22;
    public const int ATTR_EXP = 23;
    public const int ATTR_METIER = 26;
    public const int ATTR_CLASS = 27;
    public const int FIRE_ATTACK = 30;
    public const int FIRE_DEFENCE = 31;
    public const int ICE_ATTACK = 32;
    public const int ICE_DEFENCE = 33;
    public const int LIGHTING_ATTACK = 34;
    public const int LIGHTING_DEFENCE = 35;
    public const int NATURE_ATTACK = 36;
    public const int NATURE_DEFENCE = 37;
    public const int ATTR_QUALITY = 42;
    public const int ATTR_STAR = 43;
    public const int ATTR_FAVOR_LEVEL = 44;
    public const int ATTR_FAVOR_ACTIVE = 45;
    public const int ATTR_ZHUHUN_LEVEL = 46;
    public const int ATTR_ZHANLI = 47;

    /// <summary>
    /// The attributes the hero screens list, in order: max hp, physical defence, magic defence,
    /// attack, hit, dodge, critical hit. The first four are those a star raises.
    /// </summary>
    public static readonly int[] g_iCountAttrIndex = { ATTR_MAX_HP, ATTR_DEF, ATTR_MDEF, ATTR_MATTACK, ATTR_HIT, ATTR_DODGE, ATTR_CRITICAL };

    /// <summary>
    /// The colours of the elements 0 (none) to 4 (nature); other numbers show white.
    /// </summary>
    private static readonly Color[] g_elementColor = { Color.white, Color.red, new Color(0f, 1f, 1f), Color.yellow, Color.green };

    /// <summary>
    /// Ranks (junxian) run from 1 to MAX_JUNXIAN_NUM; the rank table holds each of them.
    /// </summary>
    public const int MAX_JUNXIAN_NUM = 10;
    /// <summary>
    /// The highest level of a rank skill.
    /// </summary>
    public const int MAX_JUNXIAN_SKILL_LEVEL = 40;

    /// <summary>
    /// Amounts from UNIT_WAN (ten thousand) up are shown in ten thousands, from UNIT_YI (a hundred
    /// million) up in hundred millions.
    /// </summary>
    private const int UNIT_WAN = 10000;
    private const int UNIT_YI = 100000000;
    /// <summary>
    /// Amounts below this are shown whole.
    /// </summary>
    private const int UNIT_FROM = 100000;

    /// <summary>
    /// The name of a fight position, from the language sheet "heroHor" keyed by its number.
    /// </summary>
    public static string GetHeroHor(eFightPosition ePosition)
    {
        return Language.Get(((int)ePosition).ToString(), "heroHor");
    }

    /// <summary>
    /// The colour an element (ATTR_CLASS value) is written in.
    /// </summary>
    public static Color GetAttrColor(int iElement)
    {
        return iElement >= 0 && iElement < g_elementColor.Length ? g_elementColor[iElement] : Color.white;
    }

    /// <summary>
    /// The name of a role attribute: the text "ROLE_ATTR_" and the id, e.g. "ROLE_ATTR_20".
    /// </summary>
    public static string GetRoleAttrString(long iAttrId)
    {
        return Language.Get("ROLE_ATTR_" + iAttrId);
    }

    /// <summary>
    /// The name of a metier (1 to 3), from the language sheet "roleMetier" keyed by its number.
    /// </summary>
    public static string GetRoleMetierString(int iMetier)
    {
        return Language.Get(iMetier.ToString(), "roleMetier");
    }

    /// <summary>
    /// An amount as the money labels show it: whole below 100000, else in ten thousands (text
    /// "UnitWan", e.g. 123456 gives "12" and the unit) or, from a hundred million, in hundred
    /// millions (text "UnitYi").
    /// </summary>
    public static string GetUnitByNum(int iNum)
    {
        if (iNum >= UNIT_YI)
        {
            return (iNum / UNIT_YI) + Language.Get("UnitYi");
        }
        if (iNum >= UNIT_FROM)
        {
            return (iNum / UNIT_WAN) + Language.Get("UnitWan");
        }
        return iNum.ToString();
    }
}

/// <summary>
/// Sub-kind of a map, stored as a number in the map table (otherdata/attrres/map).
/// </summary>
public enum eMapTypeSub
{
    eMapTypeSub_Normal = 0,
    eMapTypeSub_YuanZheng = 1,
    eMapTypeSub_ShiLian = 2,
    eMapTypeSub_Box = 3,
    eMapTypeSub_Guild = 4,
    eMapTypeSub_SkillShow = 5,
    eMapTypeSub_FuMuo = 6,
    eMapTypeSub_Challenge = 7,
}

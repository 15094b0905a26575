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
    eMapTypeSub_DuJie_Normal = 8,   // a campaign stage that the settlement offers to sweep again
    eMapTypeSub_TiaoZhan_Hero = 9,  // the hero challenge
    eMapTypeSub_TiaoZhan_Demon = 10,// the demon challenge
    eMapTypeSub_CheckPoint = 11,    // a stage whose auto fight waits for its first star
    eMapTypeSub_Escort = 12,        // the escort (hu song)
}

/// <summary>
/// Kinds of award, as packets and tables carry them (stGetAward, level_award, activity awards):
/// 1 to 16. IcSlot.SetAwardSlot rejects 0 (eAward_None, no award) and values above 16 and reads a
/// negative value as minus an item id; fights show 1 to 15 as fixed awards. EAwardItem 16 stands
/// for an item award whose item is not named. eAward_Hero 15 carries a creature template id instead
/// of a count. eAward_Max 17 is one past the last kind.
/// </summary>
public enum EAwardType
{
    eAward_None = 0,
    eAward_Money = 1,
    eAward_YuanBao = 2,
    eAward_Exp = 3,
    eAward_TiLi = 4,
    eAward_Feng_Stone = 5,
    eAward_ShengWang = 6,
    eAward_Star = 7,
    eAward_RongYu = 8,
    eAward_ZhanXun = 9,
    eAward_NaiLi = 10,
    eAward_SkillPoint = 11,
    eAward_Bag = 12,
    eAward_GongXian = 13,
    eAward_Mail = 14,
    eAward_Hero = 15,
    EAwardItem = 16,
    eAward_Max = 17,
}

/// <summary>
/// Message ids the server sends to the client (read from one signed byte). Ids up to Msg_Ignore_Query
/// are never shown; ids strictly between Msg_Panel_Jump and Msg_Normal_End have a text
/// "EToClientMsg_&lt;id&gt;". 0 is success (also "nothing wrong" for the client's own checks); 1
/// answers a dungeon card draw that gave a card; the errors from 22 up are shown with their text
/// (35: no tries left today, 55: not enough map stars; 44 an operation that did not succeed).
/// </summary>
public enum EToClientMsg
{
    eToClientMsg_OK = 0,
    eToClientMsg_DungeonGetCard = 1,
    Msg_Ignore_Query = 10,
    Msg_Panel_Jump = 20,
    Msg_Err_Delayed = 21,
    Msg_Err_FullBag = 22,
    Msg_Err_Gem = 23,
    Msg_Err_Gold = 24,
    Msg_Err_NoHuSong = 25,
    Msg_Err_MaxLvl = 26,
    Msg_Err_JunXianLvl = 27,
    Msg_Err_ZhanXun = 28,
    Msg_Err_CourageMoney = 29,
    Msg_Err_RongYu = 30,
    Msg_Err_IsAlreadyGet = 31,
    Msg_Err_ForntLiBao = 32,
    Msg_Err_PvpRankChange = 33,
    Msg_Err_Item = 34,
    Msg_Err_DayNoNum = 35,
    Msg_Err_FullMingKe = 36,
    Msg_Err_FullStar = 37,
    Msg_Err_NoEndAttr = 38,
    Msg_Err_NoSkill = 39,
    Msg_Err_Pvp = 40,
    Msg_Err_Pvp_Time = 41,
    Msg_Err_SkillPoint = 42,
    Msg_Err_VipLvl = 43,
    Msg_Fail = 44,
    Msg_Err_MapStar = 55,
    Msg_Normal_End = 127,
}

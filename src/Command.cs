/// <summary>
/// Sub-command codes of the server's answers: the signed byte that follows the command id of a
/// packet (CNet.ECmd) and that CNetReceiver switches on. The numbers are what the game server
/// sends. Each family belongs to one command and is unique within it, and none takes a number that
/// its command's switch already handles as a bare number; families of different commands may
/// share numbers. Where the client asks with a code of its own, the answer carries the same code
/// (noted on the value).
/// </summary>
public enum Command
{
    // r2c_update_item (after the container byte); 4, 6, 18, 22, 23, 26 and 32 are bare numbers there.
    // CIsContainer.ReadUpdate reads the rest of these two.
    EIU_SendClear = 1,                      // the container is emptied
    EIU_SendCapacity = 2,                   // the container's capacity changes

    // r2c_update_task; 40, 41 and 42 are bare numbers there.
    EUT_OK = 1,                             // all tasks: mask, tasks under way, daily tasks
    ETU_TASK_TIMES = 2,                     // short: daily task count mask
    ERTU_ADD_DAILYTASK = 3,                 // sbyte EToClientMsg, then the daily tasks on OK
    ERTU_RESET_DAILYTASK = 4,
    ERTU_REFRESH_LINE_GIFT = 5,             // int next online gift time, sbyte gift index

    // r2c_city_even: purchase checks. The client asks with -11 on command 1030 (AndroidSDKHandle);
    // -10 there is the client's own "payment done" notice, so no answer takes it.
    eERSE_CHECK_PURCHASE_DATA = -11,
    eERSE_CHECK_PURCHASE_DATA_IOS_91 = -12,
    eERSE_CHECK_PURCHASE_DATA_UC = -13,

    // r2c_even; -53, -27, -24, -2, -1, 49, 71, 73, 77, 78, 85, 86, 87, 88, 97, 111, 112 and 113
    // are bare numbers there.
    ERE_INIT_END = 1,                       // the map server has sent all of the role's data
    ERE_TEAM_FIGHT_END = 2,
    ERE_INFO_START = 3,                     // another player's data for the look panel
    ERE_UPD_LINE_HP = 4,
    ERE_TAKEGIFT = 5,
    ERE_PLUNDER_ERR = 6,
    ERE_PLUNDER_AWARD = 7,
    ERE_JIFENSHOP_EXCHANGE_UPDATE = 8,
    ERE_UPDATE_QIYUAN = 9,
    ERE_BLACKMARKET_INFO = 10,
    ERE_BLACKMARKET_FLUSH = 11,
    ERE_BLACKMARKET_BUY = 12,
    ERE_GET_ONLINE_AWARD = 13,
    ERE_GET_DAYCONSUME_AWARD = 14,
    ERE_GET_DEVELOPMENT_AWARD = 15,
    ERE_GET_7DAYSCONSUME_AWARD = 16,
    ERE_GET_DAILY_CHARGES_AWARD = 17,
    ERE_TURNTABLE_SIGN = 18,
    ERE_UPDATE_OWNER_REDPACKE = 19,
    ERE_RED_PACKET_AWARD_MONEY = 20,
    ERE_RED_PACKET_INFO = 21,
    ERE_RED_PACKET_CASH_SUCCESS = 22,

    // r2c_vip
    ARV_UPDATE = 1,                         // int vip money, int first-charge state
    ARV_UPDATESERVANT = 2,                  // int role id, sbyte vip level
    ARVM_CHARGE_RETURN = 3,                 // sbyte status (0 credited, 2 already credited), string order id

    // r2c_task (then a short task id). IcTaskManager asks with 1 (accept) and 2 (hand in).
    ART_TASK_NEW = 1,
    ART_TASK_AWARD = 2,
    ART_TASK_OVER = 3,
    ART_TASK_FINISH = 4,
    ART_TASK_REFRESH = 5,
    ART_TASK_DAILY_FINISH = 6,
    ART_TASK_ERROR_PACKFULL = 7,

    // r2c_pet_command; 8, 30, 31, 32, 34, 35, 38, 39, 40 and 92 are bare numbers there.
    EPC_GIVE = 1,
    EPC_FIRE = 2,
    EPC_DIE = 3,
    EPC_ADDSTAR = 4,
    EPC_CHALLENGE_RESULT = 5,
    EPC_SERVANT_JIANG = 6,
    EPC_SERVANT_JIANG_NOT = 7,

    // r2c_new_2_even; 95, 98, 99 and 100 are bare numbers there.
    EV_ZHUHUN = 1,
    EV_YUANZHENGTIME = 2,
    EV_YUANZHENGBEGIN = 3,
    EV_YUANZHENGEND = 4,
    EV_YUANZHENGUPDATE = 5,
    EV_MIJINGINFO = 6,
    EV_SHILIANINFO = 7,
    EV_DUOCHENGINFO = 8,
    EV_GUILDGUAJUN = 9,

    // l2c_even (login server); -74 and -73 are bare numbers there.
    EEV_USER_IS_FIRE = 1,
    EEV_AGREE_IS_FIRE = 2,
    EEV_REFUSE_IS_FIRE = 3,
    EEV_GET_FRIEND_IS_FIRE = 4,
    EEV_START_ATTACK_IFRIES = 5,
    EEV_IFRIES_USER = 6,
    EEV_SEND_GIFT = 7,
    EEV_TAKE_GIFT = 8,
    EEV_CALL_OTHER_LINE = 9,                // the account logged in elsewhere
    EEV_PVP_LEVEL = 10,
    EEV_PVP_FIGHT_INFO = 11,
    EEV_PVP_LIST = 12,
    EEV_PVP_ADD = 13,
    EEV_PVP_OUT_RANGE = 14,
    EEV_PVP_RANK_CHANGE = 15,
    EEV_CHECK_PVP_INFO = 16,
    EEV_PLUNDER_LIST = 17,
    EEV_PLUNDER_INFO = 18,
    EEV_EXCHANGE_MENU_A = 19,
    EEV_EXCHANGE_AWARD_B = 20,
    EEV_EXCHANGE_MENU_B = 21,
    EEV_EXCHANGE_AWARD_A = 22,
    EEV_RANK_AWEAR = 106,                   // ranking list; CGameWorld.LookPaiHang asks with 106 on command 1102

    // r2c_info
    EI_DPSRANK_LIST = 1,
    EI_DPSRANK_SELF = 2,
    EI_BOSS_KILLED = 3,

    // Guild answers: l2c_guild_command, r2c_guild_command and l2c_new_2_even share these numbers,
    // unique across the three; 30, 45, 46, 47, 49, 52, 55, 90, 91, 92, 93, 110 and 113 are bare
    // numbers there. IcGuildDataManage asks for the guild list with 1.
    EG_C_REQUEST_LIST = 1,
    EG_C_CREATE = 2,
    EG_C_POST_TOO_LOW = 3,
    EG_C_INVITE_USER = 4,
    EG_C_ALLOW_JOIN = 5,
    EG_C_MY_GUILD = 6,
    EG_C_NEW_REQUEST = 7,
    EG_C_REQUEST_USER_LIST = 8,
    EG_C_NOT_ALLOW_JOIN = 9,
    EG_C_ALLOW_JOIN_RETURN = 10,
    EG_C_ALLOW_JOIN_ME = 11,
    EG_C_VIROL = 12,
    EG_C_JOINED = 13,
    EG_C_ALREADYIN = 14,
    EG_C_GET_USERS_LIST = 15,
    EG_C_GET_SKILL_LIST = 16,
    EG_C_SETANNOUNCEMENT = 17,
    EG_C_RCANNOUNCEMENT = 18,
    EG_C_RC_LOG = 19,
    EG_C_AUTHORITYDENY = 20,
    EG_C_KICKED = 21,
    EG_C_FULLMEMBERSLOT = 22,
    EG_C_POSITIONCHANGED = 23,
    EG_C_GET_MECENARY_LIST = 24,
    EG_ADD_MECENARY_SUCCESS = 25,
    EG_C_ADD_MECENARY = 26,
    EG_C_GET_MECENARY = 27,
    EG_C_FIHGTS_MECENARY = 28,
    EG_C_ARENAPOINTS = 29,
    EG_C_POINTS_INFO = 31,
    eOutOfTuanTi = 32,
    EG_S_BEOUT = 33,
    eGuildRunScript = 34,
    eGuildRun = 35,
    eGuildRunReject = 36,
    eGuildRunLimit = 37,
    EG_C_RCHUIZHANG = 38,                   // r2c_guild_command
    eUPDATEGONGXIAN = 39,                   // r2c_guild_command
    eRC_GuildDayGift = 40,                  // r2c_guild_command
    leGetTribute = 41,                      // r2c_guild_command
    eGuildCityInfo = 42,                    // l2c_new_2_even
    eGuildCityXuanZhanInfo = 43,            // l2c_new_2_even
    eGuildCitySupportSuccess = 44,          // l2c_new_2_even
    eGuildCityTeam = 48,                    // l2c_new_2_even
    EG_C_DUOCHENG_MEMBER = 50,              // l2c_new_2_even
    eIvSG_S_TAKE_AWAY = 51,                 // l2c_new_2_even
    EG_C_GET_GUILD_ID = 53,                 // l2c_new_2_even
}

/*
 * Holds constants shared by the UI code: three Vector3 positions, window names, sprite and atlas
 * names, resource paths, fixed ids, counts, timings and index values. The strings and numbers are
 * const, so they can serve as switch labels and are compiled into the code that reads them. The
 * Vector3 values are static fields, because a struct cannot be const.
 */
using UnityEngine;

public class LorviVanDefine
{
	/// <summary>
	/// All three keep z at -10, like IcTaskStateUI.m_startPos. They are static and not readonly, so
	/// an assignment anywhere changes them for every reader.
	/// </summary>
	public static Vector3 m_fromLeftUp = new Vector3(-480f, 320f, -10f);
	public static Vector3 m_fromLeft = new Vector3(-1200f, 0f, -10f);
	public static Vector3 m_fromDownV3 = new Vector3(0f, -700f, -10f);
	/// <summary>
	/// Window and panel keys. WORLD_MAP_PANEL equals the "worldmapui" literal IcWorldMapUI passes
	/// to DeleteWindow and CloseShowPanel. ROLEPANEL equals the "attributepanel" it opens with
	/// ShowWindow, so a rename here must match those literals.
	/// </summary>
	public const string WAIT_PANEL = "reconnection_panel";
	public const string LOADING_PANEL = "loadingui";
	public const string m_loginAccountInput = "loginAccountInput";
	public const string SELECT_ACCOUNT_PANEL = "selectaccount";
	public const string REGISTER_PANEL = "registerpanel";
	public const string TERM_PANEL = "termpanel";
	public const string SELECT_LOGIN_MODE = "selectLoginMode";
	public const string CITY_PANEL = "cityui";
	public const string FIGHT_PANEL = "fightUI";
	public const string ARENA_FIGHT_UI = "arenaFightUI";
	public const string KUAFU_PANEL = "kuafupanel";
	public const string ROLEPANEL = "attributepanel";
	public const string ZHAO_HUAN_PANEL = "zhaohuanpanel";
	public const string EQUIP_PANEL = "equippanel";
	/// <summary>
	/// MAKEPANEL and MAKE_NEW_PANEL hold the same value, so both name one window; changing only one
	/// of them splits them into two keys.
	/// </summary>
	public const string MAKEPANEL = "makenewpanel";
	public const string PEIYANG_PAENL = "peiyangpanel";
	public const string MAKE_NEW_PANEL = "makenewpanel";
	public const string PREPAREPANEL = "prepareingpanel";
	public const string ZHEN_PANEL = "zhenpanel";
	public const string TASK_PANEL = "taskpanel";
	public const string SOCIALITY_PANEL = "socialitypanel";
	public const string SYSTEM_PANEL = "systempanel";
	public const string ARENA_PANEL = "arenapanel";
	public const string GUILD_PANEL = "guildpanel";
	public const string My_GUILD_PANEL = "myguildpanel";
	public const string RECRUIT_PANEL = "recruitpanel";
	public const string ACTIVITY_PANEL = "activitypanel";
	public const string LOTTERY_PANEL = "lotterypanel";
	public const string ACHIEVEMENT_PANEL = "achievementpanel";
	public const string HUOYUE_PANEL = "huoyuepanel";
	public const string EUROPE_SHOP_PANEL = "shopEurope";
	public const string SHOP_PANEL = "shoppanel";
	public const string LIBAO_PANEL = "libaopanel";
	public const string CHARGE_PANEL = "chargepanel";
	public const string OP_ACTIVITY_PANEL = "opActivity";
	public const string QIRI_ACTIVITY_PANEL = "QiRiActivity";
	public const string ONLINE_GIFT_PANEL = "online";
	public const string LEIJIXF_ACTIVITY_PANEL = "leijixfpanel";
	public const string MAP_PANEL = "mappanel";
	public const string MEIRI_QIANDAO_PANEL = "meiriqiandao";
	public const string RESOURCE_UPDATE_PANEL = "resourceUpdatePanel";
	public const string ANNOUNCE_PANEL = "announcepanel";
	public const string HEISHI_PANEL = "heishipanel";
	public const string FIRST_CHARGE = "libaoshouchong";
	public const string CHAT_PANEL = "citychat";
	public const string m_privatechat = "privatechatpanel";
	public const string MAIL_PANEL = "mailpanel";
	public const string m_cityteam = "cityteam";
	public const string TEAM_PANEL = "teamPanel";
	public const string m_citydialog = "citydialog";
	public const string TASK_DIALOG_PANEL = "taskdialogpanel";
	public const string TUAN_ZHAN_PANEL = "tuanzhanPanel";
	public const string DEMO_PANEL = "demopanel";
	public const string m_gmpanel = "GMPanel";
	public const string WORLD_MAP_PANEL = "worldmapui";
	public const string FUBEN_PANEL = "fubenui";
	public const string m_combatSettlement = "combatsettlement";
	public const string RESURRECT_PANEL = "resurrectpanel";
	public const string WORLD_BOSS_RESURRECT_PANEL = "worldBossResurrectPanel";
	public const string WORLD_BOSS_SUCCESS_PANEL = "worldBossSuccessPanel";
	public const string COURAGE_SEA_PANEL = "couragePanel";
	public const string SHILIAN_SUCCESS_PANEL = "shiLianSuccessPanel";
	public const string SHILIAN_FAST_SUCCESS_PANEL = "shiLianFastSuccessPanel";
	public const string SHILIAN_LOST_PANEL = "shiLianLostPanel";
	public const string BAOXIANG_SUCCESS_PANEL = "baoXiangSuccessPanel";
	public const string m_look_panel = "lookpanel";
	public const string RANK_PANEL = "rankingpanel";
	public const string AIDE_PANEL = "aidepanel";
	public const string JUNXIAN_PANEL = "junxianPanel";
	public const string RED_ENVELOPE_PANEL = "redenvelopePanel";
	public const string ROLE_INFO_PANEL = "roleinfopanel";
	public const string PVP_LOST_PANEL = "pvpLostPanel";
	public const string PVP_SUCCESS_PANEL = "pvpSuccessPanel";
	public const string SINGLE_SETTLE_PANEL = "singlesettlePanel";
	public const string FIGHT_SUCCESS_PANEL = "fightSuccessPanel";
	public const string GUILD_CREATE = "UiGuildCreate";
	public const string CHALLENGE_PANEL = "challengePanel";
	public const string POINTGOLD = "pointgold";
	/// <summary>
	/// Integer ids kept under names; the values are unrelated to each other, so no range or order
	/// can be assumed.
	/// </summary>
	public const int m_rolepingyuan = 5014;
	public const int m_roledigong = 5015;
	public const int m_rolemudi = 5016;
	public const int m_rolebussinessman = 2003;
	public const int NPC_KING = 2028;
	/// <summary>
	/// Names of single sprites, in the same form as the "city_icon_task_finish" value IcTaskStateUI
	/// sets as a spriteName.
	/// </summary>
	public const string m_dynamicBg = "fight_bg_dynamic_button";
	public const string m_gold = "city_icon_gold";
	public const string m_heroDead = "icon_dead";
	public const string m_mapEntranceIcon = "flag_battle01";
	public const string m_testButtonBg = "icon_hud_hp";
	public const string m_menuPropertyEquipframe = "menu_property_equipframe";
	public const string m_menuEquipIconButton = "menu_equip_icon_button";
	/// <summary>
	/// Atlas resource paths under picData. Each *_ATLAS_NAME is a bare atlas name instead:
	/// SHARE_ATLAS is the path and SHARE_ATLAS_NAME "shareUI" the last segment of that same path.
	/// </summary>
	public const string m_fightUIAtlas = "picData/EU_FightMain/EU_FightmainUI";
	public const string m_menuUIAtlas = "picData/MenuUI/MenuUI";
	public const string m_heroHalfAtlas = "picData/hero_half/hero_half";
	public const string m_lotteryUIAtlas = "picData/lotteryUI/lotteryUI";
	public const string SHARE_ATLAS = "picData/shareUI/shareUI";
	public const string SHARE_ATLAS_NAME = "shareUI";
	public const string MAPUI_ATLAS_NAME = "mapui";
	public const string WINDOW_TOP_ATLAS_NAME = "window_top";
	public const string SERVANTUI_ATLAS_NAME = "servantUI";
	public const string SKILL_ATLAS_NAME = "skill";
	public const string ITEM2_ATLAS_NAME = "item2";
	public const string MENUUI_ATLAS_NAME = "MenuUI";
	public const string LIBAOUI_ATLAS_NAME = "libaoUI";
	public const string OPACTIVITY_ATLAS_NAME = "opActivityUI";
	public const string EU_SHAREUI_ATLAS_NAME = "EU_ShareUI";
	public const string EU_AGROUP = "EU_AGroup01";
	public const string EU_BGROUP = "EU_BGroup";
	public const string EU_CGROUP = "EU_CGroup";
	public const string EU_DGROUP = "EU_DGroup";
	public const string NEW_GUIDE_TAG_NAME = "Guide";
	/// <summary>
	/// Resource paths for the dynamic font and the city scene; m_cityPath begins with a slash,
	/// while the atlas paths do not.
	/// </summary>
	public const string m_font = "font/ZH/ZH_dynamicFont";
	public const string m_cityPath = "/scenes/greatcity/greatcity";
	public const int RETAIN_CHATLOG_NUM = 20;
	/// <summary>
	/// m_Item_Open_Count is half of m_Item_Max_Count, 30 of 60.
	/// </summary>
	public const int m_Item_Max_Count = 60;
	public const int m_Item_Open_Count = 30;
	/// <summary>
	/// Servant switch timings: 15 in fight, 5 in normal and PvP modes.
	/// </summary>
	public const float FIGHT_SERVANT_SWITCH_TIME = 15f;
	public const float NORMAL_SERVANT_SWITCH_TIME = 5f;
	public const float PVP_SERVANT_SWITCH_TIME = 5f;
	/// <summary>
	/// IcTaskStateUI compares its icon name with this exact string to trigger the finish effect, so
	/// changing one side alone turns that effect off.
	/// </summary>
	public const string TASK_FINISHED = "city_icon_task_finish";
	public const string TASK_TAKE = "city_icon_task_take";
	public const string AWARD_EFFECT = "ui/effect/award_effect";
	public const string AWARD_EFFECT_ITEM = "ui/effect/award_effect_item";
	public const int MAX_MAIN_TASK = 2;
	public const int MAX_FUMO_TASK_STAR = 3;
	public const int MAX_FIGHT_DEAD_CHOOSE_NUM = 3;
	public const int MAP_DESC_CUT = 3;
	public const int MAP_WORDBOSS_COOLDOWN = 5;
	/// <summary>
	/// Server list indices 0, 1 and 2.
	/// </summary>
	public const int SERVER_NORMAL_INDEX = 0;
	public const int SERVER_HOT_INDEX = 1;
	public const int SERVER_NEW_INDEX = 2;
	/// <summary>
	/// Activity indices run without gaps from 0 to 8, nine values in all; a new activity would take
	/// 9.
	/// </summary>
	public const int TILI_ACTIVITY_NUM = 0;
	public const int TIAOZHAN_ACTIVITY_NUM = 1;
	public const int SHILIAN_ACTIVITY_NUM = 2;
	public const int HUSONG_ACTIVITY_NUM = 3;
	public const int BAOXIANG_ACTIVITY_NUM = 4;
	public const int TEAM_ACTIVITY_NUM = 5;
	public const int WORLDBOSS01_ACTIVITY_NUM = 6;
	public const int WORLDBOSS02_ACTIVITY_NUM = 7;
	public const int WORLDBOSS03_ACTIVITY_NUM = 8;
	/// <summary>
	/// Four map ids, consecutive from 1011 to 1014.
	/// </summary>
	public const int Map01_Id = 1011;
	public const int Map02_Id = 1012;
	public const int Map03_Id = 1013;
	public const int Map04_Id = 1014;
}

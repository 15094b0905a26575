/*
 * Drives the in-battle HUD of a Unity/NGUI scene: a boss health bar split into colored rows, skill
 * buttons and portraits for the main role's fight servants, auto-fight toggling, team-mate health,
 * task and star-event panels, a world-boss mini-map, the pause menu, an activity countdown and an
 * alarm frame. UpdateInfo is the per-map entry point; it records the map, applies its settings and
 * rebuilds the servant, task, star-event and escort widgets. Update then polls the game world
 * every frame to refresh the boss bar, servant states, task text, team-mate health, timers and
 * mini-map dots. Hero switching runs through UpdateRole, which is reached from
 * IcCommonUIManager.onRole events, from TriggerServantButton and from auto-fight's tank selection.
 * State such as m_selectIndex, m_autoFight and the boss row values is shared across these paths,
 * so the call order in InitBossInfo and UpdateInfo matters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcFightUIMessage : MonoBehaviour
{
    #region 常量定义区

    /// <summary>
    /// Number of portrait slots; every per-servant loop and array here (m_fightServantObj,
    /// m_servantAlive) is sized by it.
    /// </summary>
    private const int MAX_ROLE_OBJ_NUM = 6;

    // boss血条颜色
    private const string COLOR_GREEN_HP = "icon_019";
    /// <summary>
    /// Sprite names for the boss bar rows; SetBossHpColor cycles through them by row number.
    /// </summary>
    private const string COLOR_PURPLE_HP = "icon_020";
    private const string COLOR_RED_HP = "icon_017";
    private const string COLOR_ORANGE_HP = "icon_021";
    private const string COLOR_BLUE_HP = "icon_018";

    /// <summary>
    /// Frame sprites paired one-to-one with the HP sprites above; each HP color is always set
    /// together with its matching frame.
    /// </summary>
    private const string COLOR_GREEN_FRAME = "icon_014";
    private const string COLOR_PURPLE_FRAME = "icon_015";
    private const string COLOR_RED_FRAME = "icon_012";
    private const string COLOR_ORANGE_FRAME = "icon_016";
    private const string COLOR_BLUE_Frame = "icon_013";

    // 玩家技能UI
    private const int FIRST_ROLE_INDEX = 0;
    /// <summary>
    /// Icon shown while auto fight is off; ICON_CANCEL_FIGHT replaces it only after the auto system
    /// accepts a servant.
    /// </summary>
    private const string ICON_AUTO_FIGHT   = "icon_fight_auto";
    private const string ICON_CANCEL_FIGHT = "icon_concel_auto";

    /// <summary>
    /// Basic-attack icons chosen by UpdateMainSkillIcon from the role's attribute 26 values 3, 2
    /// and 1 respectively.
    /// </summary>
    private static string FASHI_PUGONG_ICON   = "fight_icon_fashi_pugong";
    private static string GONGSHOU_PUGONG_ICON = "fight_icon_gongshou_pugong";
    private static string ZHANSHI_PUGONG_ICON = "fight_icon_zhanshi_pugong";

    // 战斗伙伴
    private const int TEAM_PLAYER_COUNT = 2;

    //迷你地图
    private const float SCENCE_MAP_WITDH = 170;         //场景x面积
    private const float SCENCE_MAP_HEIGHT= 170;         //场景y面积
    /// <summary>
    /// InitMiniMap divides these sizes by the scene's ground bounds to get m_scaleX and m_scaleY.
    /// </summary>
    private const float MINI_MAP_WITDH = 512;           //地图x面积
    private const float MINI_MAP_HEIGHT = 512;          //地图y面积

    //玩家的动态标记
    private const string PLAYER_ICON_NAME = "icon_027";  //玩家图标名字
    private const string ENEMY_ICON_NAME = "icon_028";   //敌人图标名字
    private const string FRIEND_ICON_NAME = "icon_029";  //队友图标名字
    #endregion

    #region  变量和初始化
    /// <summary>
    /// Inspector references to the boss bar and to the three skill buttons and attack button;
    /// InitStickBinder copies the skill and attack ones into IcStickBinder.
    /// </summary>
    public GameObject m_servantParnter;
    public GameObject m_servantPrefab;
    public GameObject m_bossHpObj;                      //Boss血条对象
    public UISlider m_bossSlider;                       //BossHp血条
    public UISprite[] m_sliderSprites;                  // boss滑动条
    public IcFightSkillUI skill0;
    public IcFightSkillUI skill1;
    public IcFightSkillUI skill2;
    public IcAttackOp attack;
    public UIButtonColor atkBtnColor;
    public GameObject specialTaskDesc;                  //倒计时底图
    public UILabel taskdesc;

    // 主角技能UI列表
    [SerializeField] private IcFightSkillUI[] m_skillObjs = new IcFightSkillUI[3];
    // 战斗英雄对象
    [SerializeField] private IcFightUIServant[] m_fightServantObj = new IcFightUIServant[MAX_ROLE_OBJ_NUM];

    [SerializeField] private GameObject m_NotActivityUI;
    /// <summary>
    /// Set in SetCurrentMap for random maps; it enables the countdown in Update and stops
    /// UpdateFightServant from rebuilding the servant UI.
    /// </summary>
    private bool isActivityMap;
    //世界Boss地图
    private bool m_isWorldBossMap;


    // 当前地图对象
    private CBaseMap m_pNowMap;
    /// <summary>
    /// 场景Boss
    /// </summary>
    private CBaseCreature m_bossRole;

    [SerializeField] private UISprite m_bossIcon;       // boss图
    [SerializeField] private UILabel m_bossName;        // boss名字
    // boss简介
    [SerializeField] private UILabel m_bossDesc;

    [SerializeField] private UISprite m_bossHpCompare;      // 血条对比
    /// <summary>
    /// Row index the boss bar was last drawn at, compared in ShowBossHpObj to tell a same-row drop
    /// from a drop that crosses rows.
    /// </summary>
    private int m_bossHpSliderNum;
    /// <summary>
    /// Last seen value of the boss's attribute 14; the drop animation plays only when the current
    /// value is lower than this.
    /// </summary>
    private int m_currectBossHp;
    /// <summary>
    /// Throttles ShowBossHpObj; its IsReady gate decides which frames redraw the boss bar.
    /// </summary>
    private IcRegulator m_unloadUnusedBossHP;
    /// <summary>
    /// Gates the per-frame world-boss mini-map refresh in Update.
    /// </summary>
    private IcRegulator m_unLoadUnUsedWorldBoss;
    [SerializeField] private UISprite m_bossHpCompareEffect; // 血条对比特效
    private List<IcRole> m_allRoles = new List<IcRole>();
    /// <summary>
    /// Scratch fields written by GetBossCountValue; they hold nothing between calls.
    /// </summary>
    private int val;
    private float f1;
    [SerializeField] private UISprite m_bossHpSliderFrame;   // boss滑动条边框
    private UISprite sprite;
    /// <summary>
    /// Full size of the compare effect; OnBossHpCompareUpdate scales its x by the bar fill, so 0.5
    /// fill gives width 165.
    /// </summary>
    private Vector3 m_BossHpSize = new Vector3(330, 12, 1);

    [SerializeField] private UILabel m_countDownText;   // 倒计时文字
    /// <summary>
    /// Seconds left on an activity map, counted down in CalCountDown.
    /// </summary>
    private float m_countDown;
    private string m_timeText = string.Empty;
    /// <summary>
    /// Seconds spent in the fight, accumulated until IcCommonUIManager reports a win.
    /// </summary>
    private float m_allTime = 0;
    private bool m_isEntityLoaded = false;

    [SerializeField] private UISprite m_pugongIcon;     // 普攻图标
    [SerializeField] private Transform m_buttonEffect;  // 点击英雄动画
    /// <summary>
    /// Portrait slot of the hero currently shown as selected; UpdateRole ignores requests for this
    /// same slot.
    /// </summary>
    private int m_selectIndex = 0;
    /// <summary>
    /// Written directly by UpdateRole without going through MusicLoop, so the music regulator is
    /// not restarted there.
    /// </summary>
    private bool m_musicLoop = false;
    private IcRegulator m_roleMusicRegulator;
    /// <summary>
    /// Guarded flag for a one-shot settlement countdown; ShowToSettlementTime clears it so the
    /// coroutine starts only once.
    /// </summary>
    private bool m_isFirstRoleDialog = true;

    [SerializeField]private UILabel m_toSettlementTimeLab;

    private float actTime = 0;
    private int toSettlementTime = 0;

    [SerializeField] private GameObject m_autoFightButton;
    [SerializeField] private UISprite m_autoFightIcon;

    /// <summary>
    /// Local auto-fight state; TriggerAutoFightButton flips it, and OnDestroy copies it into
    /// IcSystemConfig.autoFight on some maps.
    /// </summary>
    private bool m_autoFight = false;



    private int m_index = -1;

    [SerializeField] private GameObject m_worldBossPlayers;                //世界Boss玩家列表
    [SerializeField] private GameObject m_dpsChild;                           //DPS面版
    private GameObject m_dpsUI = null;
    /// <summary>
    /// Last known alive state per slot, so UpdateRoleInfo handles each death only once; OnEnable
    /// resets every entry to true.
    /// </summary>
    private bool[] m_servantAlive = new bool[6];

    private bool isExecution = true;
    private int tempTime = -1;

    [SerializeField] private IcFightUITeamPlayer[] m_teamPlayers = new IcFightUITeamPlayer[TEAM_PLAYER_COUNT];
    /// <summary>
    /// Scene roles matched to m_teamPlayers by name, resolved lazily in UpdateTeamPlayerHp and then
    /// reused.
    /// </summary>
    private IcRole[] m_playerRoles = new IcRole[TEAM_PLAYER_COUNT];
    /// <summary>
    /// True only when UpdateTeamPlayer filled at least one team-mate widget; it gates the per-frame
    /// health refresh.
    /// </summary>
    private bool m_bUpdateTeamPlayer = false;

    [SerializeField] private GameObject m_gamePause;                   //战斗暂停界面
    [SerializeField] private GameObject m_pauseContinue;               //继续游戏
    [SerializeField] private GameObject m_pauseReturn;                 //返回城镇
    [SerializeField] private GameObject m_helpQuest;

    [SerializeField] private IcMessageQueue m_chatQueue;
    [SerializeField] private GameObject m_taskObject;
    [SerializeField] private GameObject m_finishedTask;
    [SerializeField] private IcRichText m_taskTargetName;
    [SerializeField] private BoxCollider m_fumoPathFindingCollider;

    /// <summary>
    /// Task whose target is shown in the HUD; set by InitTaskInfo only when the task's map id
    /// matches the current map.
    /// </summary>
    private IcTask m_pNowTask = null;

    [SerializeField] private GameObject m_worldBossMap;         //世界Boss地图
    /// <summary>
    /// Mirrors the value last passed to WorldBossMapEnable; ShowWorldBossDpsUI reads it to start
    /// the DPS panel hidden.
    /// </summary>
    private bool   m_isGuoZhan = false;                                 //是否国战

    //迷你地图
    [SerializeField] private Transform m_miniParent;                 //地图
    [SerializeField] private Transform m_dotParent;                  //点

    [SerializeField] private GameObject m_dpsButton;                 //dps面版
    private LayerMask m_mask = 0;
    /// <summary>
    /// Scene-to-mini-map scale factors, set by InitMiniMap and used by SetMiniMap for both the map
    /// offset and the dot positions.
    /// </summary>
    private float m_scaleX = 1.0f;                         //缩放比例x
    private float m_scaleY = 1.0f;                         //缩放比例y
    private IcRole m_enemyRole = null;                     //敌人
    private Vector3 m_fightRolePos = Vector3.zero;         //玩家方掉血位置
    private Vector3 m_enemyPos = Vector3.zero;             //怪物掉血位置


    [SerializeField] private UIAtlas m_fightUIAtlas;
    /// <summary>
    /// One mini-map dot per role id; entries are added once and only hidden afterwards, never
    /// removed.
    /// </summary>
    private Dictionary<long, UISprite> m_roleSprites = new Dictionary<long, UISprite>();                 //小地图角色图片
    private bool m_dpsClick = false;

    [SerializeField] private GameObject m_worldBossParent;         //副本名字版
    [SerializeField] private GameObject m_worldBossMapPrefab;           //副本名字预设

    [SerializeField] private IcFightSkillHp m_addHpSkill;

    [SerializeField] private GameObject m_starEventButton;
    [SerializeField] private GameObject m_showStarEvent;
    [SerializeField] private GameObject m_noShowStarEvent;
    [SerializeField] private GameObject[] m_starEventObjs = new GameObject[3];
    [SerializeField] private UILabel[] m_starEventLable = new UILabel[3];
    [SerializeField] private GameObject helpprefab;
    [SerializeField] private GameObject helpparent;
    private GameObject helpContent;

    private bool m_bShowStarEvent = false;
    /// <summary>
    /// True while the star-event slide animation runs; ClickStarEvent ignores clicks until
    /// UpdateStarEventClick clears it.
    /// </summary>
    private bool m_bEffect = false;
    private float m_iWaitStarClick = 0.0f;

    [SerializeField] private UILabel m_useTime;
    /// <summary>
    /// Time gathered since the last use-time label refresh.
    /// </summary>
    private float m_iTmpTime = 0.0f;

    [SerializeField] private GameObject m_gotoButton;

    [SerializeField] private UISprite m_alarmFrame;
    [SerializeField] private UIStretch m_alarmStretch;
    #endregion

    /// <summary>
    /// Copies the three skill buttons, the attack control and its button color into the
    /// IcStickBinder singleton; nothing happens when that singleton is absent.
    /// </summary>
    void InitStickBinder()
    {
        IcStickBinder ins = IcStickBinder.Instance;
        if (ins != null)
        {
            ins.skill0 = this.skill0;
            ins.skill1 = this.skill1;
            ins.skill2 = this.skill2;
            ins.attack = this.attack;

            ins.atkBtnColor = this.atkBtnColor;
        }
    }

    #region 初始
    /// <summary>
    /// Init runs first because it creates the regulators and subscribes UpdateRole to onRole, which
    /// the other setup steps and later callbacks rely on.
    /// </summary>
    private void Start()
    {
        this.Init();
        this.InitTaskDesc();
        this.InitAutoFightButton();
        this.InitPauseButtons();
        this.InitStarEventButton();
        this.InitGoToButton();

        this.InitStickBinder();

        InitAutoFight();
    }

    /// <summary>
    /// Registers this HUD with IcCommonUIManager and, outside the new-player guide, restores saved
    /// auto fight on client dungeon maps that are neither skill-show nor guide maps. On first
    /// activation Unity runs OnEnable before Start, so both can start InitAutoFightIEnum in the
    /// same session.
    /// </summary>
    public void InitAutoFight()
    {
        IcCommonUIManager.Instance.FightUIMessageManage = this;

        if (!IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            CBaseMap map = CGameWorld.GetMap();
            if (map != null
                && map.IsClientDungeonMap()
                && !map.IsSkillShowMap()
                && !map.IsNewGuideMap())
            {
                bool autoFight = IcSystemConfig.autoFight;
                if (autoFight)
                {
                    StartCoroutine(InitAutoFightIEnum());
                }
            }
        }
    }
    /// <summary>
    /// Re-anchors the selection effect on the previously selected portrait before m_selectIndex is
    /// reset to 0, then marks every slot alive so UpdateRoleInfo can detect fresh deaths.
    /// </summary>
    private void OnEnable()
    {
        
        if( m_fightServantObj[0] != null )
        {
            this.ClickHeroForSwitch(m_fightServantObj[m_selectIndex].gameObject);
        }
        m_selectIndex = 0;
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; ++i)
        {
            m_servantAlive[i] = true;
        }
        IcCommonUIManager.Instance.IsWin = false;
        IcCommonUIManager.Instance.TaskMapId = 0;

        if (!IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            CBaseMap map = CGameWorld.GetMap();
            if (map != null
                && map.IsClientDungeonMap()
                && !map.IsSkillShowMap()
                && !map.IsNewGuideMap())
            {
                bool autoFight = IcSystemConfig.autoFight;
                if (autoFight)
                {
                    StartCoroutine(InitAutoFightIEnum());
                }
            }
        }

    }
    /// <summary>
    /// Regulators are built with 0.5, 0.1 and 60 for the boss bar, the world-boss mini-map and role
    /// dialog audio.
    /// </summary>
    private void Init()
    {
        m_unloadUnusedBossHP = new IcRegulator(0.5f);
        m_unLoadUnUsedWorldBoss = new IcRegulator(0.1f);
        m_roleMusicRegulator = new IcRegulator(60);
        InitFightServantInfo();
        InitTaskButton();
    }

    /// <summary>
    /// 设置当前地图下的信息
    /// </summary>
    private void SetCurrentMap()
    {
        // Applies the map settings to the HUD: countdown label text, activity-map countdown,
        // world-boss panels and the auto-fight button.
        CBaseMap pMap = CGameWorld.GetMap();

        if (pMap != null)
        {
            IcMapSetting setting = pMap.m_setting;
            if (setting != null)
            {
                CountDown = setting.trimName;
                if (pMap.IsRandomMap())
                {
                    // The extra second makes the first displayed value the full limit: a limit of
                    // 60 starts at 61, and after one frame (int)60.98 shows 60.
                    m_countDown = setting.limitTime + 1;
                    isActivityMap = true;
                    if (m_NotActivityUI != null)
                    {
                        m_NotActivityUI.SetActive(false);
                    }
                    CGameWorld.GetItemCollection().Clear();
                }

                if (pMap.IsWorldBossMap())
                {
                    // World boss maps 501, 502 and 503 keep the world-boss map panel hidden; other
                    // world boss maps show it.
                    if (pMap.m_iId == 501 || pMap.m_iId == 502 || pMap.m_iId == 503)
                    {
                        WorldBossMapEnable = false;
                    }
                    else
                    {
                        WorldBossMapEnable = true;
                    }
                    // WorldBossMapEnable runs first because it sets m_isGuoZhan, which
                    // ShowWorldBossDpsUI reads to decide whether the DPS panel starts hidden.
                    ShowWorldBossDpsUI();
                    IsWorldBossMap = true;
                }
                else
                {
                    WorldBossMapEnable = false;
                }

                // Skill-show and first-login show maps hide the auto-fight button entirely.
                if (pMap.IsSkillShowMap() || pMap.IsFirstLoginShowMap())
                {
                    if( m_autoFightButton != null )
                    {
                        m_autoFightButton.SetActive(false);
                    }
                }
            }
        }
    }

    private bool IsWorldBossMap
    {
        get { return m_isWorldBossMap; }
        set { m_isWorldBossMap = value; }
    }

    private bool IsNormalMap
    {
        get
        {
            CBaseMap map = CGameWorld.GetMap();
            if (map != null)
            {
                return map.IsNormalClientDungeonMap();
            }

            return false;
        }
    }

    private bool IsOnlyFightRoleMap
    {
        get
        {
            CBaseMap map = CGameWorld.GetMap();
            if (map != null)
            {
                return map.IsOnlyFightRoleMap();
            }

            return false;
        }
    }

    /// <summary>
    /// Per-map entry point. SetCurrentMap runs before UpdateFightServant because it sets
    /// isActivityMap, which UpdateFightServant checks; UpdateFightServant also hides the add-HP
    /// skill through ClearTeamPlayer, so InitAddHpSkill must come after it to show the skill on
    /// HP-skill maps.
    /// </summary>
    public void UpdateInfo(CBaseMap pMap)
    {
        if (pMap == null)
        {
            return;
        }

        m_pNowMap = pMap;
        this.SetCurrentMap();
        this.UpdateFightServant(m_pNowMap.IsYuanZhengMap());
        this.InitTaskInfo();
        this.InitStarEvent();
        this.InitEscortGoTo();

        if (pMap.IsHpSkillMap())
        {
            this.InitAddHpSkill();
        }

        int level= CGameWorld.MainRole().GetLevel();
        int maoid= CGameWorld.GetMap ().m_iId;
        // Map 1011 at level 1 with auto fight off opens the guide help picture.
        if(level==1 && maoid == 1011 && !m_autoFight)//新手引导
        {
            showHelpPic ();
        }
    }

	//新手引导提示
	void showHelpPic(){
		
        // The first call builds the help content under helpparent at z -35 and makes a click on it
        // hide helpparent; later calls re-show helpparent and replay the help tween.
        if ((UnityEngine.Object)helpprefab != (UnityEngine.Object)null && (UnityEngine.Object)helpContent == (UnityEngine.Object)null)
        {
            helpContent = NGUITools.AddChild(helpparent, helpprefab);
            helpContent.transform.localPosition = new Vector3 (0, 0, -35);
			UIEventListener.Get (helpContent, -1).onClick = hideHelp;
		}
		else {
			if(helpContent!=null){
				helpparent.SetActive(true);

				IcHelpAnimation ani=	helpContent.GetComponent <IcHelpAnimation>();
				ani.beginTween();
			}
			
		}

	}
	void hideHelp(GameObject go){
		helpparent.SetActive (false);
	}

    /// <summary>
    /// 英雄复活事件
    /// </summary>
    public void OnResurreEvent()
    {
        // Re-shows each slot that still has a servant and passes the role to its portrait, so
        // revived servants reappear.
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; ++i)
        {
            IcRole role = CGameWorld.MainRole().GetFightServant(i);
            if (role != null && m_fightServantObj[i] != null)
            {
                m_fightServantObj[i].gameObject.SetActive(true);
                m_fightServantObj[i].ResurreEvent(role);
            }
        }
    }

    /// <summary>
    /// Sets up the boss bar. A boss passed in wins; otherwise the first scene role whose extra data
    /// has slowMotion above 0 is used. BossRowCount must be set before InitBoss, because
    /// GetBossRowValue divides by it, and InitBoss must run before GetBossCountValue, which reads
    /// BossRowHpValue.
    /// </summary>
    public void InitBossInfo(CBaseCreature boss = null)
    {
        if (m_sliderSprites == null)
        {
            return;
        }

        m_allRoles = CGameWorld.GetRoleManager().GetSceneRole();
        
        m_bossRole = boss == null ? GetRoleBoss() : boss;

        if (m_bossHpObj == null)
            return;

        if (m_bossRole == null)
        {
            m_bossHpObj.SetActive(false);
        }
        else
        {
            m_bossHpObj.SetActive(true);
            this.BossIcon = m_bossRole.IconSprite;
            // A top info that is empty or a single space is treated as absent, and only the plain
            // name is shown.
            if (string.IsNullOrEmpty(m_bossRole.GetTopInfo()) || m_bossRole.GetTopInfo() == " ")
            {
                this.BossName = m_bossRole.GetName();
            }
            else
            {
                this.BossName = string.Format("{0}({1})", m_bossRole.GetName(), m_bossRole.GetTopInfo());
            }
        }

        if (m_bossRole != null)
        {
            this.BossRowCount = m_bossRole.getHpSliderNum();
            InitBoss(m_bossRole);
            m_bossHpSliderNum = GetBossCountValue(m_bossRole);
            m_currectBossHp = m_bossRole.GetAttr(14);
        }
    }

    private float BossRowHpValue
    {
        get;set;
    }

    private int BossRowCount
    {
        get;set;
    }

    private void InitBoss(CBaseCreature role)
    {
        BossRowHpValue = GetBossRowValue(role);
    }

    /// <summary>
    /// Returns the first match in m_allRoles, so when several roles qualify the list order decides.
    /// </summary>
    private IcRole GetRoleBoss()
    {
        for (int i = 0; i < m_allRoles.Count; ++i)
        {
            IcRole role = m_allRoles[i];
            if (role != null && role.GetExtraData() != null && role.GetExtraData().GetInt("slowMotion") > 0)
            {
                return role;
            }
        }

        return null;
    }

    private string BossIcon
    {
        set
        {
            if (m_bossIcon != null)
            {
                m_bossIcon.spriteName = value;
            }
        }
    }

    private string BossName
    {
        set
        {
            if (m_bossName != null)
            {
                m_bossName.text = value;
            }
        }
    }

    private string BossDesc
    {
        set
        {
            if (m_bossDesc != null)
            {
                m_bossDesc.text = value;
            }
        }
    }

    /// <summary>
    /// Redraws the boss bar on frames the regulator allows. The slider shows the fill of the
    /// current row: with attribute 1 at 1000 and 4 rows, each row is 250; at 600 the row is 3 and
    /// the slider is (600 - 2*250)/250 = 0.4.
    /// </summary>
    private void ShowBossHpObj()
    {
        if (m_unloadUnusedBossHP == null || !m_unloadUnusedBossHP.IsReady())
        {
            return;
        }

        if (m_bossRole == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_bossRole.GetTopInfo()) || m_bossRole.GetTopInfo() == " ")
        {
            this.BossName = m_bossRole.GetName();
        }
        else
        {
            this.BossName = string.Format("{0}({1})", m_bossRole.GetName(), m_bossRole.GetTopInfo());
        }

        if (m_bossHpObj != null && m_bossSlider != null)
        {
            // BossRowHpValue is -1 when the boss has no rows, so this check keeps the division
            // away from a zero or negative row size.
            if (BossRowHpValue > 0 && !Mathf.Approximately(0, BossRowHpValue))
            {
                m_bossSlider.sliderValue = (m_bossRole.GetAttr(14) - (GetBossCountValue(m_bossRole) - 1) * BossRowHpValue) / BossRowHpValue;
                if (m_bossRole.GetAttr(14) < m_currectBossHp)
                {
                    m_currectBossHp = m_bossRole.GetAttr(14);
                    if (m_bossHpCompare != null && m_bossHpCompareEffect != null)
                    {
                        // Same row as before: tween the lagging compare bar from its old fill down
                        // to the new slider value over 0.4 seconds and flash the effect at half
                        // alpha.
                        if (m_bossHpSliderNum == GetBossCountValue(m_bossRole))
                        {
                            iTween.ValueTo( m_bossHpCompare.gameObject , iTween.Hash(
                           "time" , 0.4f,
                           "from" , m_bossHpCompare.fillAmount,
                           "to" , m_bossSlider.sliderValue,
                           "onupdate" , "OnBossHpCompareUpdate",
                           "onupdatetarget" , this.gameObject,
                           "easetype" , iTween.EaseType.linear));

                            m_bossHpCompareEffect.alpha = 0.5f;
                            TweenAlpha tweenAlpha = TweenAlpha.Begin(m_bossHpCompare.gameObject, 0.4f, 0.01f);
                            tweenAlpha.onFinished = OnTweenAlphaFinished;
                        }
                        else
                        {
                            // The drop crossed rows: the stored row is updated at once and the
                            // coroutine plays the compare bar down through each row in sequence.
                            int oldNum = m_bossHpSliderNum;
                            int newNum = GetBossCountValue(m_bossRole);
                            float oldSlider = m_bossHpCompare.fillAmount;
                            float newSlider = m_bossSlider.sliderValue;
                            m_bossHpSliderNum = GetBossCountValue(m_bossRole);
                            StartCoroutine(UpdateServantExp(oldNum ,newNum , oldSlider , newSlider));
                            

                            m_bossHpCompareEffect.alpha = 0.5f;
                            TweenAlpha tweenAlpha = TweenAlpha.Begin(m_bossHpCompare.gameObject, 0.4f, 0.01f);
                            tweenAlpha.onFinished = OnTweenAlphaFinished;
                        }
                    }
                    else
                    {
                        // Without the compare sprites, only the stored row and value are kept in
                        // sync so the next drop is measured from here.
                        m_bossHpSliderNum = GetBossCountValue(m_bossRole);
                        m_currectBossHp = m_bossRole.GetAttr(14);
                    }
                }

            }

            // While attribute 14 is nonzero the rows are recolored; at zero the whole bar is
            // hidden.
            if (m_bossRole.GetAttr(14) != 0)
            {
                SetBossHpColor(m_bossRole, GetBossCountValue(m_bossRole));
            }
            else
            {
                NGUITools.SetActive(m_bossHpObj, false);
                //世界boss 显示复活
                if (m_bossRole.GetTypeId() == 2039)
                {
                    IcCommonUIManager.Instance.ShowResurrePanel();
                }
            }
        }
    }

    /// <summary>
    /// Animates the compare bar across rows, splitting 0.4 seconds by the share of value lost in
    /// each row. Example with row 250: from row 3 at fill 0.4 to row 2 at fill 0.8, the loss is 100
    /// + 50 = 150, so row 3 drains in 0.267 s and row 2 goes from 1 to 0.8 in 0.133 s. Each step
    /// waits for its own tween before starting the next.
    /// </summary>
    private IEnumerator UpdateServantExp(int oldNum ,int newNum , float oldSlider , float newSlider)
    {
        float allHp = 0;
        // Counts down from the old row to the new one, so the loop runs only when newNum is not
        // above oldNum.
        for(int i = oldNum ; i >= newNum ; i--)
        {
            if (i == oldNum)
            {
                allHp += (oldSlider * BossRowHpValue);
            }
            else if (i == newNum)
            {
                allHp += (1 - newSlider) * BossRowHpValue;
            }
            else
            {
                allHp += BossRowHpValue;
            }
        }

        float hp = 0;
        for (int i = oldNum; i >= newNum; i--)
        {
            if (i == oldNum)
            {
                hp = oldSlider * BossRowHpValue;
                iTween.ValueTo(this.gameObject, iTween.Hash(
                "time", 0.4f * (hp / allHp),
                "from", oldSlider,
                "to", 0.01f,
                "onupdate", "OnBossHpCompareUpdate",
                "easetype", iTween.EaseType.linear));
                // The effect depth changes per step: 8 for rows drained fully to empty, 6 for the
                // final partly drained row.
                m_bossHpCompareEffect.depth = 8;
            }
            else if (i == newNum)
            {
                hp = (1 - newSlider) * BossRowHpValue;
                iTween.ValueTo(this.gameObject, iTween.Hash(
                "time", 0.4f * (hp / allHp),
                "from", 1f,
                "to", newSlider,
                "onupdate", "OnBossHpCompareUpdate",
                "easetype", iTween.EaseType.linear));
                m_bossHpCompareEffect.depth = 6;
            }
            else
            {
                hp = BossRowHpValue;
                iTween.ValueTo(this.gameObject, iTween.Hash(
                "time", 0.4f * (hp / allHp),
                "from", 1f,
                "to", 0.01f,
                "onupdate", "OnBossHpCompareUpdate",
                "easetype", iTween.EaseType.linear));
                m_bossHpCompareEffect.depth = 8;
            }
            yield return new WaitForSeconds(0.4f * (hp / allHp));
        }
    }

    /// <summary>
    /// iTween callback that draws one animation step. A value of exactly 0 is raised to 0.01 so the
    /// bar and effect never collapse to zero width.
    /// </summary>
    private void OnBossHpCompareUpdate(float val)
    {
        if( m_bossHpCompare != null && m_bossHpCompareEffect != null )
        {
            if (val == 0)
            {
                val = 0.01f;
            }
            m_bossHpCompare.fillAmount = val;
            m_bossHpCompareEffect.cachedTransform.localScale = new Vector3(
                m_BossHpSize.x * val , m_BossHpSize.y , m_BossHpSize.z);
        }
    }

    /// <summary>
    /// Hides the compare effect after its alpha tween, undoing the 0.5 flash set in ShowBossHpObj.
    /// </summary>
    private void OnTweenAlphaFinished(UITweener tween)
    {
        if (m_bossHpCompareEffect != null)
        {
            m_bossHpCompareEffect.alpha = 0;
        }
    }

    /// <summary>
    /// Returns the 1-based row that holds the boss's current attribute 14 value, the first i with
    /// ceil(i * row) at or above it. With row 250 and value 600 this is 3; at exactly 500 it is 2.
    /// It returns 0 when there are no rows or the value is above every row.
    /// </summary>
    private int GetBossCountValue(CBaseCreature role)
    {
        val = 0;

        f1 = role.GetAttr(14);
        for (int i = 1; i <= BossRowCount; i++)
        {
            if (Mathf.Ceil(i * BossRowHpValue) >= f1)
            {
                val = i;
                return val;
            }
        }
        return val;
    }

    /// <summary>
    /// Splits attribute 1 evenly across BossRowCount rows (1000 over 4 gives 250); returns -1 when
    /// there are no rows.
    /// </summary>
    private float GetBossRowValue(CBaseCreature role)
    {
        int maxHp = role.GetAttr(1);

        if (BossRowCount > 0)
        {
            return maxHp / (float)BossRowCount;
        }

        return -1;
    }
    private string BossHpSliderFrame
    {
        set
        {
            if (m_bossHpSliderFrame != null)
            {
                m_bossHpSliderFrame.spriteName = value;
            }
        }
    }
    private bool BossHpSliderFrameEnabe
    {
        set
        {
            if (m_bossHpSliderFrame != null)
            {
                m_bossHpSliderFrame.enabled = value;
            }
        }
    }

    /// <summary>
    /// Colors the stacked bar sprites from the current row val. For val 2 or more, sprite i takes
    /// color (val + i) % 5, so val 3 gives orange then blue. For val 1, sprite 0 is made
    /// transparent and sprite 1 red; for val 0, sprite 0 is purple, sprite 1 transparent and sprite
    /// 2 red. The frame is rewritten in each pass, so the last sprite's color decides it.
    /// </summary>
    private void SetBossHpColor(CBaseCreature role, int val)
    {
        if( m_sliderSprites == null )
        {
            return;
        }
        for (int i = 0; i < m_sliderSprites.Length; i++)
        {
            sprite = m_sliderSprites[i];
            // Below two rows the frame is shown; from two rows up it is hidden.
            if (val < 2)
            {
                BossHpSliderFrameEnabe = true;
                switch (i + val)
                {
                    case 1:
                        sprite.color = new Color(1f, 1f, 1f, 0f);
                        break;
                    case 2:
                        sprite.alpha = 1;
                        sprite.spriteName = COLOR_RED_HP;
                        BossHpSliderFrame = COLOR_RED_FRAME;
                        break;
                    default://(紫)
                        sprite.alpha = 1;
                        sprite.spriteName = COLOR_PURPLE_HP;
                        BossHpSliderFrame = COLOR_PURPLE_FRAME;
                        break;
                }
            }
            else
            {
                sprite.alpha = 1;
                BossHpSliderFrameEnabe = false;
                switch ((val + i) % 5)
                {
                    case 0://绿
                        sprite.spriteName = COLOR_GREEN_HP;
                        BossHpSliderFrame = COLOR_GREEN_FRAME;
                        break;
                    case 1://紫
                        sprite.spriteName = COLOR_PURPLE_HP;
                        BossHpSliderFrame = COLOR_PURPLE_FRAME;
                        break;
                    case 2://红
                        sprite.spriteName = COLOR_RED_HP;
                        BossHpSliderFrame = COLOR_RED_FRAME;
                        break;
                    case 3://橙
                        sprite.spriteName = COLOR_ORANGE_HP;
                        BossHpSliderFrame = COLOR_ORANGE_FRAME;
                        break;
                    case 4://蓝
                        sprite.spriteName = COLOR_BLUE_HP;
                        BossHpSliderFrame = COLOR_BLUE_Frame;
                        break;
                    default://(紫)
                        sprite.spriteName = COLOR_PURPLE_HP;
                        BossHpSliderFrame = COLOR_PURPLE_FRAME;
                        break;
                }
            }
        }

        // The row count appears as a multiplier label, for example X3.
        UILabel text = m_bossSlider.GetComponentInChildren<UILabel>();
        if (text == null)
        {
            return;
        }
        text.text = "X" + val;
    }
    #endregion
    #region 生怪和设置怪物位置
    /// <summary>
    /// Instantiates the servant prefab and destroys it at once, then appends servants at indexes 1
    /// and 2 to m_servantList.
    /// </summary>
    private void ShowServantRole()
    {
        GameObject role = Instantiate(m_servantPrefab) as GameObject;
        CUtil.Destroy(role);
        role = null;

        for (int i = 1; i < TEAM_PLAYER_COUNT + 1; ++i)
        {
            IcRole servant = CGameWorld.MainRole().GetFightServant(i);
            if (servant != null)
            {
                m_servantList.Add(servant);
            }
        }
    }
    #endregion
    private List<IcRole> m_servantList = new List<IcRole>();
    /// <summary>
    /// 倒计时文字
    /// </summary>
    private string CountDown
    {
        set
        {
            if (null != m_countDownText)
            {
                m_countDownText.text = value;
            }
        }
    }

    /// <summary>
    /// 计算倒计时
    /// </summary>
    private void CalCountDown()
    {
        if (!IcCommonUIManager.Instance.IsWin)
        {
            m_allTime += Time.deltaTime;
        }
        else
        {
            IcCommonUIManager.Instance.FightAllTime = (int)m_allTime;
        }
        m_countDown -= Time.deltaTime;

        if (m_countDown > 0)
        {
            IcCommonUIManager.Instance.CountDown = (int)m_countDown;
            m_timeText = CUtil.GetFromTimeNum((int)m_countDown);

        }
        else
        {

            // Once the countdown runs out, an activity map closes its map window and opens the
            // baoXiangSuccessPanel window on every later frame as well.
            IcCommonUIManager.Instance.RemainCountDown = 0;
            m_timeText = "00:00";
            if (isActivityMap)
            {
				IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
				IcCommonUIManager.Instance.ShowWindow("baoXiangSuccessPanel", EWindowOpenType.EWT_None, false);
                
            }
        }
        this.CountDown = m_timeText;
    }

    /// <summary>
    /// Per-frame HUD refresh. The mini-map is set up once, on the first frame the map reports
    /// loaded; m_isEntityLoaded also gates SetMiniMap so dots are not placed before the scale is
    /// known.
    /// </summary>
    private void Update()
    {
        this.ShowBossHpObj();

        if (isActivityMap)
        {
            this.CalCountDown();
        }
        this.UpdateUseTime();
        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLoaded() && !m_isEntityLoaded)
        {
            this.InitMiniMap();
            m_isEntityLoaded = true;
        }
        this.UpdateRoleInfo();
        this.UpdateTaskTarget();
        this.UpdateTeamPlayerHp();
        this.UpdateStarEventClick();

        if (m_unLoadUnUsedWorldBoss != null && m_unLoadUnUsedWorldBoss.IsReady() && IsWorldBossMap)
        {
            this.SetMiniMap();
        }

        UpdateRoleMusic();
    }

    /// <summary>
    /// Polls each frame until every fight servant is loaded, then turns auto fight on once and
    /// ends.
    /// </summary>
    IEnumerator InitAutoFightIEnum()
    {
        while (true)
        {
            if (!CGameWorld.MainRole().IsAllFightServantsLoaded())
            {
                yield return null;
            }
            else
            {
                SetAutoFight(true);
                break;
            }
        }
    }

    /// <summary>
    /// Skipped on activity maps. Selects the portrait of the currently controlled servant, or slot
    /// 0 if it is not among the fight servants, then refreshes the attack icon, revived portraits
    /// and team-mates; expedition maps also force auto fight on.
    /// </summary>
    public void UpdateFightServant(bool bYuanZheng = false)
    {
        if( !isActivityMap )
        {
            int index = 0;
            if (CGameWorld.MainRole().GetFightServantIndex(CGameWorld.FightRole(), out index))
            {
                this.UpdateFightRoleInfo(index);
            }
            else
            {
                this.UpdateFightRoleInfo(0);
            }
            UpdateMainSkillIcon(CurrentRole);
            this.OnResurreEvent();

            if (bYuanZheng)
            {
                this.SetAutoFight(true);
            }

            this.UpdateTeamPlayer();
        }
    }

    public IcRole CurrentRole
    {
        get;
        set;
    }

    /// <summary>
    /// Out-of-range indexes and indexes past the servant count are ignored. CurrentRole is set here
    /// before UpdateRole, and InitCurrentState runs even when UpdateRole returns early for an
    /// already selected slot.
    /// </summary>
    public void UpdateFightRoleInfo(int iIndex)
    {
        if (iIndex < 0 || iIndex >= MAX_ROLE_OBJ_NUM || iIndex >= CGameWorld.MainRole().m_fightServants.Count)
        {
            return;
        }

        this.CurrentRole = CGameWorld.MainRole().m_fightServants[iIndex];
        if (m_fightServantObj[iIndex] != null)
        {
            
            UpdateRole(iIndex, m_fightServantObj[iIndex].gameObject);

            this.InitCurrentState();
        }
    }

    /// <summary>
    /// 初始化玩家技能等
    /// </summary>
    public void InitCurrentState()
    {
        this.InitSkill();
    }

    /// <summary>
    /// When the role has no skill for an active skill id, the slot is given that raw id as the
    /// third argument; when a skill is found it gets 0.
    /// </summary>
    private void InitSkill()
    {
        CBaseSkill skill = null;
        IcFightSkillUI skillUI = null;
        for (int i = 0; i < 3; ++i)
        {
            skillUI = m_skillObjs[i];
            if (null == skillUI)
            {
                continue;
            }
            skill = CurrentRole.FindSkill(CurrentRole.GetActiveSkill(i));
            skillUI.UpdateInfo(CurrentRole, skill, skill != null ? 0 : CurrentRole.GetActiveSkill(i));
        }

        UpdateMainSkillIcon(CurrentRole);
    }

    private string PuGongIcon
    {
        set
        {
            if (null != m_pugongIcon)
            {
                m_pugongIcon.spriteName = value;
            }
        }
    }

    /// <summary>
    /// Attribute 26 values 1, 2 and 3 pick the basic-attack icon; any other value leaves the
    /// previous icon.
    /// </summary>
    private void UpdateMainSkillIcon(IcRole role)
    {
        if (role == null)
        {
            return;
        }

        switch ( role.GetAttr(26))
        {
            case 1:
                PuGongIcon = ZHANSHI_PUGONG_ICON;
                break;
            case 2:
                PuGongIcon = GONGSHOU_PUGONG_ICON;
                break;
            case 3:
                PuGongIcon = FASHI_PUGONG_ICON;
                break;
        }
    }

    /// <summary>
    /// Hides every portrait until UpdateRoleInfo finds a servant for it, and subscribes UpdateRole
    /// to onRole; OnDestroy removes that subscription.
    /// </summary>
    private void InitFightServantInfo()
    {
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; ++i)
        {
            if (m_fightServantObj[i] != null)
            {
                m_fightServantObj[i].gameObject.SetActive(false);
            }
        }

        IcCommonUIManager.Instance.onRole += UpdateRole;
    }

    /// <summary>
    /// Auto fight is saved back to config only on client dungeon maps where the player already has
    /// at least one star for that map.
    /// </summary>
    private void OnDestroy()
    {
        IcCommonUIManager.Instance.onRole -= UpdateRole;

        IcCommonUIManager.Instance.FightUIMessageManage = null;

        CBaseMap map = CGameWorld.GetMap();
        if( map != null )
        {
            if( map.IsClientDungeonMap() && CGameWorld.MainRole().GetGuanStar((short)map.m_setting.id) > 0)
            {
                IcSystemConfig.autoFight = m_autoFight;
            }
        }
    }

    /// <summary>
    /// Accepts slots 0 to 5, selects the hero and refreshes every portrait at once instead of
    /// waiting for the next Update.
    /// </summary>
    public void TriggerServantButton(int selIndex)
    {
        if (selIndex < 0 || selIndex > 5)
        {
            return;
        }
        UpdateRole( selIndex , m_fightServantObj[selIndex].gameObject );
        UpdateRoleInfo();
    }

    /// <summary>
    /// Only slots 0 to 2 can be queried here; any other index reports false.
    /// </summary>
    public bool CanClickServant(int selIndex)
    {
        if (selIndex < 0 || selIndex > 2)
        {
            return false;
        }

        if (null != m_fightServantObj[selIndex])
        {
            return m_fightServantObj[selIndex].CanClick;
        }

        return false;
    }

    private void SetFightServantCD(int selIndex)
    {
        if (selIndex < 0 || selIndex > 2)
        {
            return;
        }

        if (null != m_fightServantObj[selIndex])
        {
            m_fightServantObj[selIndex].IsShowcD();
        }
    }

    /// <summary>
    /// Moves the shared selection effect under the clicked portrait and centers it there.
    /// </summary>
    private void ClickHeroForSwitch( GameObject go )
    {
        if (m_buttonEffect != null && null != go)
        {
            m_buttonEffect.gameObject.SetActive(true);
            m_buttonEffect.parent = go.transform;
            m_buttonEffect.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Switches control to the servant at the given index. If the auto system already has data for
    /// the current fighter, the new servant is bound to it first; the UI manager is told of the
    /// change before the world switches. A missing servant is only logged.
    /// </summary>
    public void ChangeServant(int servantIndex)
    {
        IcRole servant = CGameWorld.MainRole().GetFightServant(servantIndex);
        if (servant != null)
        {
            IcRole fight = CGameWorld.FightRole();
            if( CGameWorld.GetAutoSystem().GetData(fight) != null )
            {
                CGameWorld.GetAutoSystem().SetCurrentServant(servant, false);
            }
            IcCommonUIManager.Instance.ChangeHero(CGameWorld.MainRole().GetId(), servant.GetId());
            CGameWorld.SetFightRole(servant, true);
        }
        else
        {
            IcLog.LogError(string.Format("servant not found. servantIndex = {0}", servantIndex));
        }
    }

    /// <summary>
    /// Selects a hero by portrait slot; the same slot or an empty slot does nothing. In online
    /// non-client-dungeon maps the switch is sent to the server; otherwise it is done locally.
    /// Outside only-fight-role maps the new hero loses auto fight and its follow target, and the
    /// old hero is set to auto fight and follows.
    /// </summary>
    private void UpdateRole( int fightServantIndex , GameObject go )
    {
        if (m_selectIndex == fightServantIndex)
        {
            return;
        }

        m_selectIndex = fightServantIndex;

        IcRole newRole = CGameWorld.MainRole().GetFightServant(m_selectIndex);

        if (newRole == null)
            return;

        m_musicLoop = true;
        this.CurrentRole = newRole;
        this.InitCurrentState();
        this.ClickHeroForSwitch(go);
        this.SetFightServantCD(fightServantIndex);
        if( CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsClientDungeonMap() )
        {
            CGameWorld.GetRoleManager().SendChangeFightServant(CurrentRole.m_iDataId);
        }
        else
        {
            IcRole oldRole = CGameWorld.FightRole();
            if (!this.IsOnlyFightRoleMap)
            {
                CurrentRole.SetAutoFight(false);
                CurrentRole.ClearFollowTarget();
            }

            if (m_autoFight)
            {
                CGameWorld.GetAutoSystem().SetCurrentServant(CurrentRole, false);
            }
            // On only-fight-role maps the switch is made with the transfer flag set.
            bool isTransfer = IsOnlyFightRoleMap;

            CGameWorld.SetFightRole(CurrentRole, isTransfer);

            if (!this.IsOnlyFightRoleMap)
            {
                oldRole.SetAutoFight(true);
                CGameWorld.MainRole().UpdateFollowTarget();

            }

        }
        // Flags the game handler that this hero change came from the UI.
        CGameWorld.GetGameHandler().m_bSwitchHeroByUI = true;
    }

    private void SetRoleMusic()
    {
        SetRoleMusic(CurrentRole);
    }

    /// <summary>
    /// Setting this also calls MakeRestartReady on the music regulator.
    /// </summary>
    public bool MusicLoop
    {
        get
        {
            return m_musicLoop;
        }
        set
        {
            m_musicLoop = value;
            if (m_roleMusicRegulator != null)
            {
                m_roleMusicRegulator.MakeRestartReady();
            }
        }
    }

    /// <summary>
    /// Show maps for first login play no dialog. The line is taken from a random living servant
    /// through GetRandomRole; a dialog name that is empty or "0" plays nothing.
    /// </summary>
    private void SetRoleMusic(IcRole role)
    {
        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            if (map.IsFirstLoginShowMap())
            {
                return;
            }
        }

        IcRole randomRole = GetRandomRole();

        if (randomRole != null)
        {
            string audioName = randomRole.GetDialogAudio();
            if (!string.IsNullOrEmpty(audioName) && audioName != "0")
            {
                randomRole.PlayAudio(audioName, 1.0f, false, eRoleAudio.Talk);
                MusicLoop = true;
            }
        }
    }

    /// <summary>
    /// While looping is on, a dialog line plays each time the regulator built with 60 reports
    /// ready.
    /// </summary>
    private void UpdateRoleMusic()
    {
        if( MusicLoop )
        {
            if (m_roleMusicRegulator != null && m_roleMusicRegulator.IsReady())
            {
                SetRoleMusic();
            }
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper value, so every living servant in the list
    /// can be picked.
    /// </summary>
    private IcRole GetRandomRole()
    {
        List<IcRole> roleList = new List<IcRole>();
        roleList.Clear();

        for (int i = 0; i < MAX_ROLE_OBJ_NUM; ++i)
        {
            IcRole role = CGameWorld.MainRole().GetFightServant(i);
            if (role != null && role.IsAlive())
            {
                roleList.Add(role);
            }
        }

        if (roleList.Count == 0)
        {
            return null;
        }

        return roleList[Random.Range(0, roleList.Count)];
    }

    /// <summary>
    /// Syncs each portrait with its servant every frame. A living servant shows and updates its
    /// portrait. A death is handled once per slot through m_servantAlive; when the auto system is
    /// missing or empty, selection falls back to slot 0. Empty slots hide their portrait.
    /// </summary>
    private void UpdateRoleInfo()
    {
        IcRole role = null;

        CBaseMap map = CGameWorld.GetMap();
        if (map == null)
        {
            return;
        }

        bool bInAct = map.IsYuanZhengMap();
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; ++i)
        {
            role = CGameWorld.MainRole().GetFightServant(i);
            if (role != null)
            {
                if (role.IsAlive())
                {
                    m_servantAlive[i] = true;
                    if (!m_fightServantObj[i].gameObject.activeSelf)
                    {
                        m_fightServantObj[i].gameObject.SetActive(true);
                    }

                    m_fightServantObj[i].UpdateInfo(i, role, false, !bInAct);
                }
                else
                {
                    if( m_servantAlive[i] )
                    {
                        m_servantAlive[i] = false;
                        m_fightServantObj[i].UpdateInfo(i, role, true, !bInAct);

                        IcAutoSystem autoSys = CGameWorld.GetAutoSystem();
                        if (autoSys == null || autoSys.IsEmpty())
                        {
                            this.UpdateFightRoleInfo(0);
                        }
                    }
                }
            }
            else
            {
                if (m_fightServantObj[i].gameObject.activeSelf)
                {
                    m_fightServantObj[i].gameObject.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// After a win, starts the settlement countdown once: 6 seconds, or 10 while the scene is in
    /// slow motion.
    /// </summary>
    private void ShowToSettlementTime()
    {
        if (IcCommonUIManager.Instance.IsWin && isExecution)
        {
            float time = 6;
            if (CGameWorld.GetSceneManager().isSlowMotion)
            {
                time = 10;
            }
            isExecution = false;
            StartCoroutine("DoToSettlementTime", time);
        }
    }

    /// <summary>
    /// Accumulates actTime frame by frame until it reaches the given time, updating the whole
    /// seconds left; it stops at once if the label is missing.
    /// </summary>
    IEnumerator DoToSettlementTime(float time)
    {
        if (m_toSettlementTimeLab == null)
        {
            yield break;
        }
        while (actTime < time)
        {
            yield return null;

            actTime += Time.deltaTime;
            toSettlementTime = (int)(time - actTime);
            if (tempTime != toSettlementTime)
            {
                tempTime = toSettlementTime;
            }
        }
    }


    private string AutoFightIcon
    {
        set
        {
            if (m_autoFightIcon != null)
            {
                m_autoFightIcon.spriteName = value;
            }
        }
    }

    private void InitAutoFightButton()
    {
        if (m_autoFightButton != null)
        {
            UIEventListener.Get(m_autoFightButton).onClick = TriggerAutoFightButton;
        }
    }

    /// <summary>
    /// Toggles only when auto fight is on, so calling it while off changes nothing.
    /// </summary>
    public void CancleAutoFight()
    {
        if (m_autoFight)
        {
            this.TriggerAutoFightButton(m_autoFightButton);
        }
    }

    public void SetAutoFight(bool bAutoFight)
    {
        CBaseMap map = CGameWorld.GetMap();
        if( map != null )
        {
            // Checkpoint client dungeons the player has no star on cannot use auto fight; the
            // request is dropped silently here, while TriggerAutoFightButton shows a message
            // instead.
            if( map.IsClientDungeonMap() && map.GetMapTypeSub() == eMapTypeSub.eMapTypeSub_CheckPoint &&
                CGameWorld.MainRole().GetGuanStar((short)map.m_setting.id) < 1)
            {
                return;
            }
        }

        // Requesting false while already off does nothing. Otherwise the first call flips the
        // state once; the second runs only if the flipped state still differs from the request.
        // Example: requesting true while off turns it on once;
        // requesting true while on turns it off, then back on, which re-runs the tank selection
        // and auto-system binding.
        if (bAutoFight || m_autoFight)
        {
            this.TriggerAutoFightButton(null);
            if (bAutoFight != m_autoFight)
            {
                this.TriggerAutoFightButton(null);
            }
        }
    }

    /// <summary>
    /// Toggles auto fight. Turning it on first tries to put the servant in the tank position in
    /// control and select its portrait, then binds the controlled hero to the auto system; if that
    /// binding fails the state reverts to off. Turning it off clears the auto system's current
    /// servant.
    /// </summary>
    private void TriggerAutoFightButton(GameObject go)
    {
        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            if (map.IsClientDungeonMap() && map.GetMapTypeSub() == eMapTypeSub.eMapTypeSub_CheckPoint &&
                CGameWorld.MainRole().GetGuanStar((short)map.m_setting.id) < 1)
            {
                IcMessageQueue.PushMessage(Language.Get("TextAutoFightNeedGuanStar"));

                return;
            }
        }

        m_autoFight = !m_autoFight;

        if (m_autoFight)
        {
            IcRole fightRole = CGameWorld.FightRole();

            IcRole tankRole = CGameWorld.MainRole().GetFightPositionServant(eFightPosition.Tank, true);
            if (tankRole != null)
            {
                if (CGameWorld.TrySetFightRole(tankRole))
                {
                    int index = 0;
                    if (CGameWorld.MainRole().GetFightServantIndex(tankRole, out index))
                    {
                        TriggerServantButton(index);
                    }

                    fightRole = tankRole;
                }
            }
            if (CGameWorld.GetAutoSystem().SetCurrentServant(fightRole, false))
            {
                AutoFightIcon = ICON_CANCEL_FIGHT;
                // During the guide step for clicking auto fight, this also advances the guide.
                if (CGameWorld.GetGuideManager().GuideStep == EGuideStep.EGS_Click_Auto_Fight)
                {
                    if (IcNewGuideManagerUI.Instance != null)
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }
                }

                CGameWorld.MainRole().UpdateFollowTarget();
            }
            else
            {
                m_autoFight = false;
            }
        }
        else
        {
            AutoFightIcon = ICON_AUTO_FIGHT;
            CGameWorld.GetAutoSystem().SetCurrentServant(null, false);
        }
    }

    /// <summary>
    /// Adds a new DPS panel under the world boss player list each time it is called; on maps marked
    /// by m_isGuoZhan it starts hidden.
    /// </summary>
    public void ShowWorldBossDpsUI()
    {
        if (m_worldBossPlayers != null && m_dpsChild != null)
        {
            m_dpsUI = CUtil.AddChild(m_worldBossPlayers, m_dpsChild);
            if (!m_isGuoZhan)
            {
                m_dpsUI.transform.localPosition = new Vector3(0, 0, -10);
            }
            else
            {
                m_dpsUI.transform.localPosition = new Vector3(0, 0, -10);
                m_dpsUI.SetActive(false);
            }
        }
    }

    #region 战斗伙伴
    /// <summary>
    /// Hides both team-mate widgets and the add-HP skill.
    /// </summary>
    private void ClearTeamPlayer()
    {
        for (int i = 0; i < TEAM_PLAYER_COUNT; i++)
        {
            if (m_teamPlayers[i] != null)
            {
                m_teamPlayers[i].gameObject.SetActive(false);
            }
        }

        m_addHpSkill.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only normal team maps show team-mates. Up to three team slots are scanned; empty ones, ones
    /// with data id 0 and the one named like the controlled hero are skipped, and the rest fill the
    /// widgets in order.
    /// </summary>
    private void UpdateTeamPlayer()
    {
        ClearTeamPlayer();

        if( !CGameWorld.GetMap().IsNormalTeamMap() )
        {
            return;
        }

        int index = 0;
        IcRole fightRole = CGameWorld.FightRole();
        LorviVanDataManager ui = CGameWorld.GetUIDataManager();
        for (int i = 0; i < 3; ++i)
        {
            if (ui.m_teamRole[i] == null || ui.m_teamRole[i].m_iDataId == 0
                || string.Compare(ui.m_teamRole[i].m_szName, fightRole.GetName()) == 0)
            {
                continue;
            }

            m_teamPlayers[index].gameObject.SetActive(true);
            m_teamPlayers[index].UpdateInfo(ui.m_teamRole[i]);
            index++;
        }

        m_bUpdateTeamPlayer = index > 0;
    }

    /// <summary>
    /// Looks up each team-mate by name until found and shows attribute 14 divided by attribute 1,
    /// for example 300 over 1200 as 0.25.
    /// </summary>
    private void UpdateTeamPlayerHp()
    {
        if( !m_bUpdateTeamPlayer )
        {
            return;
        }

        for (int i = 0; i < TEAM_PLAYER_COUNT; i++)
        {
            if( m_playerRoles[i] == null )
            {
                m_playerRoles[i] = CGameWorld.GetRoleManager().GetRoleByName(m_teamPlayers[i].GetPlayerName());
                if( m_playerRoles[i] == null )
                {
                    continue;
                }
            }
            int hp = m_playerRoles[i].GetValidAttr(14);
            m_teamPlayers[i].UpdateHp(hp / (float)m_playerRoles[i].GetValidAttr(1));
        }
    }
    #endregion

    #region 暂停菜单

    /// <summary>
    /// Opens the pause panel and freezes time with timeScale 0, except on team dungeon and dungeon
    /// maps.
    /// </summary>
    private void ReturnToCity()
    {
        if( m_gamePause != null )
        {
            m_gamePause.SetActive(true);
        }

        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            if (map.GetMapType() != eMapType.eMapType_dungeon_team && map.GetMapType() != eMapType.eMapType_dungeon)
            {
                Time.timeScale = 0.0f;
            }
        }
    }

    private void InitPauseButtons()
    {
        if (m_pauseContinue != null)
        {
            UIEventListener.Get(m_pauseContinue).onClick = TriggerPauseContinueButton;
        }

        if (m_pauseReturn != null)
        {
            UIEventListener.Get(m_pauseReturn).onClick = TriggerPauseReturnButton;
        }

        if (m_helpQuest != null)
        {
            UIEventListener.Get(m_helpQuest).onClick = TriggerHelpButton;
        }
    }

    /// <summary>
    /// Closes the pause panel and restores normal time, undoing the freeze from ReturnToCity.
    /// </summary>
    private void TriggerPauseContinueButton(GameObject go)
    {
        if (m_gamePause != null)
        {
            m_gamePause.SetActive(false);
        }
        Time.timeScale = 1;
    }
    private void TriggerHelpButton(GameObject go)
    {
		showHelpPic ();
    }

    /// <summary>
    /// During the new-player guide, map 2001 returns at once and deletes the function guide; other
    /// guide maps ask before skipping the guide. Outside the guide a confirm box is shown first.
    /// </summary>
    private void TriggerPauseReturnButton(GameObject go)
    {
        if (IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            if (CGameWorld.GetMap().m_iId == 2001)
            {
                ReturnToCityMap();
                IcNewGuideManagerUI.Instance.DeleteFunctionGuide(true);
            }
            else
            {
                IcMessageBox.ShowMessage(Language.Get("TextQuitNewGuide"), Language.Get("OK"), Language.Get("Cancel"),
                    SetForceReturnToCity);
            }
        }
        else
        {
            IcMessageBox.ShowMessage(Language.Get("TextReturnCityTips"), Language.Get("OK"), Language.Get("Cancel"),
                ReturnToCityMapSure);
        }
    }

    private void ReturnToCityMapSure(object[] args)
    {
        ReturnToCityMap();
    }

    private void SetForceReturnToCity(object[] args)
    {
        IcNewGuideManagerUI.Instance.OnTriggerSkipButton(null);
        ReturnToCityMap();
    }

    /// <summary>
    /// Restores timeScale 1 because the pause menu may have set it to 0. Leaving a skill-show map
    /// tells the UI manager to open the attribute panel and restores the selected creature.
    /// </summary>
    private void ReturnToCityMap()
    {
        CGameWorld.GetSceneManager().ReturnToCity();
        Time.timeScale = 1.0f;
        if (CGameWorld.GetMap().IsSkillShowMap())
        {
            IcCommonUIManager.Instance.FightDeadChoose = "attributepanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            CGameWorld.GetUIDataManager().SelectCreature = CGameWorld.GetUIDataManager().SelEctSkillCreature;
        }
    }
    #endregion

    public IcMessageQueue GetChatQueue()
    {
        return m_chatQueue;
    }

    private string TaskTargetText
    {
        set
        {
            if (null != m_taskTargetName)
            {
                m_taskTargetName.text = value;
            }
        }
    }

    /// <summary>
    /// Shows the task panel for the task tied to this map: the FuMo task on world maps, the
    /// TuanZhan task on task maps. When bXunLu is set, auto fight is switched off and path finding
    /// to the target starts.
    /// </summary>
    public void InitTaskInfo( bool bXunLu = false )
    {
        if (m_pNowMap == null)
        {
            return;
        }

        m_pNowTask = null;
        m_taskObject.SetActive(false);
        if (m_pNowMap.IsWorldMap() || m_pNowMap.IsTaskMap())
        {
            IcTask pTask = null;
            if (m_pNowMap.IsWorldMap())
            {
                pTask = CGameWorld.GetTaskManager().m_pNowDoTask[(int)ETaskIndex.TaskFuMo];
            }
            else
            {
                pTask = CGameWorld.GetTaskManager().m_pNowDoTask[(int)ETaskIndex.TaskTuanZhan];
            }
            
            if (pTask != null && pTask.m_mapId == m_pNowMap.m_iId)
            {
                m_pNowTask = pTask;
                m_taskObject.SetActive(true);
                if( bXunLu )
                {
                    this.SetAutoFight(false);
                    this.OnFuMoPathFinding(null);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes every frame. A finished TuanZhan task tries to claim its award on each frame until
    /// AwardTask succeeds, which clears the task and hides the panel.
    /// </summary>
    private void UpdateTaskTarget()
    {
        if (m_pNowTask != null)
        {
            if (m_pNowTask.CheckFinished())
            {
                m_finishedTask.SetActive(true);
                m_fumoPathFindingCollider.enabled = false;
                this.TaskTargetText = string.Empty;
                if (m_pNowTask.GetTaskIndex() == ETaskIndex.TaskTuanZhan)
                {
                    this.FinishedTuanZhanTask();
                }
            }
            else
            {
                m_finishedTask.SetActive(false);
                m_fumoPathFindingCollider.enabled = true;
                // The task state is wrapped in IcRichText markup before being shown.
                this.TaskTargetText = string.Format("#u2{0}/u", m_pNowTask.GetTaskState());
            }
        }
    }

    private void InitTaskButton()
    {
        if (null != m_finishedTask)
        {
            UIEventListener.Get(m_finishedTask).onClick += ClickFinishedTask;
        }

        if (null != m_fumoPathFindingCollider)
        {
            UIEventListener.Get(m_fumoPathFindingCollider.gameObject).onClick = OnFuMoPathFinding;
        }

	}

    /// <summary>
    /// TuanZhan tasks are awarded directly; other tasks turn auto fight off first and then claim
    /// the FuMo award.
    /// </summary>
    private void ClickFinishedTask(GameObject go)
    {
        if (m_pNowTask != null)
        {
            if (m_pNowTask.GetTaskIndex() == ETaskIndex.TaskTuanZhan)
            {
                this.FinishedTuanZhanTask();
            }
            else
            {
                this.SetAutoFight(false);
                CGameWorld.GetTaskManager().AwardFuMoTask(m_pNowTask.m_id);
            }
        }
    }

    private void FinishedTuanZhanTask()
    {
        if (m_pNowTask != null && CGameWorld.GetTaskManager().AwardTask(m_pNowTask.m_id , 1))
        {
            m_pNowTask = null;
            m_taskObject.SetActive(false);
        }
    }

    /// <summary>
    /// Navigates to the task target at half its stored map coordinates, so a target stored as 300,
    /// 120 becomes 150, 60.
    /// </summary>
    private void OnFuMoPathFinding(GameObject go)
    {
        if (m_pNowTask == null)
        {
            return;
        }
        IcCommonUIManager.Instance.FightDeadChooseEnable = false;
        IcNavigationSystem.SetTarget(m_pNowTask.m_mapId, m_pNowTask.m_mapX / 2, m_pNowTask.m_mapY / 2);
    }

    /// <summary>
    /// Sets the world boss map panel active and records the same value in m_isGuoZhan; both are
    /// left unchanged when the panel is missing.
    /// </summary>
    private bool WorldBossMapEnable
    {
        set
        {
            if (m_worldBossMap != null)
            {
                m_worldBossMap.SetActive(value);
                m_isGuoZhan = value;
            }
        }
    }

    /// <summary>
    /// Scales the ground bounds to the 512 mini-map: ground 170 wide gives a scale of about 3.01.
    /// It also wires the DPS and world boss detail buttons.
    /// </summary>
    private void InitMiniMap()
    {
        m_mask |= CUtil.GroundLayer;

        Bounds bound = IcHeightMapUtil.GetSceneBounds(m_mask);
        m_scaleX = MINI_MAP_WITDH / bound.size.x;
        m_scaleY = MINI_MAP_HEIGHT / bound.size.z;

        if (m_dpsButton != null)
        {
            UIEventListener.Get(m_dpsButton).onClick = TriggerDpsButton;
        }
        if (m_worldBossMap != null)
        {
            UIEventListener.Get(m_worldBossMap).onClick = TriggerWorldBossDetail;
        }
    }

    /// <summary>
    /// Shifts the map opposite to the controlled hero so the hero stays at the center, then places
    /// a dot for every scene role at its position times the scale, at z -10.
    /// </summary>
    private void SetMiniMap()
    {
        if (!m_isEntityLoaded)
        {
            return;
        }

        if (m_miniParent == null || m_dotParent == null)
        {
            return;
        }
        

        if (CGameWorld.FightRole() != null && CGameWorld.FightRole().GetGameObject() != null)
        {
            m_fightRolePos = CGameWorld.FightRole().GetLocalPosition();
            m_miniParent.localPosition = new Vector3(-m_fightRolePos.x * m_scaleX, -m_fightRolePos.z * m_scaleY, 0);

            m_allRoles = CGameWorld.GetRoleManager().GetSceneRole();
            SetSpriteEnable();
            // The index counts null entries as well, so a dot's name matches the role's position
            // in the list when the dot was created.
            int index = -1;
            if (m_allRoles != null && m_allRoles.Count > 0)
            {
                for (int i = 0; i < m_allRoles.Count; i++)
                {
                    IcRole role = m_allRoles[i];
                    index++;
                    if (role == null)
                    {
                        continue;
                    }
                    SetRoleSprite(index, role);
                    m_fightRolePos = role.GetLocalPosition();
                    if (m_roleSprites.ContainsKey(role.GetId()))
                    {
                        m_roleSprites[role.GetId()].cachedTransform.localPosition = new Vector3(m_fightRolePos.x * m_scaleX, m_fightRolePos.z * m_scaleY, -10);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Dots stay in m_roleSprites forever; roles that have left the role manager only get their dot
    /// disabled.
    /// </summary>
    private void SetSpriteEnable()
    {
        foreach (var item in m_roleSprites)
        {
            if (CGameWorld.GetRoleManager().GetRole(item.Key) != null)
            {
                item.Value.enabled = true;
            }
            else
            {
                item.Value.enabled = false;
            }
        }
    }

    /// <summary>
    /// Creates a dot once per role id; its icon is fixed at creation, so a role keeps its original
    /// icon.
    /// </summary>
    private void SetRoleSprite(int index, IcRole role)
    {
        if (role == null)
        {
            return;
        }

        if (m_roleSprites.ContainsKey(role.GetId()))
        {
            return;
        }

        string spriteName = string.Empty;
        if (role.GetId() == CGameWorld.FightRole().GetId())
        {
            spriteName = PLAYER_ICON_NAME;
        }
        else
        {
            if (CGameWorld.FightRole().GetAttr(24) == role.GetAttr(24))
            {
                spriteName = FRIEND_ICON_NAME;
            }
            else
            {
                spriteName = ENEMY_ICON_NAME;
            }
        }

        UISprite sprite = CreateSprite(index, spriteName);
        m_roleSprites.Add(role.GetId(), sprite);
    }

    /// <summary>
    /// Returns null when no atlas is assigned in the inspector.
    /// </summary>
    private UISprite CreateSprite(int index, string spriteName)
    {
        if (m_fightUIAtlas == null)
        {
            return null;
        }

        UISprite widget = NGUITools.AddWidget<UISprite>(m_dotParent.gameObject);
        widget.name = index.ToString();
        widget.atlas = CGameWorld.GetResources().GetAtlas("picData/EU_FightMain/EU_FightmainUI");
        widget.spriteName = spriteName;
        widget.MakePixelPerfect();
        return widget;
    }

    /// <summary>
    /// Flips the DPS panel between shown and hidden; m_dpsClick starts false, so the first click
    /// shows it.
    /// </summary>
    private void TriggerDpsButton(GameObject go)
    {
        m_dpsClick = !m_dpsClick;
        if (m_dpsUI != null)
        {
            m_dpsUI.SetActive(m_dpsClick);
        }
    }

    /// <summary>
    /// Each click adds another detail panel from the prefab.
    /// </summary>
    private void TriggerWorldBossDetail(GameObject go)
    {
        if (m_worldBossParent == null||m_worldBossMapPrefab==null)
        {
            return;
        }
        CUtil.AddChild(m_worldBossParent,  m_worldBossMapPrefab);
    }

    private void InitAddHpSkill()
    {
        m_addHpSkill.gameObject.SetActive(true);
        m_addHpSkill.InitInfo();
    }

    public void ResetAddHpTime()
    {
        if (null != m_addHpSkill)
        {
            m_addHpSkill.ResetAddHpTime();
        }
    }
    /// <summary>
    /// Dungeon maps that are not client dungeons get the star-event button, filled with the map's
    /// three star-event states, and open expanded when the saved setting says so. The use-time
    /// panel is hidden on world boss maps.
    /// </summary>
    private void InitStarEvent()
    {
        m_bShowStarEvent = false;
        m_starEventButton.SetActive(false);
        if (m_pNowMap.IsDungeonMap() && !m_pNowMap.IsClientDungeonMap())
        {
            m_starEventButton.SetActive(true);
            m_showStarEvent.SetActive(m_bShowStarEvent);
            m_noShowStarEvent.SetActive(!m_bShowStarEvent);
            for (int i = 0; i < 3; ++i)
            {
                m_starEventLable[i].text = m_pNowMap.GetStarEventState(i);
            }

            if (CGameWorld.IsSystemSeting(eSystemSeting.ESystemSeting_ShowStarEvent))
            {
                this.InitShowStarEvent();
            }
        }

        if (m_pNowMap.IsWorldBossMap())
        {
            m_useTime.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_useTime.gameObject.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A special task description that is empty or "0" hides the countdown backdrop; otherwise the
    /// map description is shown on it.
    /// </summary>
    private void InitTaskDesc()
    {
        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            IcMapSetting setting = map.m_setting;
            if (!string.IsNullOrEmpty(setting.specialTaksDesc) && setting.specialTaksDesc != "0")
            {
                specialTaskDesc.SetActive(true);
                taskdesc.text = setting.GetMapDesc();
            }
            else
            {
                specialTaskDesc.SetActive(false);
            }
        }
    }

    private void InitStarEventButton()
    {
        if (null != m_starEventButton)
        {
            UIEventListener.Get(m_starEventButton).onClick = ClickStarEvent;
        }
    }

    /// <summary>
    /// Saves the shown setting and places the three star entries at x -30, stacked at y 25, 0 and
    /// -25.
    /// </summary>
    private void InitShowStarEvent()
    {
        m_bShowStarEvent = true;
        CGameWorld.SetSystemSeting(eSystemSeting.ESystemSeting_ShowStarEvent, m_bShowStarEvent);
        m_showStarEvent.SetActive(m_bShowStarEvent);
        m_noShowStarEvent.SetActive(!m_bShowStarEvent);
        for (int i = 0; i < 3; ++i)
        {
            m_starEventObjs[i].transform.localPosition = new Vector3(-30, 25 - i * 25, 0);
        }
    }

    /// <summary>
    /// Toggles the star-event list and saves the choice. Showing slides the entries in to x -30
    /// with delays 0, 0.2 and 0.4; hiding slides them out to x 250 in reverse order with the same
    /// delays. The 0.6 second wait covers both animations and blocks clicks until it ends.
    /// </summary>
    private void ClickStarEvent(GameObject go)
    {
        if( m_bEffect )
        {
            return;
        }

        m_bShowStarEvent = !m_bShowStarEvent;

        CGameWorld.SetSystemSeting(eSystemSeting.ESystemSeting_ShowStarEvent, m_bShowStarEvent);

        if( m_bShowStarEvent )
        {
            // When showing, the open panel is swapped in at once so the entries slide into view;
            // when hiding, the swap waits for UpdateStarEventClick.
            m_showStarEvent.SetActive(m_bShowStarEvent);
            m_noShowStarEvent.SetActive(!m_bShowStarEvent);
            for (int i = 0; i < 3; ++i)
            {
                iTween.MoveTo(m_starEventObjs[i], iTween.Hash(
                    "islocal" , true,
                    "x" , -30,
                    "time" , 0.2f,
                    "easetype" , iTween.EaseType.easeInOutBack ,
                    "delay" , 0.2f * i));
            }
        }
        else
        {
            for (int i = 2; i >= 0; --i)
            {
                iTween.MoveTo(m_starEventObjs[i], iTween.Hash(
                    "islocal", true,
                    "x", 250,
                    "time", 0.2f,
                    "easetype", iTween.EaseType.easeInQuad,
                    "delay", 0.2f * (3 - i - 1)));
            }
        }
        m_iWaitStarClick = 0.6f;
        m_bEffect = true;
    }

    /// <summary>
    /// Counts down the click lock and applies the final panel visibility once the animation time is
    /// over.
    /// </summary>
    private void UpdateStarEventClick()
    {
        if (m_bEffect)
        {
            m_iWaitStarClick -= Time.deltaTime;
            if (m_iWaitStarClick < 0)
            {
                m_showStarEvent.SetActive(m_bShowStarEvent);
                m_noShowStarEvent.SetActive(!m_bShowStarEvent);

                m_bEffect = false;
            }
        }
    }

    /// <summary>
    /// Indexes outside 0 to 2 are ignored.
    /// </summary>
    public void UpdateStarEvent(int iIndex , string strName)
    {
        if (iIndex < 0 || iIndex >= 3)
        {
            return;
        }

        m_starEventLable[iIndex].text = strName;
    }

    private void UpdateStarEvent()
    {
        if( !m_bShowStarEvent || !m_pNowMap.IsDungeonMap() )
        {
            return;
        }
        for (int i = 0; i < 3; ++i)
        {
            m_starEventLable[i].text = m_pNowMap.GetStarEventState(i);
        }
    }

    /// <summary>
    /// Refreshes the fight-time label about once a second; the counter resets to zero, so the
    /// fraction past one second is dropped.
    /// </summary>
    private void UpdateUseTime()
    {
        m_iTmpTime += Time.deltaTime;
        if (m_iTmpTime >= 1.0f)
        {
            m_iTmpTime = 0.0f;
            m_useTime.text = string.Format(Language.Get("fightUseTime"), CUtil.GetFromTimeNum(CGameWorld.GetMap().FightUseTime));
        }
    }

    private void InitGoToButton()
    {
        m_gotoButton.SetActive(false);
        UIEventListener.Get(m_gotoButton).onClick = OnClickGoTo;
    }

    /// <summary>
    /// The go-to button is shown only on escort maps.
    /// </summary>
    private void InitEscortGoTo()
    {
        m_gotoButton.SetActive(m_pNowMap.IsEscortMap());
    }

    /// <summary>
    /// Requires clicks to be allowed, an escort map and main role level 40 or higher. It marks
    /// every monster dead, stops servant auto fight, reports the boss kill for this map and waits
    /// on the escort wait type; without a boss only an error is logged.
    /// </summary>
    private void OnClickGoTo(GameObject go)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }

        if (m_pNowMap == null || !m_pNowMap.IsEscortMap())
        {
            return;
        }

        if (CGameWorld.MainRole().GetLevel() < 40)
        {
            return;
        }

        m_pNowMap.m_bShowReconnectWaitingUI = true;
        m_pNowMap.MakeMonsterAllDead(true);

        CGameWorld.MainRole().SetFightServantAutoFight(false);
        IcRoleInfo bossMonster = m_pNowMap.GetMonsterBoss();
        if (bossMonster != null)
        {
            CGameWorld.GetGameHandler().SendDungeonKillMonster(m_pNowMap.m_iId, bossMonster.GetTypeId(), 0, 0, 3);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeEscort, null);
        }
        else
        {
            IcLog.LogError("护送本找不到boss");
        }
    }

    #region 副本报警UI

    /// <summary>
    /// Restarts the alarm pulse from the beginning; the coroutine is started by name so
    /// StopCoroutine by the same name can cancel a running pulse.
    /// </summary>
    public void ShowAlarm()
    {
        if (m_alarmFrame != null)
        {
            StopCoroutine("AlarmCoroutine");
            StartCoroutine("AlarmCoroutine");
        }
    }

    /// <summary>
    /// Hides the frame and ends blinking; BlinkCoroutine sees isBlink false on its next frame and
    /// stops.
    /// </summary>
    public void HideAlarm()
    {
        if (m_alarmFrame != null)
        {
            m_alarmFrame.enabled = false;   
        }
        isBlink = false;
        isPause = false;
    }

    /// <summary>
    /// Starts blinking if it is not running. While it runs, force clears a pause left by an alarm
    /// pulse.
    /// </summary>
    public void BlinkAlarm(bool force = false)
    {
        if (isBlink)
        {
            if (isPause && force)
            {
                isPause = false;
            }
        }
        else
        {
            StartCoroutine("BlinkCoroutine");
        }
    }

    /// <summary>
    /// One-second pulse: alpha rises from 0 to 0.45 by easeInExpo over 0.2 s, then falls linearly
    /// to 0 over 0.8 s; at 0.6 s it is 0.45 * (1 - 0.5) = 0.225. While blinking, the blink is
    /// paused so the two do not fight over alpha; afterwards the blink resumes, or the frame is
    /// disabled if no blink runs.
    /// </summary>
    IEnumerator AlarmCoroutine()
    {
        float acTime = 0;
        float duration = 1.0f;
        float easeIn = 0.2f;
        float fadeOut = 0.8f;
        m_alarmFrame.enabled = true;
        float alpha = 0;
        while (acTime < duration)
        {
            if (isBlink)
            {
                isPause = true;
            }

            if (acTime < easeIn)
            {
                alpha = IcMathUtil.easeInExpo(0, 0.45f, acTime / easeIn);
            }
            else
            {
                alpha = Mathf.Lerp(0.45f, 0, (acTime - easeIn) / fadeOut);
            }

            m_alarmFrame.alpha = alpha;

            acTime += Time.deltaTime;

            yield return null;
        }

        if (isBlink)
        {
            isPause = false;
        }
        else
        {
            m_alarmFrame.enabled = false;
        }
    }

    /// <summary>
    /// True while BlinkCoroutine should keep running; clearing it ends the coroutine.
    /// </summary>
    public bool isBlink
    {
        get;
        set;
    }

    /// <summary>
    /// While true, BlinkCoroutine leaves the frame alpha alone; AlarmCoroutine sets it during a
    /// pulse.
    /// </summary>
    public bool isPause
    {
        get;
        set;
    }

    /// <summary>
    /// Blinks until isBlink is cleared. PingPong of Time.time * 0.6 over 0.45 rises from 0 to 0.45
    /// in 0.75 s and falls back in 0.75 s, a 1.5 s cycle tied to global time, not to when blinking
    /// began.
    /// </summary>
    IEnumerator BlinkCoroutine()
    {
        float acTime = 0;
        float frequency = 0.6f;
        m_alarmFrame.enabled = true;
        float alpha = 0;
        isBlink = true;
        while (isBlink)
        {
            if (!isPause)
            {
                alpha = Mathf.PingPong(Time.time * frequency, 0.45f);

                m_alarmFrame.alpha = alpha;

                acTime += Time.deltaTime;
            }

            yield return null;
        }
        isPause = false;
    }
    #endregion
}

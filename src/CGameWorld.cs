/*
 * Acts as the persistent root of the game client: one scene object that survives level loads,
 * builds the shared subsystems and exposes them through static getters. Awake creates the
 * resource, asset and SDK managers and picks up sibling components, and Start initializes the UI.
 * The public Init then loads the data managers in a fixed order and stops at the first one that
 * fails. Each frame, UpdateGameWorld polls the login and map connections and the scene systems,
 * but only once the init flag is set, while a whole-second tick advances the server clock and the
 * reconnect timer. The class also holds the quit and login packet flow, the wait indicator, click
 * throttling, stored settings bits, camera-facing titles and UDP usage reports.
 */
#define ProfileGame

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System;
using System.Net;
using Mono.Xml;
using System.Security.Cryptography.X509Certificates;


public class CGameWorld : MonoBehaviour
{
    const string URL_DOWNLOAD = "http://interface.downloads.example/Mobile/GetDownLoadUrl.aspx?";

    /// <summary>
    /// Starting value for generated entity ids: 1L &lt;&lt; 32 is 4294967296, so ids from CreateId
    /// sit above the 32-bit range.
    /// </summary>
    const long g_cStartId = 1L << 32;

    [HideInInspector]
    public bool enableProcessTouch = true;

    public bool m_gameEditor = true;
    public IcSceneManager m_sceneManager = null;
    public LorviVanManager m_uiManager = null;
    public IcDebugGizmos m_debugGizmos = null;
    public bool m_showScreenLog = false;
    public IcMotionBinder motionBinder = null;
    public bool m_loadAssetBundle = true;
    public bool m_useNavMesh = false;
    public bool m_updateRoleAI = true;
    public bool m_showServerList = false;

    private ulong m_linkId = 100;     // 登陆位置



    private CMapNet m_mapNet = new CMapNet();
    private CLoginNet m_loginNet = new CLoginNet();

    /// <summary>
    /// Whole seconds already counted by Update. Because it is an int, the fractional remainder
    /// stays in the gap to realtimeSinceStartup and is carried into the next tick.
    /// </summary>
    private int m_secondsSinceStartUp = 0;

    private string m_strUserName = string.Empty;
    private string m_strUserPwd = "123456";

    private sbyte m_loginType = 1;

    private EGameStatusType m_eCurGameStatus = EGameStatusType.EGameStatusLoading; //当前游戏状态
    private EGameStatusType m_eNextGameStatus = EGameStatusType.EGameStatusAccountInput; //下一个游戏状态


    /// <summary>
    /// Next id handed out by CreateId; it is post-incremented, so it only grows during a session.
    /// </summary>
    private long m_iStartId = g_cStartId;

    private IcWaitConnect m_waitConnect;     //连接界面等待菊花
    /// <summary>
    /// Wait indicator type currently open, with EWaitTypeNone meaning no wait; WaitClose clears it
    /// only when the caller passes this same type.
    /// </summary>
    private EWaitType m_iNowWaitType;

    private bool m_bInit;

    /// <summary>
    /// Title transforms created by AddTitle; LateUpdate turns them toward the camera and drops
    /// entries whose objects were destroyed.
    /// </summary>
    private List<Transform> m_titleTrans = new List<Transform>();


    public DateTime createRoleTime;

    /// <summary>
    /// Seconds accumulated by HandleReconnect since its last reconnect request; reset to zero when
    /// it fires.
    /// </summary>
    private float m_fHandleReconnectInterval;

    [HideInInspector]
    public bool m_bReconnect = false;     //是否重连
    [HideInInspector]
    public int m_cachedSelectedRoleIndex = 0;
    /// <summary>
    /// Login server address and port from the last successful ConnectLoginServer call.
    /// </summary>
    [HideInInspector]
    public string m_cachedLoginIP = null;
    [HideInInspector]
    public int m_cachedLoginPort = 0;
    [HideInInspector]
    public bool m_bshopReconnect = false;     //是否因为限制必须在商城商品面重连，而不再大厅界面

    /// <summary>
    /// Role seen by script code; InitMainRole and SetFightRole keep it equal to the fight role, and
    /// ResetGameWorld clears it.
    /// </summary>
    public static IcRole g_ScriptRole;
    public static string g_ScriptParams;


    /// <summary>
    /// Private constructor, so other code cannot create the component with new; Unity still
    /// instantiates it when the component is loaded.
    /// </summary>
    private CGameWorld()
    {
    }



    /// <summary>
    /// Makes this object persist across scene loads, fixes the frame rate and builds the managers
    /// that do not need the UI. g_gameWorld is assigned only near the end, so the steps before it
    /// must not call GetApp.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // vSync has to be off for targetFrameRate to take effect; the game then aims at 30 frames
        // per second.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The intro movie fills the screen and any input cancels it.
        Handheld.PlayFullScreenMovie("film.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);

        InitSDKMgr();

        // Uses g_SDKManager, which InitSDKMgr assigned on the line above, so the two calls must
        // stay in this order.
        CGameWorld.GetSDKManager().DoAfaterMovie();    
     
        g_ResourceManager = new IcResourceManager();

        // Sibling components are looked up on this same object. A missing one only logs a warning,
        // and its getter then returns null for the rest of the session.
        g_coroutineManager = this.GetComponent<IcCoroutineManager>();
        if (g_coroutineManager == null)
        {
            IcLog.LogWarning("IcCoroutineManager not found.");
        }

        g_AssetManager = new IcAssetManager();
        g_AssetManager.Start();

        g_Resources = this.GetComponent<IcResources>();
        if (g_Resources == null)
        {
            IcLog.LogWarning("IcResources not found.");
        }


        g_CameraManager = this.GetComponent<IcCameraManager>();
        if (g_CameraManager == null)
        {
            IcLog.LogWarning("IcCameraManager not found.");
        }

        g_GestureHandler = this.GetComponent<IcGestureHandler>();
        if (g_GestureHandler == null)
        {
            IcLog.LogWarning("IcGestureHandler not found.");
        }

        IcSurroundProcessor.Initialize();

        g_gameWorld = this;

        // Loads the config that DownloadApp and the usage reports later read through GetCurConfig.
        g_gameConfig.Load();

        // Seeds the settings bitmask in PlayerPrefs before anything reads it through
        // IsSystemSeting.
        InitSystemSeting();
        
        Language.LoadLanguage();
    }

    private void OnJPushInit()
    {
    }


    /// <summary>
    /// Runs after Awake, so the UI manager assigned in the Inspector can be initialized once the
    /// static managers exist. A failed UI init is only logged, and start-up goes on to the update
    /// panel.
    /// </summary>
    void Start()
    {
        IcJoystick.instance.gameObject.SetActive(false);


        //UI Manager
        g_UIManager = m_uiManager;
        if (g_UIManager == null)
        {
            IcLog.LogWarning("UIManager not found.");
        }

        if (!g_UIManager.Init())
        {
            IcLog.LogError("UIManager init error.");
        }

        StartCoroutine(showUpdatePanel());
    }


    /// <summary>
    /// Waits 0.2 s before opening the resource update window and another 0.2 s before setting the
    /// background, 0.4 s in total.
    /// </summary>
    IEnumerator showUpdatePanel()
    {
        //有的手机没显示出来，延时一段时间在显示
        yield return new WaitForSeconds(0.2f);
        IcCommonUIManager.Instance.ShowWindow("resourceUpdatePanel", EWindowOpenType.EWT_None, false);
        yield return new WaitForSeconds(0.2f);
        IcCommonUIManager.Instance.SetGameBackground(0f, false);
    }  



    /// <summary>
    /// Creates a separate root object carrying the SDK manager and the share component, and marks
    /// it persistent so both survive scene loads.
    /// </summary>
    public void InitSDKMgr()
    {
        GameObject SDK_mgr = new GameObject("SDK Mgr");
        DontDestroyOnLoad(SDK_mgr);
        CGameWorld.g_SDKManager = SDK_mgr.AddComponent<SDKManager>();
        SDK_mgr.AddComponent<cn.sharesdk.unity3d.ShareSDK>();

    }


    // Update is called once per frame
    void Update()
    {
        // Advances the world every frame; GetApp returns this instance once Awake has run.
        CGameWorld.GetApp().UpdateGameWorld(Time.deltaTime);

        // Whole-second tick. elapse is measured from the last counted whole second. Example: with
        // 3 seconds counted and realtimeSinceStartup at 5.7, elapse is 2.7, iDeltaTime is 2, the
        // count becomes 5, serverTime gains 2 and HandleReconnect receives 2.7; the remaining 0.7
        // carries over to the next tick.
        float now = Time.realtimeSinceStartup;
        float elapse = now - m_secondsSinceStartUp;

        if (elapse >= 1)
        {
            int iDeltaTime = Mathf.FloorToInt(elapse);
            m_secondsSinceStartUp += iDeltaTime;

            UpdateServerTimeRelative(iDeltaTime);

            HandleReconnect(elapse);

            // The wait indicator's timer is refreshed only on these whole-second ticks, not every
            // frame.
            if (WaitConnect != null)
            {
                WaitConnect.UpdateTiming();
            }
        }

        // Back key: does nothing while the loading screen is up. If a map window exists, it asks
        // to quit when the map is showing or the new-player guide is active, and otherwise closes
        // every window except the main one. With no map window it asks to quit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            if (CGameWorld.GetApp() == null)
            {
                return;
            }

            if (GetUIManager().IsShowLoading())
            {
                return;
            }


            if (CGameWorld.GetUIManager().IsHasWindow(IcCommonUIManager.Instance.GetMapType()))
            {
                if (GetUIManager().IsWindowShow(IcCommonUIManager.Instance.GetMapType()) || IcNewGuideManagerUI.Instance.IsInNewGuild)
                {
                    IcMessageBox.ShowMessage(Language.Get("QuitGame"), Language.Get("OK"), Language.Get("Cancel"), ApplicationQuit, null);
                }
                else
                {
                    GetUIManager().RemoveAllWindowExceptMain();
                }
            }
            else
            {
                IcMessageBox.ShowMessage(Language.Get("QuitGame"), Language.Get("OK"), Language.Get("Cancel"), ApplicationQuit, null);
            }
        }
    }

    /// <summary>
    /// Finds the wait component lazily under the reconnect panel and caches it. While the panel is
    /// absent it stays null and is looked up again on the next access.
    /// </summary>
    private IcWaitConnect WaitConnect
    {
        get
        {
            if (m_waitConnect == null && GetUIManager().GetReconnectPanel() != null)
            {
                m_waitConnect = GetUIManager().GetReconnectPanel().gameObject.GetComponentInChildren<IcWaitConnect>();
            }

            return m_waitConnect;
        }
    }

    public bool IsWaitUIOpen()
    {
        return EWaitType.EWaitTypeNone != m_iNowWaitType;
    }

    /// <summary>
    /// Only one wait runs at a time, so a second request is ignored until WaitClose. The waiting UI
    /// is shown even without the component, but the type is recorded only when SetStart could be
    /// called.
    /// </summary>
    public void WaitStart(EWaitType iType, IcWaitConnect.EndWait pEndWait = null)
    {
        if (IsWaitUIOpen()) return;
        if (iType == EWaitType.EWaitTypeNone) return;

        GetUIManager().ShowWaiting(true);
        if (WaitConnect != null)
        {
            WaitConnect.SetStart(iType, pEndWait);
            m_iNowWaitType = iType;
        }
    }

    /// <summary>
    /// A close for a type other than the open one is ignored, so closing an older request does not
    /// hide the current wait.
    /// </summary>
    public void WaitClose(EWaitType iType)
    {
        if (iType == m_iNowWaitType)
        {
            m_iNowWaitType = EWaitType.EWaitTypeNone;

            if (WaitConnect != null)
            {
                WaitConnect.CloseUiConnect();
            }
        }
    }

    /// <summary>
    /// Passes the current type to WaitClose; with no wait open, the type is None, so it still
    /// matches and CloseUiConnect is still called on the component.
    /// </summary>
    public void WaitCloseNow()
    {
        WaitClose(m_iNowWaitType);
    }

    /// <summary>
    /// Closes both network connections when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        OnGameQuit();
    }

    public string serverlistUrl { get; set; }

    public string platform { get; set; }

    public string remoteUrl { get; set; }

    public string appVersion { get; set; }

    public string updateUrl { get; set; }

    public string bundleUrl { get; set; }

    public CBaseCreature CurrentHero { get; set; }

    /// <summary>
    /// Server clock in seconds; Update adds elapsed whole seconds to it through
    /// UpdateServerTimeRelative.
    /// </summary>
    public int serverTime { get; set; }

    /// <summary>
    /// Converts serverTime to a local-kind DateTime counted from the Unix-epoch base, with 3600
    /// seconds added; a serverTime of 0 gives one hour past that base.
    /// </summary>
    public DateTime GetServerTime()
    {
        DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(serverTime + 3600);
        return time;
    }

    /// <summary>
    /// Same conversion as GetServerTime, applied to a role creation time given in seconds.
    /// </summary>
    public void SetCreateRoleTime(int crtTime)
    {
        createRoleTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(crtTime + 3600);
    }

    /// <summary>
    /// Set to true by SetGameOnline, which LoginGame calls, and never cleared in this class;
    /// HandleReconnect and IsUpdateRoleAI read it.
    /// </summary>
    static bool m_gameOnline = false;
    private static SDKManager g_SDKManager = null;

    public static bool m_bSDKReview = false;

    public static bool m_bNewBundle = false;

    /// <summary>
    /// Prefixes that OnSeverCmd accepts as server commands, matched case-sensitively against the
    /// text after the leading slash.
    /// </summary>
    private static string[] serverCmd = new string[] { "additem", "changescene" };
    /// <summary>
    /// Static service slots filled by Awake, Init and InitMainRole and read through the getters
    /// below. Slots assigned in Init stay null until Init has run.
    /// </summary>
    private static CGameWorld g_gameWorld = null;
    private static IcPlayer g_Player = null;
    private static IcRole g_FightRole = null;
    private static IcResourceManager g_ResourceManager = null;
    private static IcAssetManager g_AssetManager = null;
    private static CItemManager g_ItemManage = null;
    private static CRoleManager g_RoleManager = null;
    private static CSkillManager g_SkillManage = null;
    private static IcTaskManager g_TaskManage = null;
    private static IcEquipDataManage g_equipDataManage = null;
    private static IcAffectManger g_affectManager = null;
    private static IcTrialManager g_trialManager = null;
    /// <summary>
    /// Created eagerly, unlike most slots, so its getter works before Init; the same holds for the
    /// team invite, UI data and game config slots.
    /// </summary>
    private static IcSocialityData g_SocialityData = new IcSocialityData();
    private static IcChengJiuDataManage g_ChengJiuData = null;
    private static IcHuoYueDataManage g_HuoYueData = null;
    private static IcMailDataManage g_MailDataManage = null;
    private static CDebrisManage g_DebrisManage = null;
    private static CItemCollection g_ItemCollection = null;
    private static IcAutoSystem g_autoSystem = null;
    private static IcLookPlayerData g_LookPlayerData = null;
    private static IcArenaDataManage g_ArenaDataManage = null;
    private static IcPkDataManage g_KuaFuDataManage = null;
    private static IcGuildDataManage g_GuildDataManage = null;
    private static IcPromotionDataManage g_PromotionManage = null;
    private static IcYuanZhengShopDataManager g_yzShopDataManage = null;
    private static GameObject g_poolRoot = null;
    /// <summary>
    /// Time of the last click accepted by CanClick or CanLongerClick. Both share it, so a click
    /// accepted by one also delays the other.
    /// </summary>
    private static float m_iOldClickTime = 0.0f;
    /// <summary>
    /// Last accepted click for CanClickRewrite alone. Starting at 1.0 means CanClickRewrite rejects
    /// every check until Time.time reaches 2.0.
    /// </summary>
    private static float m_iOldClickTimeRewrite = 1.0f;
    private static IcGestureHandler g_GestureHandler = null;
    private static IcCameraManager g_CameraManager = null;
    private static IcSceneManager g_SceneManager = null;
    private static LorviVanManager g_UIManager = null;
    private static IcEffectManager g_EffectManager = null;
    private static IcResources g_Resources = null;
    private static IcGameHandler g_GameHandler = null;
    private static IcAnimatorManager g_AnimatorManager = null;
    private static IcEntityManager g_EntityManager = null;
    private static IcMessageDispatcher g_MessageDispatcher = null;
    private static IcDebugGizmos g_debugGizmos = null;
    private static IcFightManager g_fightManager = null;
    private static IcTeamManager g_teamManager = null;
    private static IcCoroutineManager g_coroutineManager = null;

    private static IcTeamInvit g_teamInvit = new IcTeamInvit();
    /// <summary>
    /// Replaced by a new instance in Init, so data stored in this first instance before Init is
    /// dropped.
    /// </summary>
    private static LorviVanDataManager g_uiData = new LorviVanDataManager();
    private static IcGuideManager g_guideManager = null;
    private static IcGameConfig g_gameConfig = new IcGameConfig();
    private static IcVipConfig g_vipConfig = null;
    private static IcRuleConfig g_ruleConfig = null;
    private static IcChallengeDataMange g_challengeManage = null;
    private static ScribeManager g_biManage = null;
    public static string IP = "203.0.113.85";



    public static SDKManager GetSDKManager()
    {
        return g_SDKManager;
    }

    /** FightMode **/
    public eFightMode fightMode { get; set; }

    /// <summary>
    /// Marks that a new build is needed and offers a download: OK runs DownloadApp, cancel quits
    /// the application.
    /// </summary>
    public void NewBundle()
    {
        m_bNewBundle = true;
        IcMessageBox.ShowMessage(Language.Get("NewBundle"), Language.Get("OK"), null, DownloadApp, ApplicationQuit, bundleUrl, null);
    }

    /// <summary>
    /// Builds the download query from the current config's area and description fields, with type
    /// 0, and sends an HTTP GET whose reply goes to onCompleteDown. Nothing is sent while no config
    /// is loaded.
    /// </summary>
    private void DownloadApp(params object[] ps)
    {
        CConfig iCurConfig = CGameWorld.g_gameConfig.GetCurConfig();


        if (iCurConfig == null)
            return;


        string postData = "fgame={0}&typeid={1}&des={2}";
        postData = string.Format(postData, iCurConfig.m_strUrlArea, 0, iCurConfig.m_strDesc);
        string strUrl = string.Format("{0}{1}", URL_DOWNLOAD, postData);

        HttpUtils.RequestGet(strUrl, onCompleteDown);

    }

    /// <summary>
    /// A 404 stops here with no message. Otherwise the reply is logged, the local version is reset
    /// and the reply body is taken as the download address. If it does not start like a URL, the
    /// player is shown it inside a contact message; otherwise it is opened and the app quits.
    /// </summary>
    private void onCompleteDown(HttpStatusCode code, string result)
    {

        if (code == HttpStatusCode.NotFound)
            return;


        IcLog.AddLogText(string.Format("downurl={0}", result));
		
		IcUpdateAssistant.ResetLocalVer();
        if (!HttpUtils.CheckURLHead(result))
        {
            string str = string.Format("downurl={0}", result);
            string message = string.Format(Language.Get("CONTACK_DEVELOPER"), str);


            IcMessageBox.ShowMessage(message);

            return;
        }

        Application.OpenURL(result);
        Application.Quit();
    }

    public void ApplicationQuit(params object[] ps)
    {

        Application.Quit();
    }

    /// <summary>
    /// Builds the data managers in dependency order and returns false at the first failure, leaving
    /// the later slots null. Command handlers are registered first. Item awards load only after
    /// skills, items and roles, and the main role is created only after the role manager and data
    /// tables exist. Unused assets are unloaded last. Init does not set the init flag, and
    /// UpdateGameWorld skips the world update until that flag is true.
    /// </summary>
    public bool Init()
    {
        //Register command function.
        RegisterCmdFunction();

        g_EntityManager = new IcEntityManager();
        g_MessageDispatcher = new IcMessageDispatcher();

        //LuaEngine init.
        IcLuaEngine.InitLuaEngine();

        //ForbidName init.
        if (!CForbidName.InitAll())
        {
            IcLog.LogError("ForbidName init error.");
            return false;
        }

        //ForbidChat init.
        if (!CForbidChat.InitAll())
        {
            IcLog.LogError("ForbidChat init error.");
            return false;
        }

        //WorldMap init.
        if (!IcWorldMap.instance.InitAll())
        {
            IcLog.LogError("IcWorldMap init error.");
            return false;
        }
        Debug.Log("非法字符 end time:" + Time.realtimeSinceStartup);

        //SkillManager init.
        g_SkillManage = new CSkillManager();
        if (!g_SkillManage.InitAll())
        {
            IcLog.LogError("SkillManage init error.");
            return false;
        }

        //ItemManager init.
        g_ItemManage = new CItemManager();
        if (!g_ItemManage.InitAll())
        {
            IcLog.LogError("ItemManager init error.");
            return false;
        }

        //RoleDataManager init.
        g_RoleManager = new CRoleManager();
        if (!g_RoleManager.InitAll())
        {
            IcLog.LogError("CreatureManager init error.");
            return false;
        }

        //load item award config
        if (!g_ItemManage.InitAward())
        {
            IcLog.LogError("ItemManager init award error.");
            return false;
        }

        //TaskManager init.
        g_TaskManage = new IcTaskManager();
        if (!g_TaskManage.Initialize())
        {
            IcLog.LogError("TaskManager init error.");
            return false;
        }

        //EquipDataManage init.
        g_equipDataManage = new IcEquipDataManage();
        if (!g_equipDataManage.Initialize())
        {
            IcLog.LogError("EquipDataManage init error.");
            return false;
        }

        //AffectManage init
        g_affectManager = new IcAffectManger();
        if (!g_affectManager.Load())
        {
            IcLog.LogError("AffectManager init error.");
            return false;
        }

        //ChengJiuData init
        g_ChengJiuData = new IcChengJiuDataManage();
        if (!g_ChengJiuData.Initialize())
        {
            IcLog.LogError("ChengJiuDataManage init error.");
            return false;
        }

        //HuoYueData init
        g_HuoYueData = new IcHuoYueDataManage();
        if (!g_HuoYueData.Load())
        {
            IcLog.LogError("HuoYueDataManage init error.");
            return false;
        }

        //NewGuideManager init
        g_guideManager = new IcGuideManager();
        if (!g_guideManager.Load())
        {
            IcLog.LogError("NewGuide init error.");
            return false;
        }

        //Vip config init
        g_vipConfig = new IcVipConfig();
        if (!g_vipConfig.Load())
        {
            IcLog.LogError("VipConfig init error");
            return false;
        }

        //Rule config init
        g_ruleConfig = new IcRuleConfig();
        if (!g_ruleConfig.Load())
        {
            IcLog.LogError("RuleConfig init error");
            return false;
        }

        //Guild config init
        g_GuildDataManage = new IcGuildDataManage();
        if (!g_GuildDataManage.Load())
        {
            IcLog.LogError("GuildConfig init error");
            return false;
        }

        //Promotion Manage init
        g_PromotionManage = new IcPromotionDataManage();
        if (!g_PromotionManage.Init())
        {
            IcLog.LogError("Promotion Init error");
            return false;
        }

        // These managers have no load step, so they cannot fail Init; only the statistics manager
        // is initialized right away.
        g_MailDataManage = new IcMailDataManage();
        g_DebrisManage = new CDebrisManage();
        g_ItemCollection = new CItemCollection();
        g_LookPlayerData = new IcLookPlayerData();
        g_ArenaDataManage = new IcArenaDataManage();
        g_KuaFuDataManage = new IcPkDataManage();
        g_yzShopDataManage = new IcYuanZhengShopDataManager();
        g_challengeManage = new IcChallengeDataMange();
        g_biManage = new ScribeManager();//bi数据统计
        g_biManage.init();
        g_uiData = new LorviVanDataManager();

        //CameraManager init.
        if (!g_CameraManager.Init())
        {
            IcLog.LogError("CameraManager init error.");
            return false;
        }


        //SceneManager init.
        g_SceneManager = m_sceneManager;
        if (g_SceneManager == null)
        {
            IcLog.LogWarning("SceneManager not found.");
            return false;
        }

        if (!g_SceneManager.Init())
        {
            IcLog.LogError("SceneManager init error.");
            return false;
        }

        g_trialManager = new IcTrialManager();

        if (!g_trialManager.Load())
        {
            IcLog.LogError("TrialManager init error.");
            return false;
        }

        // The scene root, UIRoot and the new Pools child are made persistent so they survive level
        // loads along with this object.
        GameObject sceneRoot = g_SceneManager.GetSceneRoot().gameObject;
        DontDestroyOnLoad(sceneRoot);
        GameObject UIRoot = GameObject.Find("UIRoot");
        DontDestroyOnLoad(UIRoot);

        g_poolRoot = CUtil.AddChild(gameObject);
        g_poolRoot.name = "Pools";
        DontDestroyOnLoad(g_poolRoot);

        //IcAudioData
        if (!IcAudioData.LoadAll())
        {
            IcLog.LogError("IcAudioData init error.");
            return false;
        }

        //DebugGizmos init.
        g_debugGizmos = m_debugGizmos;
        if (g_debugGizmos == null)
        {
            IcLog.LogError("DebugGizmos not found.");
            return false;
        }

        //GameHandler init.
        g_GameHandler = this.GetComponent<IcGameHandler>();
        if (g_GameHandler == null)
        {
            IcLog.LogWarning("GameHandler not found.");
            return false;
        }

        if (!g_GameHandler.Init())
        {
            IcLog.LogError("GameHandler init error.");
            return false;
        }

        //IcEffectManager init.
        g_EffectManager = new IcEffectManager();
        if (!g_EffectManager.InitAll())
        {
            IcLog.LogError("EffectManager init error.");
            return false;
        }
        //IcAnimatorManager init.
        g_AnimatorManager = new IcAnimatorManager();
        if (!g_AnimatorManager.InitAll())
        {
            IcLog.LogError("AnimatorManager init error.");
            return false;
        }

        //FightManager init.
        g_fightManager = new IcFightManager();
        if (!g_fightManager.InitAll())
        {
            IcLog.LogError("FightManager init error.");
            return false;
        }

        //TeamManager init.
        g_teamManager = new IcTeamManager();
        if (!g_teamManager.InitAll())
        {
            IcLog.LogError("TeamManager init error.");
            return false;
        }

        if (!IcCmdDatabase.instance.Load("otherdata/attrres/command"))
        {
            IcLog.LogError("Command database init error.");
            return false;
        }

        //create MainRole.
        if (!InitMainRole())
        {
            IcLog.LogError("InitMainRole error.");
            return false;
        }

        IcNavigationSystem.Initialize();
        IcSystemConfig.Initialize();

        IcProfiler.InitializeFastProfile();

        g_autoSystem = new IcAutoSystem();

        InitEditor();

        Language.OnGameInit();

        GetResourceManager().UnloadUnusedAssets(true);

        Debug.Log("init end time:" + Time.realtimeSinceStartup);

        return true;

    }

    /// <summary>
    /// Clears the per-role data held by the data managers; the tables loaded by Init stay intact
    /// and need no reload.
    /// </summary>
    public void ClearData()
    {
        g_DebrisManage.ClearAllDebris();
        g_MailDataManage.ClearAll();
        g_HuoYueData.ClearData();
        g_ChengJiuData.ClearRoleChengJiuData();
        g_ItemCollection.Clear();
        g_LookPlayerData.Clear();
        g_ArenaDataManage.ClearAll();
        g_GuildDataManage.Clear();
    }

    /// <summary>
    /// Creates the player role with the fixed role type and the given id, or with a fresh CreateId
    /// value when the id is 0. The role is disabled and made the fight and script role. Returns
    /// false if the role manager returns null; a role that is not an IcPlayer makes the cast throw.
    /// </summary>
    public bool InitMainRole(long iId = 0)
    {
        if (iId == 0)
        {
            iId = CreateId();
        }

        IcRole p = GetRoleManager().CreateRole(1001, iId, true, false, true);

        if (p == null)
        {
            return false;
        }

        g_Player = (IcPlayer)p;
        g_Player.Disable();

        g_FightRole = g_Player;
        g_ScriptRole = g_Player;

        g_Player.InitHitCounter();
        return true;
    }

    void OnGameQuit()
    {
        CGameWorld.GetApp().MapNet.Close();
        CGameWorld.GetApp().LoginNet.Close();
    }

    /// <summary>
    /// The client has no console commands of its own, so no text is one (false).
    /// </summary>
    public bool OnConsoleCmd(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        return false;
    }

    /// <summary>
    /// True when text starts with one of the serverCmd entries, comparing only that entry's length
    /// and respecting case. Example: 'additem 5' matches 'additem'; 'Additem' and 'add' do not.
    /// </summary>
    public bool OnSeverCmd(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        foreach (string cmd in serverCmd)
        {
            if (string.Compare(text, 0, cmd, 0, cmd.Length, false) == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only server commands reach the network: ParseText returns 0 for them and -1 for everything
    /// else, plain chat included. The packet carries the original text with its slash, because
    /// ParseText strips the slash from its own copy. Example: '/changescene 3' is sent on the local
    /// channel with the main role's name, while 'hello' is dropped.
    /// </summary>
    public void HandleSendChatMsg(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }



        int iResult = ParseText(text);

        switch (iResult)
        {
            case -1:break;

            case 0:
                CNet net = CGameWorld.GetApp().MapNet;

                if (net != null)
                {
                    CG_CmdPacket cmd = net.BeginWrite();

                    if (cmd != null)
                    {
                        cmd.WriteByte((sbyte)SendChat.id);
                        cmd.WriteByte((sbyte)eChatChannel.local);
                        cmd.WriteString(MainRole().GetName());      // 20字节名字
                        cmd.WriteString(text);

                        if (!net.Send(cmd))
                        {

                        }
                    }
                }
                break;

            case 1:break;
            default:break;
        }
    }

    /// <summary>
    /// Returns 0 for a slash-prefixed server command and -1 in every other case; this code never
    /// returns 1.
    /// </summary>
    public int ParseText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return -1;
        }

        if (OnConsoleCmd(text))
        {
            return -1;
        }

        //检查指令有效性
        if (text[0] != '/')
        {
            return -1;
        }

        // remove None command char like "/"
        text = text.Substring(1, text.Length - 1);

        // Checks the text after the slash, so '/' alone becomes empty and matches no command.
        if (OnSeverCmd(text))
        {
            return 0;
        }

        return -1;
    }

    /// <summary>
    /// Resource loading advances every frame, and everything else waits for the init flag. Network
    /// packets are processed after the camera, UI and scene updates and before the game handler,
    /// map, navigation and auto system.
    /// </summary>
    public void UpdateGameWorld(float fTime)
    {
        IcProfiler.StartProfile("UpdateGameWorld");

        IcProfiler.StartProfile("ResourceManagerUpdate");
        GetResourceManager().Update();
        IcProfiler.EndProfile("ResourceManagerUpdate");

        if (init)
        {
            IcProfiler.StartProfile("RoleManagerUpdate");
            GetRoleManager().Update();
            IcProfiler.EndProfile("RoleManagerUpdate");

            if (g_Player != null)
            {
                g_Player.UpdateHitCounter();
            }

            IcAstarPath.Instance().ProcessPathCalculation(fTime);

            GetCameraManager().Update();
            GetUIManager().OnUpdate();
            GetSceneManager().OnUpdate();

            Process();

            GetGameHandler().Update();

            // GetMap goes through the scene manager that Init assigns, so this block relies on the
            // init flag being set only after Init succeeded.
            if (CGameWorld.GetMap() != null)
            {
                IcProfiler.StartProfile("MapUpdate");
                CGameWorld.GetMap().Update();
                IcProfiler.EndProfile("MapUpdate");
            }

            IcProfiler.StartProfile("NavgationUpdate");
            IcNavigationSystem.Update();
            IcProfiler.EndProfile("NavgationUpdate");

            g_autoSystem.Update();
        }

        IcProfiler.EndProfile("UpdateGameWorld");
    }

    public void UpdateServerTimeRelative(int iDeltaTime)
    {
        serverTime += iDeltaTime;
    }

    /// <summary>
    /// Each connection is polled in its own try block, so an exception from login packet handling
    /// is logged and the map connection is still processed in the same frame.
    /// </summary>
    public void Process()
    {
        try
        {
            m_loginNet.Process();
        }
        catch (Exception ex)
        {
            IcLog.LogError(ex);
        }

        try
        {
            m_mapNet.Process();
        }
        catch (Exception ex2)
        {
            IcLog.LogError(ex2);
        }
    }

    /// <summary>
    /// Reading CanClick stamps the shared click time, so a connect attempt within 0.5 s of an
    /// accepted click returns false, unless m_gameEditor is set. Any old connection is closed
    /// first. On success the address is cached and a pending login-again wait is closed.
    /// </summary>
    public bool ConnectLoginServer(string strHostIP, int iPort)
    {
        if (!CanClick)
        {
            return false;
        }

        m_loginNet.OnClose(false);

        if (m_loginNet.Connect(strHostIP, iPort))
        {
            m_cachedLoginIP = strHostIP;
            m_cachedLoginPort = iPort;

            if (m_iNowWaitType == EWaitType.EWaitTypeAgainLogin)
            {
                CGameWorld.GetApp().WaitClose(m_iNowWaitType);
            }

            return true;
        }

        IcLog.LogWarning(string.Format("connect LoginServer error！ ip({0}).port({1})", strHostIP, iPort));
        return false;
    }
    /// <summary>
    /// Unlike the login connect, this one is not throttled by clicks.
    /// </summary>
    public bool ConnectSceneServer(string strHostIP, int iPort)
    {
        m_mapNet.OnClose(false);

        if (m_mapNet.Connect(strHostIP, iPort))
        {
            return true;
        }

        IcLog.LogWarning(string.Format("connect SceneServer error ip({0}).port({1})", strHostIP, iPort));
        return false;
    }

    /// <summary>
    /// Registers packet handlers on both connections; Init calls it first, so the handlers exist
    /// before any connect.
    /// </summary>
    public void RegisterCmdFunction()
    {

        m_mapNet.RegisterCmdFunction();
        m_loginNet.RegisterCmdFunction();
    }

    public string UserName
    {
        get
        {
            return m_strUserName; ;
        }

        set
        {
            m_strUserName = value;
        }
    }

    public string UserPwd
    {
        get
        {
            return m_strUserPwd; ;
        }

        set
        {
            m_strUserPwd = value;
        }
    }

    public sbyte LoginType
    {
        get
        {
            return m_loginType;
        }

        set
        {
            m_loginType = value;
        }
    }

    public string serverName { get; set; }

    public int ServerId { get; set; }

    public string ServerIp { get; set; }

    public CMapNet MapNet
    {
        get
        {
            return m_mapNet;
        }
    }
    public CLoginNet LoginNet
    {
        get
        {
            return m_loginNet;
        }
    }

    public int GMPower { get; set; }

    public EGameStatusType CurrentGameStatus
    {
        get
        {
            return m_eCurGameStatus;
        }

        set
        {
            m_eCurGameStatus = value;
        }
    }

    public EGameStatusType NextGameStatus
    {
        get
        {
            return m_eNextGameStatus;
        }

        set
        {
            m_eNextGameStatus = value;
        }
    }

    /// <summary>
    /// Sets the current and next status together, leaving no transition pending.
    /// </summary>
    public void SetGameStatus(EGameStatusType eGameStatus)
    {
        m_eCurGameStatus = eGameStatus;
        m_eNextGameStatus = eGameStatus;
    }

    /// <summary>
    /// Gate for the per-frame world update in UpdateGameWorld; nothing in this class sets it.
    /// </summary>
    public bool init
    {
        set
        {
            m_bInit = value;
        }

        get
        {
            return m_bInit;
        }
    }

    public int ServerPort { get; set; }

    /// <summary>
    /// Returns the current id and then increments it: the first call gives 4294967296, the next
    /// 4294967297.
    /// </summary>
    public long CreateId()
    {

        return m_iStartId++;

    }

    /// <summary>
    /// Returns the fixed base, not the next id to be issued.
    /// </summary>
    public long GetStartId()
    {
        return g_cStartId;
    }

    public static bool IsGameOnline()
    {
        return m_gameOnline;
    }

    public static void SetGameOnline()
    {
        m_gameOnline = true;
    }

    /// <summary>
    /// Clears the selected NPC and the script role; each quit path below calls it before sending
    /// its packet.
    /// </summary>
    public void ResetGameWorld()
    {
        GetTaskManager().NowSelectNpc = null;
        g_ScriptRole = null;
    }

    public bool LoginAllOk { get; set; }

    /// <summary>
    /// Sends a role-quit packet of type LEAVE on the map connection, then closes the login
    /// connection; the map connection stays open.
    /// </summary>
    public void LeaveGame()
    {
        ResetGameWorld();

        CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
        packet.WriteShort((short)SendRoleQuit.id);
        packet.WriteByte((sbyte)SendRoleQuit.type.LEAVE);
        CGameWorld.GetApp().MapNet.Send(packet);

        CGameWorld.GetApp().LoginNet.OnClose(false);
    }

    /// <summary>
    /// Sends the same quit packet with type AGAIN, closes the login connection and returns both
    /// status fields to account input.
    /// </summary>
    void LoginAgain()
    {
        ResetGameWorld();

        CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
        packet.WriteShort((short)SendRoleQuit.id);
        packet.WriteByte((sbyte)SendRoleQuit.type.AGAIN);
        CGameWorld.GetApp().MapNet.Send(packet);

        CGameWorld.GetApp().LoginNet.OnClose(false);
        CGameWorld.GetApp().SetGameStatus(EGameStatusType.EGameStatusAccountInput);
    }

    /// <summary>
    /// Sends the quit packet with type SELECT; both connections stay open and the status is
    /// unchanged.
    /// </summary>
    void LoginSelectAgain()
    {
        ResetGameWorld();

        CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
        packet.WriteShort((short)SendRoleQuit.id);
        packet.WriteByte((sbyte)SendRoleQuit.type.SELECT);
        CGameWorld.GetApp().MapNet.Send(packet);
    }

    /// <summary>
    /// Runs on each whole-second tick once login has completed and the game is online. The interval
    /// grows by each tick's elapsed time until it reaches 3.0; the next tick then resets it and
    /// asks the game handler to reconnect. With 1.0 s ticks the interval reads 1, 2, 3 and the
    /// fourth tick fires, so attempts come about every four seconds.
    /// </summary>
    private void HandleReconnect(float fElapse)
    {
        if (!LoginAllOk)
        {
            return;
        }

        if (!m_gameOnline)
        {
            return;
        }

        if (m_fHandleReconnectInterval < 3.0f)
        {
            m_fHandleReconnectInterval += fElapse;
        }
        else
        {
            m_fHandleReconnectInterval = 0.0f;

            if (GetGameHandler() != null)
            {
                GetGameHandler().ConnectLoginAgain();
            }
        }
    }

    public bool IsGameEditor()
    {
        return false;
    }
    /// <summary>
    /// Same result as IsUseNavMesh: a level is loaded only when the nav mesh is used.
    /// </summary>
    public bool IsLoadLevel()
    {
        if (m_useNavMesh)
        {
            return true;
        }
        return false;
    }
    public bool IsUseNavMesh()
    {
        return m_useNavMesh;
    }
    /// <summary>
    /// A scripted scene counts as active while the command parser is running or paused.
    /// </summary>
    public bool IsDrama()
    {
        return IcCmdParser.instance.running || IcCmdParser.instance.pause;
    }
    /// <summary>
    /// Touch is processed only outside scripted scenes and while enableProcessTouch is true.
    /// </summary>
    public bool ShouldProcessTouch()
    {
        return !IsDrama() && enableProcessTouch;
    }
    /// <summary>
    /// Advances a paused scripted scene. Clicks are ignored while the dialogue panel is still
    /// typing. The dialogue window closes unless the next statement is another spoken line, so
    /// consecutive lines keep it open. Once the scene is no longer running, the map window is shown
    /// again.
    /// </summary>
    public void ClickOnDrama()
    {
        if (IcCmdParser.instance.pause)
        {
            IcDemoPanel demoPanel = IcCommonUIManager.Instance == null ? null : IcCommonUIManager.Instance.DemoPanel;

            if (demoPanel != null && !demoPanel.typeFinish)
            {
                return;
            }

            IcStatement state = IcCmdParser.instance.currentStatement;
            if (state == null || state.next == null || state.next.semantic != EVocabulary.SERIFOFSPEAK)
            {
                IcDemoUIManage.Instance.Close();
            }
            IcCmdParser.instance.pause = false;

            if (!IsDrama())
            {
                //恢复任务等模块的显示
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
            }
        }
    }

    /// <summary>
    /// Role AI runs in online play on any map that is not a client dungeon; in every other case the
    /// m_updateRoleAI flag decides.
    /// </summary>
    public bool IsUpdateRoleAI()
    {
        // 正常游戏中
        if (IsGameOnline() && CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsClientDungeonMap())
        {
            return true;
        }

        // 开发配置可用
        return m_updateRoleAI;
    }

    /// <summary>
    /// Creates a title child on go at the parent position plus offset, on go's layer, and records
    /// it so LateUpdate keeps it facing the camera. A null object or empty text does nothing.
    /// </summary>
    public void AddTitle(GameObject go, string text, Vector3 offset)
    {
        if (go == null || string.IsNullOrEmpty(text))
            return;

        GameObject title = new GameObject("title");
        Transform parent = go.transform;
        Transform trans = title.transform;
        CUtil.AddChild(parent, trans);
        title.layer = go.layer;
        IcTitle t = title.AddComponent<IcTitle>();
        t.assetPath = "ui/hudTitle.prefab";
        t.text = text;

        Vector3 position = parent.position + offset;
        trans.position = position;

        m_titleTrans.Add(trans);
    }

    /// <summary>
    /// Places the title one unit above the pivot or, when the bounds have a nonzero center and a
    /// nonzero size, one unit above the top of the bounds. Example: center (0, 1, 0) and height 2
    /// give y = 1 + (1 + 1) = 3. Bounds centered exactly at the origin fall back to the pivot
    /// position.
    /// </summary>
    public void AddTitle(GameObject go, string text)
    {
        if (go == null || string.IsNullOrEmpty(text))
            return;

        GameObject title = new GameObject("title");
        Transform parent = go.transform;
        Transform trans = title.transform;
        CUtil.AddChild(parent, trans);
        title.layer = go.layer;
        IcTitle t = title.AddComponent<IcTitle>();
        t.assetPath = "ui/hudTitle.prefab";
        t.text = text;

        Vector3 position = parent.position + Vector3.up;
        Bounds bounds = CUtil.CaculateBounds(go);
        if (bounds.center != Vector3.zero && bounds.size != Vector3.zero)
        {
            position = bounds.center + (bounds.size.y * 0.5f + 1) * Vector3.up;
        }

        trans.position = position;

        m_titleTrans.Add(trans);
    }

    /// <summary>
    /// Turns each title to the main camera's forward direction, then runs the HUD and camera late
    /// updates; titles are skipped when no main camera exists.
    /// </summary>
    void LateUpdate()
    {
        Camera mainCamera = GetCameraManager().mainCamera;
        if (mainCamera != null)
        {
            // Walks the list backwards so RemoveAt does not skip the next entry; Unity makes
            // destroyed transforms compare equal to null, so those entries are dropped.
            for (int i = m_titleTrans.Count - 1; i > -1; --i)
            {
                Transform trans = m_titleTrans[i];
                if (trans == null)
                {
                    m_titleTrans.RemoveAt(i);
                }
                else
                {
                    trans.forward = mainCamera.transform.forward;
                }
            }
        }

        IcHudRoot.GetInstance().OnLateUpdate();

        GetCameraManager().OnLateUpdate();
    }

    private void InitEditor()
    {

    }

    public static CGameWorld GetApp()
    {
        return g_gameWorld;
    }

    public static IcPlayer MainRole()
    {
        return g_Player;
    }

    public static IcRole FightRole()
    {
        return g_FightRole;
    }

    /// <summary>
    /// Checks whether role could become the fight role: it must be non-null, differ from the
    /// current one and be alive. It only returns the verdict and changes no state.
    /// </summary>
    public static bool TrySetFightRole(IcRole role)
    {
        if (role == null || role == g_FightRole)
        {
            return false;
        }

        if (!role.IsAlive())
        {
            return false;

        }

        return true;
    }

    /// <summary>
    /// The fight role's level-change attribute capped at 100: 120 gives 100, 45 gives 45. A fight
    /// role must be set.
    /// </summary>
    public static int GetStrengthMaxlvl()
    {
        int maxlvl = FightRole().GetAttr(ACTOR_ATTR.ACTOR_ATTR_ON_CHANGE_LEVEL_LEVEL);
        return Mathf.Min(maxlvl, 100);
    }

    /// <summary>
    /// Switches the fight role. For a role other than the main role, the new role takes the old
    /// role's pose (its live position and rotation if it still exists, otherwise its initial pose).
    /// The old role is disabled if requested, and the new role is added to the current map if
    /// missing and then enabled. Switching back to the main role skips all of this and leaves the
    /// old role as it is. The script role follows on every switch.
    /// </summary>
    public static void SetFightRole(IcRole role, bool bDisableOld = true)
    {
        if (role == null || role == g_FightRole)
        {
            return;
        }

        if (g_FightRole != null)
        {
            if (role != MainRole())
            {
                Vector3 initPosition = g_FightRole.m_initPosition;
                Quaternion initRotation = g_FightRole.m_initRotation;

                if (g_FightRole.IsExist())
                {
                    initPosition = g_FightRole.GetPosition();
                    initRotation = g_FightRole.GetRotation();
                }

                if (bDisableOld)
                {
                    g_FightRole.Disable();
                }
            

                role.m_initPosition = initPosition;
                role.m_initRotation = initRotation;
            }
        }

        g_FightRole = role;

        if (role != MainRole())
        {
            if (CGameWorld.GetMap() != null && CGameWorld.GetMap().GetRole(g_FightRole.GetId()) == null)
            {
                CGameWorld.GetMap().AddRole(g_FightRole);
            }

            g_FightRole.Enable();
        }

        g_ScriptRole = g_FightRole;
    }

    /// <summary>
    /// Needs the scene manager assigned by Init; called earlier, it has no manager to ask.
    /// </summary>
    public static CBaseMap GetMap()
    {
        IcSceneManager sceneMgr = GetSceneManager();
        return sceneMgr.GetCurrentMap();
    }

    public static IcTriggerSystem GetTriggerSystem()
    {
        CBaseMap map = GetMap();
        return (map == null ? null : map.GetTriggerSystem());
    }

    public static IcResourceManager GetResourceManager()
    {
        return g_ResourceManager;
    }

    public static IcAssetManager GetAssetManager()
    {
        return g_AssetManager;
    }

    public static CItemManager GetItemManager()
    {
        return g_ItemManage;
    }

    public static CRoleManager GetRoleManager()
    {
        return g_RoleManager;
    }

    public static CSkillManager GetSkillManager()
    {
        return g_SkillManage;
    }

    public static IcTaskManager GetTaskManager()
    {
        return g_TaskManage;
    }

    public static IcEquipDataManage GetEquipDataManager()
    {
        return g_equipDataManage;
    }

    public static IcAffectManger GetAffectManger()
    {
        return g_affectManager;
    }

    public static IcTrialManager GetTrialManager()
    {
        return g_trialManager;
    }

    public static IcSocialityData GetSocialityData()
    {
        return g_SocialityData;
    }

    public static IcChengJiuDataManage GetChengJiuData()
    {
        return g_ChengJiuData;
    }

    public static IcHuoYueDataManage GetHuoYueData()
    {
        return g_HuoYueData;
    }

    public static IcMailDataManage GetMailDataManage()
    {
        return g_MailDataManage;
    }

    public static CDebrisManage GetDebrisManage()
    {
        return g_DebrisManage;
    }

    public static CItemCollection GetItemCollection()
    {
        return g_ItemCollection;
    }

    public static IcAutoSystem GetAutoSystem()
    {
        return g_autoSystem;
    }

    public static IcLookPlayerData GetLookPlayerData()
    {
        return g_LookPlayerData;
    }

    public static IcArenaDataManage GetArenaDataManage()
    {
        return g_ArenaDataManage;
    }

    public static IcPkDataManage GetPkDataManage()
    {
        return g_KuaFuDataManage;
    }

    public static IcGuildDataManage GetGuildDataManage()
    {
        return g_GuildDataManage;
    }
    public static IcPromotionDataManage GetPromotionManage()
    {
        return g_PromotionManage;
    }

    public static IcYuanZhengShopDataManager GetYZShopDataManage()
    {
        return g_yzShopDataManage;
    }

    public static GameObject GetPoolRoot()
    {
        return g_poolRoot;
    }

    /// <summary>
    /// Requests ranking list iIndex on the login connection; only 0 to 7 are sent and other values
    /// are ignored. It opens the ranking wait, which RecePaiHang closes.
    /// </summary>
    public void LookPaiHang(int iIndex)
    {
        if (iIndex < 0 || iIndex >= 8)
        {
            return;
        }

        CNet net = CGameWorld.GetApp().LoginNet;

        if (net != null)
        {
            CG_CmdPacket cmd = net.BeginWrite();

            if (cmd != null)
            {
                cmd.WriteShort(1102);
                cmd.WriteByte((sbyte)106);
                cmd.WriteByte((sbyte)iIndex);
                net.Send(cmd);

                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypePaiHang);
            }
        }
    }

    /// <summary>
    /// Reads the rank type, the player's own rank and the entry count, then that many entries. Type
    /// 2 uses the PVP layout and any other type the standard one. A count of zero or less reads no
    /// entries. The list is passed on only if the ranking panel exists.
    /// </summary>
    public void RecePaiHang(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePaiHang);

        sbyte rankType = pPacket.ReadSByte();
        int selfRank = pPacket.ReadInt();
        short count = pPacket.ReadShort();

        List<CRankData> rankList = new List<CRankData>();

        if (rankType == 2)
        {
            CRankData data = null;
            for (int i = 0; i < count; i++)
            {
                data = new CRankData();
                data.ReadPvpInfo(pPacket);
                rankList.Add(data);
            }
        }
        else
        {
            CRankData data = null;
            for (int i = 0; i < count; i++)
            {
                data = new CRankData();
                data.ReadInfo(pPacket);
                rankList.Add(data);
            }
        }

        if (IcCommonUIManager.Instance.RankingPanelManage != null)
        {
            IcCommonUIManager.Instance.RankingPanelManage.UpdateRank(rankType, selfRank, rankList);
        }
    }

    /// <summary>
    /// Click throttle with a side effect: an accepted read stamps the time. Example: after a click
    /// accepted at 10.0, a read at 10.3 fails since 10.0 &gt; 9.8, and one at 10.6 passes. Rejected
    /// reads leave the stamp, so the gap counts from the last accepted click. m_gameEditor bypasses
    /// the check without stamping.
    /// </summary>
    public static bool CanClick
    {
        get
        {
            if (CGameWorld.GetApp().m_gameEditor)
            {
                return true;
            }

            float iNowTime = Time.time;

            if (m_iOldClickTime > iNowTime - 0.5f)
            {
                return false;
            }
            else
            {
                m_iOldClickTime = iNowTime;
                return true;
            }
        }
    }

    /// <summary>
    /// Same pattern with a 1 s gap, its own stamp and no editor bypass.
    /// </summary>
    public static bool CanClickRewrite
    {
        get
        {
            float iNowTime = Time.time;

            if (m_iOldClickTimeRewrite > iNowTime - 1.0f)
            {
                return false;
            }
            else
            {
                m_iOldClickTimeRewrite = iNowTime;
                return true;
            }
        }
    }

    /// <summary>
    /// Same as CanClick with a 1 s gap, sharing its stamp.
    /// </summary>
    public static bool CanLongerClick
    {
        get
        {
            if (CGameWorld.GetApp().m_gameEditor)
            {
                return true;
            }

            float iNowTime = Time.time;

            if (m_iOldClickTime > iNowTime - 1.0f)
            {
                return false;
            }
            else
            {
                m_iOldClickTime = iNowTime;
                return true;
            }
        }
    }

    public static IcGestureHandler GetGestureHandler()
    {
        return g_GestureHandler;
    }

    public static IcCameraManager GetCameraManager()
    {
        return g_CameraManager;
    }

    public static IcSceneManager GetSceneManager()
    {
        return g_SceneManager;
    }

    public static LorviVanManager GetUIManager()
    {
        return g_UIManager;
    }

    public static IcEffectManager GetEffectManager()
    {
        return g_EffectManager;
    }

    public static IcResources GetResources()
    {
        return g_Resources;
    }

    public static IcGameHandler GetGameHandler()
    {
        return g_GameHandler;
    }

    public static IcAnimatorManager GetAnimatorManager()
    {
        return g_AnimatorManager;
    }

    public static IcEntityManager GetEntityManager()
    {
        return g_EntityManager;
    }

    public static IcMessageDispatcher GetMessageDispatcher()
    {
        return g_MessageDispatcher;
    }

    /// <summary>
    /// On first run, creates the settings bitmask with only the city music bit set.
    /// </summary>
    private static void InitSystemSeting()
    {
        if (!PlayerPrefs.HasKey("SystemSetingData"))
        {
            PlayerPrefs.SetInt("SystemSetingData", (int)eSystemSeting.eSystemSeting_CityMusic);
        }
    }

    /// <summary>
    /// Tests the given bits of the stored mask; a missing key reads as 0, so every bit counts as
    /// off.
    /// </summary>
    public static bool IsSystemSeting(eSystemSeting iType)
    {
        int data = PlayerPrefs.GetInt("SystemSetingData");
        int setValue = (int)iType;
        return (0 != (data & setValue));
    }

    /// <summary>
    /// Sets or clears the given bits in the stored mask and writes only on change. Example: mask
    /// 0b0101, clearing 0b0100 gives 0b0001; setting a bit that is already on writes nothing.
    /// </summary>
    public static void SetSystemSeting(eSystemSeting iType, bool bSetTrue)
    {
        int oldV = PlayerPrefs.GetInt("SystemSetingData");

        int v = oldV;
        int setV = (int)iType;

        if (!bSetTrue)
        {
            int setValue = ~setV;
            v &= setValue;
        }
        else
        {
            v |= setV;
        }

        if (oldV != v)
        {
            PlayerPrefs.SetInt("SystemSetingData", v);
        }
    }

    public static IcDebugGizmos GetDebugGizmos()
    {
        return g_debugGizmos;
    }

    public static IcFightManager GetFightManager()
    {
        return g_fightManager;
    }

    public static IcTeamManager GetTeamManager()
    {
        return g_teamManager;
    }

    public static IcCoroutineManager GetCoroutineManager()
    {
        return g_coroutineManager;
    }

    public static IcTeamInvit GetTeamInvit()
    {
        return g_teamInvit;
    }

    public static LorviVanDataManager GetUIDataManager()
    {
        return g_uiData;
    }

    public static IcGuideManager GetGuideManager()
    {
        return g_guideManager;
    }

    public static IcGameConfig GetGameConfig()
    {
        return g_gameConfig;
    }

    public static IcVipConfig GetVipConfig()
    {
        return g_vipConfig;
    }

    public static IcRuleConfig GetRuleConfig()
    {
        return g_ruleConfig;
    }

    public static IcChallengeDataMange GetChallengeManage()
    {
        return g_challengeManage;
    }

    public static ScribeManager GetScribeManage()
    {
        return g_biManage;
    }

    /// <summary>
    /// Stops navigation and then the fight role's movement; with no fight role, only navigation is
    /// stopped.
    /// </summary>
    public void SetRoleStop()
    {
        IcNavigationSystem.Stop();
        IcRole role = CGameWorld.FightRole();
        if (role != null)
        {
            role.StopMove();
        }
    }

    //开始请求登陆
    public void LoginGame(AccountData data)
    {
        LoginGame(data.username, data.password, data.serverIp, data.serverPort, data.Id);
    }

    /// <summary>
    /// Starts a login: marks the new-player guide active, resets the guide key and sets the game
    /// online. It then stores the user name, server address and id, clears the server name and
    /// connects to the login server. The click throttle in ConnectLoginServer can refuse the
    /// connect, and nothing follows in that case.
    /// </summary>
    public void LoginGame(string name, string password, string ip, int port, int id)
    {

        IcNewGuideManagerUI.Instance.IsInNewGuild = true;
        GetGuideManager().KeyId = 0;   //新密钥
        SetGameOnline();

        string u = name;
        string p = password;
        string cryptedPwd = p;

        CGameWorld.GetApp().UserName = u;
        CGameWorld.GetApp().ServerIp = ip;
        CGameWorld.GetApp().ServerId = id;
        CGameWorld.GetApp().serverName = null;
        CGameWorld.GetApp().LoginType = m_loginType;

        //连接到loginserver.
        if (CGameWorld.GetApp().ConnectLoginServer(CGameWorld.GetApp().ServerIp, port) == false)
        {
            return;
        }
    }

    /// <summary>
    /// UDP client for usage reports, created by GatherUserDataLoginUi; SendMsgAsync and
    /// GatherUserDataEnterGame do nothing while it is null.
    /// </summary>
    UdpClient g_UdpServer = null;
    AsyncCallback sendCallback = null;

    /// <summary>
    /// Sends the text as one UTF-8 datagram to the host the client was created with; SendCallback
    /// completes the send.
    /// </summary>
    public void SendMsgAsync(string commandstr)
    {
        if (sendCallback == null || g_UdpServer == null)
        {
            return;
        }

        byte[] sendBytes = Encoding.UTF8.GetBytes(commandstr);
        g_UdpServer.BeginSend(sendBytes, sendBytes.Length, sendCallback, null);
    }

    private void SendCallback(IAsyncResult iar)
    {
        g_UdpServer.EndSend(iar);
    }


    //玩家登录游戏
    public void GatherUserDataLoginUi()
    {
        // Creates the client once; if construction throws, it stays null and the next call tries
        // again.
        if (g_UdpServer == null)
        {
            try
            {
                g_UdpServer = new UdpClient(IP, 8001);
                sendCallback = new AsyncCallback(SendCallback);
            }
            catch (Exception)
            {
                return;
            }
        }

        CConfig iCurConfig = CGameWorld.g_gameConfig.GetCurConfig();

        if (iCurConfig == null)
            return;

        // Uses the stored user name, or the device id when none is saved.
        string userN = PlayerPrefs.GetString("username");

        if (string.IsNullOrEmpty(userN))
        {
            userN = IcLoginPanelManager.GetDeviceID();
        }

        string userName = userN;
        string areaId = iCurConfig.m_strUrlArea;
        string uid = IcLoginPanelManager.GetDeviceID();
        string mac = IcLoginPanelManager.GetDeviceID();
        int ver = IcUpdateAssistant.GetLocalVer();
        string copyright = CGameWorld.g_gameConfig.GetCopyRight();//渠道参数

        // dotype=1 marks this login-screen report; GatherUserDataEnterGame sends dotype=0 with the
        // role's name, level and type id.
        string postData = "fgame={0}&areaid=0&username={1}&name=0&level=0&icon=0&remark=&dotype=1&uid={2}&mac={3}&ver={4}";
        postData = string.Format(postData, areaId, userName, uid, mac, copyright);

        this.SendMsgAsync(postData);
    }


    //玩家进入游戏
    public void GatherUserDataEnterGame()
    {
        // Sends only after GatherUserDataLoginUi has created the client, and needs the main role
        // to exist for its name, level and ids.
        if (g_UdpServer == null)
        {
            return;
        }

        CConfig iCurConfig = CGameWorld.g_gameConfig.GetCurConfig();

        if (iCurConfig == null)
            return;

        string userName = this.UserName;
        int areaId = this.ServerId;
        string nickname = CGameWorld.MainRole().GetName();
        int level = CGameWorld.MainRole().GetLevel();
        int icon = CGameWorld.MainRole().GetTypeId();
        string appId = iCurConfig.m_strUrlArea;
        string uid = IcLoginPanelManager.GetDeviceID();

        string mac = IcLoginPanelManager.GetDeviceID();
        int ver = IcUpdateAssistant.GetLocalVer();
        string copyright = CGameWorld.g_gameConfig.GetCopyRight();//渠道参数
        string postData = "fgame={0}&areaid={1}&username={2}&name={3}&level={4}&icon={5}&remark=&dotype=0&uid={6}&mac={7}&ver={8}&playerId={9}&deviceModel={10}";
        postData = string.Format(postData, appId, areaId, userName, nickname, level, icon, uid, mac, copyright, CGameWorld.MainRole().m_iDataId, SystemInfo.deviceModel);

        this.SendMsgAsync(postData);
    }
}

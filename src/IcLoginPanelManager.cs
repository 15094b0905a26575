/*
 * Runs the login screen. On Start it hashes the device ID and gets the server list, either from a
 * bundled JSON asset or by download. Only once an AccountManager has been built does InitGame
 * restore saved credentials from PlayerPrefs and bind every button. Write-only bool properties
 * switch the panels (account summary, login/register tabs, server selection, activation) and call
 * SetActive only when the state actually changes. Username, password, server id and port are
 * shared fields that the panels fill in. The start, login and register handlers pass them to
 * LoginGame, which hashes the password, stores the session on the app object and connects to the
 * login server. Any SDK type other than ESDK_def uses the SDK token as the password and hides
 * account switching.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;

public class IcLoginPanelManager : MonoBehaviour
{
    #region#### ENUM ####

    ///**
    // * 没有账号登陆界面主菜单项枚举值
    // */
    private const int NO_ACCOUNT_SELECT_SERVER_INDEX = 0;
    private const int NO_ACCOUNT_INTO_INDEX = 1;
    private const int NO_ACCOUNT_REGISTER_INDEX = 2;
    /// <summary>
    /// Length the inspector array m_noAccountButtons must have; InitNoAccountButton binds nothing
    /// when the array has any other length.
    /// </summary>
    private const int MAX_NO_ACCOUNT_INDEX = 3;

    ///**
    // * 有账号登陆界面主菜单项枚举值
    // */
    private const int ACCOUNT_SELECT_SERVER_INDEX = 0;
    private const int ACCOUNT_CHANGE_INDEX = 1;
    private const int ACCOUNT_START_INDEX = 2;
    private const int ACCOUNT_SELECT_LOGIN_INDEX = 3;   //选择登录
    private const int ACCOUNT_GUEST_INDEX = 4;  //游客登录
    /// <summary>
    /// Length m_accountButtons must have; with any other length InitAccountButton returns before
    /// binding any of the five entry buttons.
    /// </summary>
    private const int MAX_ACCOUNT_INDEX = 5;

    /**
     * 登陆注册界面通用按钮枚举值
     */
    private const int COMMON_LOGIN_INDEX = 0;
    private const int COMMON_REGISTER_INDEX = 1;
    private const int COMMON_CLOSE_INDEX = 2;
    /// <summary>
    /// Sizes m_CommonButtons only; the tab sprite and label arrays stop at COMMON_REGISTER_INDEX
    /// because the close button has no tab state of its own.
    /// </summary>
    private const int MAX_COMMON_INDEX = 3;

    /*
     * 登陆面板枚举值
     */
    private const int LOGIN_ACCOUNT_REGISTER_INDEX = 0;
    private const int LOGIN_ACCOUNT_LOGIN_INDEX = 1;
    private const int LOGIN_ACCOUNT_CHANGE_PASSWORD = 2;
    private const int LOGIN_ACCOUNT_CANCLE_INDEX = 3;
    /// <summary>
    /// InitLoginAccountEvent requires m_loginAccoutButtons to have exactly this length, otherwise
    /// it returns before binding these buttons and the two SDK login buttons.
    /// </summary>
    private const int MAX_LOGIN_ACCOUNT_INDEX = 4;

    #endregion

    #region#### CONST STRING ####
    /**
     * 路径指向文件
     */
    const string PathPointFile = "otherdata/config/account";
    /**
     * 游戏提示语gameobject
     */
    [SerializeField]
    private UILabel m_gameTip;
    /// <summary>
    /// Write-only; the text is dropped silently when no label is assigned in the inspector.
    /// </summary>
    private string GameTip
    {
        set
        {
            if (m_gameTip != null)
            {
                m_gameTip.text = value;
            }
        }
    }
    #endregion

    #region#### STRUCT TYPE ####
    /**
     * 登陆类型
     */
    private sbyte m_loginType = 1;
    #endregion

    #region#### 启动初始化相关 ####

    [SerializeField]
    private UIButton m_qqLogin;
    [SerializeField]
    private UIButton m_wxLogin;

    /// <summary>
    /// Field initializer, so the SDK manager is fetched when Unity constructs the component, before
    /// Awake; its m_eSDKType decides between token and password login everywhere below.
    /// </summary>
    private SDKManager m_pSDKMng = CGameWorld.GetSDKManager();

    /// <summary>
    /// Registers this panel on the shared UI manager so other code can reach it; OnDestroy clears
    /// the reference again so it never points at a destroyed panel.
    /// </summary>
    void Awake()
    {
        GameTip = Language.Get("Game_Tip");
        IcCommonUIManager.Instance.LoginPanelManage = this;
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.LoginPanelManage = null;
    }

    void Start()
    {
        // SetBaseInfo must run first because GetSystemInfo compares names against the device hash
        // it computes.
        Debug.Log("login panel start time:" + Time.realtimeSinceStartup);
        SetBaseInfo();
        // The bundled serverlist JSON is read synchronously when no asset bundle is loaded or the
        // app flag m_showServerList is set; otherwise the list is downloaded in a coroutine.
        // Either way InitGame runs only after the list parses, while the calls that follow run at
        // once and so may finish before the download does.
        if (!CGameWorld.GetResourceManager().IsLoadAssetBundle() || CGameWorld.GetApp().m_showServerList)
        {
            InitServerData();
        }
        else
        {
            StartCoroutine(GetServerData());
        }
        SetGameConfig();
        SetTextLocation();
        CloseChangeAccount();
        CGameWorld.GetApp().GatherUserDataLoginUi();
        CGameWorld.GetScribeManage().sendBiMessage("RegistDevice");
    }

    /// <summary>
    /// GetUserInfo runs before SetLoginUI because SetLoginUI fills in defaults only for values
    /// still empty. InitLoginAccountEvent runs after both because it copies UserName and
    /// UserPassword into the input labels.
    /// </summary>
    void InitGame()
    {
        GetUserInfo();
        SetLoginUI();                   //刷新登陆界面
        InitAccountButton();            //绑定有账号登陆界面入口
        InitCommonButton();             //绑定通用按钮入口
        InitLoginAccountEvent();            //绑定登陆界面回调事件
        InitRegisterButton();           //绑定注册界面回调事件
        InitSelServerButton();          //绑定选择区服界面回调事件
        BindActivationButton();//绑定激活界面激活函数
    }

    /// <summary>
    /// 腾訊登陸
    /// </summary>
    /// <param name="go"></param>
    void TencentLogin(GameObject go)
    {
    }

    ///<summary>
    /// 关闭切换账号功能. 提审用
    ///</summary>
    void CloseChangeAccount()
    {
        // For ESDK_tm the two SDK login buttons are made visible; other SDK types leave them as
        // set up in the scene.
        if (m_pSDKMng.m_eSDKType == ESDKType.ESDK_tm)
        {
            NGUITools.SetActive(m_qqLogin.gameObject, true);
            NGUITools.SetActive(m_wxLogin.gameObject, true);
        }
        IcLog.AddLogText(string.Format("CloseChangeAccount={0}", (int)m_pSDKMng.m_eSDKType));

        // The default SDK type keeps the change-account button and starts no SDK login.
        if (m_pSDKMng.m_eSDKType == ESDKType.ESDK_def)
        {
            return;
        }
        // Index 1 is ACCOUNT_CHANGE_INDEX, so every non-default SDK type hides the change-account
        // button.
        NGUITools.SetActive(this.m_accountButtons[1].gameObject, false);
        // Automatic SDK login is skipped only when SDKCallback.IsChange is exactly "Y".
        if (SDKCallback.IsChange!="Y")
        {
            m_pSDKMng.DologinSDK();
        }
    }
    #endregion


    #region#### 账户信息相关 ####

    /**
     * 当前玩家设备信息
     */
    private string m_systemInfo;
    /**
     * 设置基本信息
     */
    private void SetBaseInfo()
    {
        m_systemInfo = SystemInfo.deviceUniqueIdentifier;
        // The MD5 of the device ID doubles as the guest username (see SetLoginUI and the guest
        // handler), which is why GetSystemInfo can spot device-derived names by comparing against
        // it.
        m_systemInfo = CUtil.Md5(m_systemInfo);
    }

    /**
     * 当前玩家用户姓名
     */
    [SerializeField]
    private UILabel m_hasAccountUserName;
    private string m_userName;

    /**
     * 当前玩家用户所在区服名称
     */
    [SerializeField]
    private UILabel m_hasAccountUserServerLab;

    private string m_userServer;

    /**
     * 当前玩家用户所在区服ID
     */
    private int m_serverId;
    /**
     *  当前玩家用户所在区服当前状态
     */
    [SerializeField]
    private UISprite m_flag;

    /**
     * 是否登录过
     */
    private bool m_isHasEnter;

    /// <summary>
    /// Returns true only when str equals the device hash; it returns false before SetBaseInfo has
    /// run, because the hash is still empty. Callers use it to show a localized placeholder instead
    /// of the raw hash.
    /// </summary>
    private bool GetSystemInfo(string str)
    {
        if (string.IsNullOrEmpty(m_systemInfo))
        {
            return false;
        }

        if (string.Equals(str, m_systemInfo))
        {
            return true;
        }

        return false;
    }

    /**
     * 获取当前玩家用户姓名
     */
    private string UserName
    {
        get
        {
            return m_userName;
        }

        set
        {
            m_userName = value;

            if (m_hasAccountUserName != null)
            {
                // A guest name (the device hash) is shown as the localized temporary-player text;
                // any other name is shown as entered.
                m_hasAccountUserName.text = GetSystemInfo(value) ? Language.Get("TextTmpPlayer") : value;
            }

            string str = m_hasAccountUserName.text;
        }
    }

    /**
     * 当前玩家密码
     */
    private string UserPassword { get; set; }

    /**
     * 当前玩家用户所在区服名称
     */
    private string UserServer
    {
        get
        {
            return m_userServer;
        }

        set
        {
            m_userServer = value;
            // The value is a server IP. The label shows the name looked up by that IP, and the out
            // flag picks the sprite "icon_{flag}": flag 2 gives "icon_2" and shows it, flag 0
            // hides it. The backing field is updated even when the label or manager is missing.
            if (m_hasAccountUserServerLab != null && m_manager != null)
            {
                int flag = 0;
                m_hasAccountUserServerLab.text = m_manager.GetServerNameByserverIp(value, out flag);
                if (m_flag != null)
                {
                    m_flag.spriteName = string.Format("icon_{0}", flag);
                    if (flag == 0)
                    {
                        m_flag.enabled = false;
                    }
                    else
                    {
                        m_flag.enabled = true;
                    }
                }
            }
        }
    }

    /**
     * 当前玩家用户所在区服ID
     */
    private int UserServerId
    {
        get
        {
            return m_serverId;
        }

        set
        {
            m_serverId = value;
            // Without a manager or label only m_serverId changes and UserServer keeps its old IP.
            // With both present, the IP is resolved and assigned through UserServer (which sets
            // the label by IP), and then the label is overwritten with the name looked up by id.
            if (m_hasAccountUserServerLab != null && m_manager != null)
            {
                UserServer = m_manager.GetServerIpByserverId(value);
                int flag = 0;
                m_hasAccountUserServerLab.text = m_manager.GetServerNameByserverId(value, out flag);
                if (m_flag != null)
                {
                    m_flag.spriteName = string.Format("icon_{0}", flag);
                    if (flag == 0)
                    {
                        m_flag.enabled = false;
                    }
                    else
                    {
                        m_flag.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Port stays 0 until a server entry or saved preference sets it, and TriggerAccountStartButton
    /// treats 0 as no server chosen.
    /// </summary>
    private int UserServerPort
    {
        get;
        set;
    }


    /**
     * 读取玩家账号相应数据
     */
    private void GetUserInfo()
    {
        // Name and password are read only when the "userName" key exists, and server id and port
        // only when "userServer" exists. The first read overrides the default server GetServerList
        // picked. An exception is logged and leaves the values as they were.
        try
        {
            if (PlayerPrefs.HasKey("userName"))
            {
                UserName = PlayerPrefs.GetString("userName");
                UserPassword = PlayerPrefs.GetString("userPassword");
            }
            if (PlayerPrefs.HasKey("userServer"))
            {
                UserServerId = PlayerPrefs.GetInt("userServer");
                UserServerPort = PlayerPrefs.GetInt("userServerPort");
            }
        }
        catch (Exception)
        {
            IcLog.LogError("Failed to load player preference data.");
        }
    }
    /// <summary>
    /// 保存PlayerPref
    /// </summary>
    public void SavePlayerPref()
    {
        // The login form texts replace the current name and password only when non-empty, which is
        // the case once OnTriggerLoginAccountLoginButton has captured them.
        if (!string.IsNullOrEmpty(m_accountText))
        {
            UserName = m_accountText;
        }
        if (!string.IsNullOrEmpty(m_passwordText))
        {
            UserPassword = m_passwordText;
        }
        try
        {
            // All four keys are written together so a later GetUserInfo restores a matching name,
            // password, server id and port.
            PlayerPrefs.SetString("userName", UserName);
            PlayerPrefs.SetString("userPassword", UserPassword);
            PlayerPrefs.SetInt("userServer", UserServerId);
            PlayerPrefs.SetInt("userServerPort", UserServerPort);
        }
        catch (Exception)
        {
            IcLog.LogError("Failed to save player preference data.");
        }
    }

    #endregion

    #region#### 登陆界面相关方法 ####

    bool HasAccountPartEnable
    {
        set
        {
            if (m_hasAccountPart != null && m_hasAccountPart.activeSelf != value)
            {
                m_hasAccountPart.SetActive(value);
            }
        }
    }
    [SerializeField]    //登录面板
    GameObject m_hasAccountPart;
    [SerializeField]    //注册面板
    GameObject m_noAccoutPart;
    [SerializeField]
    GameObject m_accountInput;
    [SerializeField]
    GameObject m_serverInput;
    /**
     * 初始刷新登陆界面
     */
    void SetLoginUI()
    {
        // Without both panels or a parsed server list nothing is defaulted and the panels keep
        // their scene state.
        if (m_hasAccountPart == null || m_noAccoutPart == null)
        {
            return;
        }
        if (m_manager==null)
        {
            return;
        }
        if (string.IsNullOrEmpty(UserServer))
        {
            // Falls back to the last entry of the server list; the list needs at least one entry
            // here, and GetServerList has already read index 0 before this runs.
            List<AccountData> list = m_manager.m_account;
            AccountData data = list[list.Count-1];

            UserServerId = data.Id;
            UserServerPort = data.serverPort;

        }

        // With no saved username the panel switches to a guest identity: the device ID hashed with
        // MD5, a fixed password, and login type 0.
        if (string.IsNullOrEmpty(UserName))
        {
            m_loginType = 0;
            UserName = SystemInfo.deviceUniqueIdentifier;
            UserName = CUtil.Md5(UserName);
            UserPassword = "123456";
        }

        // Always ends on the account summary panel with the no-account panel hidden.
        HasAccountPartEnable = true;

        if (m_noAccoutPart.activeSelf)
        {
            m_noAccoutPart.SetActive(false);
        }
    }
    #endregion

    #region#### 没账号情况下界面入口 ####

    [SerializeField]
    GameObject[] m_noAccountButtons = new GameObject[MAX_NO_ACCOUNT_INDEX];
    /**
     * 绑定没账号情况下登陆界面回调
     */
    void InitNoAccountButton()
    {
        // The buttons are bound only when the inspector array has exactly MAX_NO_ACCOUNT_INDEX
        // slots; null slots are skipped.
        if (m_noAccountButtons.Length != MAX_NO_ACCOUNT_INDEX)
        {
            return;
        }

        if (m_noAccountButtons[NO_ACCOUNT_SELECT_SERVER_INDEX] != null)
        {
            UIEventListener.Get(m_noAccountButtons[NO_ACCOUNT_SELECT_SERVER_INDEX]).onClick = TriggerNoAccountSelectServerButton;
        }

        if (m_noAccountButtons[NO_ACCOUNT_INTO_INDEX] != null)
        {
            UIEventListener.Get(m_noAccountButtons[NO_ACCOUNT_INTO_INDEX]).onClick = TriggerNoAccountIntoButton;
        }

        if (m_noAccountButtons[NO_ACCOUNT_REGISTER_INDEX] != null)
        {
            UIEventListener.Get(m_noAccountButtons[NO_ACCOUNT_REGISTER_INDEX]).onClick = TriggerNoAccountRegisterButton;
        }
    }

    /**
     * 唤醒没账号入口--选择服务器界面
     */
    private void TriggerNoAccountSelectServerButton(GameObject go)
    {

    }
    /**
     * 唤醒没账号入口--点击进入游戏
     */
    private void TriggerNoAccountIntoButton(GameObject go)
    {

    }
    /**
     * 唤醒没账号入口--注册界面
     */
    private void TriggerNoAccountRegisterButton(GameObject go)
    {
    }

    #endregion

    #region#### 有账号情况下界面入口 ####

    [SerializeField]
    GameObject[] m_accountButtons = new GameObject[MAX_ACCOUNT_INDEX];

    /**
     * 绑定有账号情况下登陆界面回调
     */
    void InitAccountButton()
    {
        // A null slot is skipped, so a scene may omit any of the five entry buttons.
        if (m_accountButtons.Length != MAX_ACCOUNT_INDEX)
        {
            return;
        }

        if (m_accountButtons[ACCOUNT_SELECT_SERVER_INDEX] != null)
        {
            UIEventListener.Get(m_accountButtons[ACCOUNT_SELECT_SERVER_INDEX]).onClick = TriggerAccountSelectServerButton;
        }

        if (m_accountButtons[ACCOUNT_CHANGE_INDEX] != null)
        {
            UIEventListener.Get(m_accountButtons[ACCOUNT_CHANGE_INDEX]).onClick = TriggerAccountChangeButton;
        }

        if (m_accountButtons[ACCOUNT_START_INDEX] != null)
        {
            UIEventListener.Get(m_accountButtons[ACCOUNT_START_INDEX]).onClick = TriggerAccountStartButton;
        }

        if (m_accountButtons[ACCOUNT_SELECT_LOGIN_INDEX] != null)
        {
            UIEventListener.Get(m_accountButtons[ACCOUNT_SELECT_LOGIN_INDEX]).onClick = TriggerSelectLoginButton;
        }
        // The guest slot shares its handler with the change-password button: it logs in with the
        // device-hash username.
        if ((m_accountButtons[ACCOUNT_GUEST_INDEX] != null))
        {
            UIEventListener.Get(m_accountButtons[ACCOUNT_GUEST_INDEX]).onClick = OnTriggerLoginAccountChangePasswordButton;
        }
    }

    void TriggerSelectLoginButton(GameObject go)
    {
        // Opens the window registered under the name "selectLoginMode" on the UI manager.
        CGameWorld.GetUIManager().AddWindow("selectLoginMode", 0);
    }


    #region 游客登陆
    void TriggerGuestLoginButton(GameObject go)
    {
    }
    #endregion

    /**
     * 唤醒有账号入口--选择服务器界面
     */
    private void TriggerAccountSelectServerButton(GameObject go)
    {
        // The selection panel is filled from the full account list of the current manager. Without
        // a parsed list the connection-loss message is shown instead.
        if (m_manager != null)
        {
            SelServerPartEnable = true;
            UpdateServerList(m_manager.m_account);
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextTcpLoss"));
        }
    }

    bool LoginAccountPartEnable
    {
        set
        {
            if (m_loginAccountPart != null && m_loginAccountPart.activeSelf != value)
            {
                m_loginAccountPart.SetActive(value);
            }
        }
    }
    /**
     * 唤醒有账号入口--登陆界面
     */
    private void TriggerAccountChangeButton(GameObject go)
    {
        // Hides the summary, shows the tab container and forces the login tab; calling
        // OnTriggerCommonLoginEvent directly goes through the same duplicate check as a tab click.
        HasAccountPartEnable = false;
        LoginRegisterCommonPartEnable = true;
        OnTriggerCommonLoginEvent(null);
        if (m_loginAccount != null)
        {
            // A guest name is shown as the visitor text, so the raw device hash never appears in
            // the input.
            m_loginAccount.label.text = GetSystemInfo(UserName) ? Language.Get("LOGIN_VISITOR") : UserName;
        }

        // The placeholder tip is visible only while the account label is empty; the same rule
        // follows for the password.
        if (string.IsNullOrEmpty(m_loginAccount.label.text))
        {
            m_loginAccountTip.enabled = true;
        }
        else
        {
            m_loginAccountTip.enabled = false;
        }

        if (m_loginPassword != null)
        {
            m_loginPassword.label.text = UserPassword;
        }

        if (string.IsNullOrEmpty(m_loginPassword.label.text))
        {
            m_loginPasswordTip.enabled = true;
        }
        else
        {
            m_loginPasswordTip.enabled = false;
        }
    }

    /**
     * 设置玩家用户名称
     */
    public void SetUserName(string userName)
    {
        // Writes only the label; m_userName, and therefore what SavePlayerPref stores, stays
        // unchanged.
        if (m_hasAccountUserName != null)
        {
            m_hasAccountUserName.text = userName;
        }
    }


    #endregion


    #region#### 游戏激活相关 ####

    /// <summary>
    /// Write-only; SetActive is called only when the activation panel exists and its state differs.
    /// </summary>
    bool ActivationEnable
    {
        set
        {
            if ((m_activation != null) && (m_activation.activeSelf != value))
            {
                m_activation.SetActive(value);
            }
        }
    }

    /// <summary>
    /// 游戏激活回调函数.
    /// </summary>
    /// 
    [SerializeField]
    GameObject m_cancelActivation;
    [SerializeField]
    GameObject m_activationBtn;
    void BindActivationButton()
    {
        
        // Each button is bound only when assigned; the cancel button also serves as the
        // after-success close in ActivationMethon.
        if (m_cancelActivation != null)
        {
            UIEventListener.Get(m_cancelActivation).onClick = CancelActivation;
        }
        if (m_activationBtn != null)
        {
            UIEventListener.Get(m_activationBtn).onClick = ActivationMethon;
        }
    }
    [SerializeField]
    GameObject m_activation;
    [SerializeField]
    GameObject m_activationLbl;
    void ActivationMethon(GameObject go)
    {
        if (m_activationLbl == null)
        {
            return;
        }
        // The code is read from the label's displayed text; an empty text or the prompt text
        // itself is rejected before any request is sent.
        string  code = (string)m_activationLbl.GetComponent<UILabel>().text;
        if (string.IsNullOrEmpty(code) || code == "请输入您的激活码")
        {
            IcMessageQueue.PushMessage("请输入您的激活码");
            return;
        }

        string str = OpenActivation(0, code);    //发送激活申请
        // Only "0", "1", "-22" and "-23" give feedback; "1" also closes the panel. Any other
        // reply, including "-1" when no config exists, shows nothing.
        switch (str)
        {
            case "0":IcMessageQueue.PushMessage("激活失败");break;
            case "1":IcMessageQueue.PushMessage("激活成功");CancelActivation(m_cancelActivation); break;
            case "-22":IcMessageQueue.PushMessage("激活码错误"); break;
            case "-23":IcMessageQueue.PushMessage("激活码已被使用"); break;

        }
    }

    /// <summary>
    /// 取消激活(SDK渠道登录 账号密码回调函数)
    /// </summary>
    /// <param name="go"></param>
    void CancelActivation(GameObject go)
    {
        // Returns from activation to the account summary panel.
        HasAccountPartEnable = true;
        ActivationEnable = false;
    }

    /// <summary>
    /// Sends one activation request and returns the response body as a result code. Type 0 is what
    /// ActivationMethon passes. The username is the SDK user id for ESDK_wx and UserName otherwise.
    /// </summary>
    string OpenActivation(int type, string activationCode)
    {
        string result = "-1";

        // The login wait indicator is opened before the request and closed after the response
        // arrives.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLogin, null);

        string userName = string.Empty;
        if (m_pSDKMng.m_eSDKType == ESDKType.ESDK_wx)
        {
            userName = SDKCallback.UserId;
        }
        else
        {
            userName = UserName;
        }

        if (string.IsNullOrEmpty(userName))
        {
            IcMessageQueue.PushMessage("请先登录!");
        }

        // With no current config the method returns "-1" without sending anything.
        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config == null)
        {
            return result;
        }

        string url_second = config.m_strUrlArea;

        // The query carries the config's area value, the username, the code and the type, inserted
        // in that order.
        string urlQuery = string.Format("?fgame={0}&username={1}&jhcode={2}&dotype={3}", url_second, userName, activationCode, type);
        string url = "http://interface.example/mobile/userjh.aspx" + urlQuery;

        // HttpUtils.RequestGet is called directly here, and its returned text becomes the value
        // ActivationMethon switches on.
        string tmp = HttpUtils.RequestGet(url, null, null);

        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);

        return tmp;
    }

    #endregion



    #region#### 游戏开始相关 ####

    /// <summary>
    /// SDK session token, captured in TriggerAccountStartButton; for non-default SDK types
    /// LoginGame sends it instead of the hashed password.
    /// </summary>
    private string m_token = string.Empty;

    /**
     * 唤醒有账号入口--游戏开始按钮验证
     */
    private void TriggerAccountStartButton(GameObject go)
    {
        // SDK path: the label shows the channel name, the user id is the login name, and the token
        // is the password. A login needs a server IP, a name and a non-zero port, and uses type
        // 33. A missing name opens the login-mode window, and a missing server only shows a
        // prompt.
        if (m_pSDKMng.m_eSDKType != ESDKType.ESDK_def)
        {          
            UserName = SDKCallback.ChannelUserName;

            string username = SDKCallback.UserId;
            m_token = SDKCallback.Token;

            if (!string.IsNullOrEmpty(UserServer)
                && !string.IsNullOrEmpty(UserName)
                && UserServerPort != 0)
            {
                AccountData data = new AccountData();
                data.username = username;
                data.password = m_token;
                data.serverIp = UserServer;
                data.Id = UserServerId;
                data.serverPort = UserServerPort;
                // The server name sent along is whatever the summary label shows at this moment.
                data.servername = m_hasAccountUserServerLab.text;
                m_loginType = 33;
                LoginGame(data);
            }
            else if (string.IsNullOrEmpty(UserName))
            {
                CGameWorld.GetUIManager().AddWindow("selectLoginMode", 0);
            }
            else if (string.IsNullOrEmpty(UserServer))
            {
                
                IcMessageQueue.PushMessage(Language.Get("TextSelectServer"));
            }


            return;
        }
        else
        {
            // Default path: the password is also required, and the login type is 1 when
            // m_isHasEnter is set and 0 otherwise.
            if (!string.IsNullOrEmpty(UserServer)
                && !string.IsNullOrEmpty(UserName)
                && !string.IsNullOrEmpty(UserPassword)
                && UserServerPort != 0)
            {
                AccountData data = new AccountData();
                data.username = UserName;
                data.password = UserPassword;
                data.serverIp = UserServer;
                data.Id = UserServerId;
                data.serverPort = UserServerPort;
                if (m_isHasEnter)
                {
                    m_loginType = 1;
                }
                else
                {
                    m_loginType = 0;
                }
                LoginGame(data);
            }
            else if (string.IsNullOrEmpty(UserServer))
            {
                IcMessageQueue.PushMessage(Language.Get("TextSelectServer"));
            }
            else if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(UserPassword))
            {
                CGameWorld.GetUIManager().AddWindow("selectLoginMode", 0);
            }
        }
    }

    /**
     * 登陆游戏逻辑
     */
    void LoginGame(AccountData data)
    {
        // Unpacks the entry for the main overload; the entry's servername is not used, because the
        // overload reads the label itself.
        LoginGame(data.username, data.password, data.serverIp, data.serverPort, data.Id);
    }

    /**
     * 登陆游戏逻辑
     */
    void LoginGame(string name, string password, string ip, int port, int id)
    {
        // The guide flag is raised and the guide key reset before connecting, so the session
        // starts in new-guide mode.
        IcNewGuideManagerUI.Instance.IsInNewGuild = true;   //设置为新手引导界面中
        CGameWorld.GetGuideManager().KeyId = 0;
        /*
         用账号名,服务器名，密码开始游戏
         */
        CGameWorld.SetGameOnline();
        string userName = name;
        string userPwd = password;
        string userPwd2 = userPwd;
        // The password is hashed twice with MD5 and uppercased, so a plain password p is sent as
        // upper(md5(md5(p))).
        userPwd = CUtil.Md5(userPwd);
        userPwd = CUtil.Md5(userPwd);
        userPwd = userPwd.ToUpper();
        // Non-default SDK types replace the hash with m_token, which is sent as it is.
        if (m_pSDKMng.m_eSDKType!=ESDKType.ESDK_def)
        {
            userPwd = m_token;
        }
        CGameWorld.GetApp().UserName = userName;
        CGameWorld.GetApp().UserPwd = userPwd;
        CGameWorld.GetApp().ServerIp = ip;
        CGameWorld.GetApp().ServerId = id;
        CGameWorld.GetApp().serverName = m_hasAccountUserServerLab.text;   //记录服务器名称
        CGameWorld.GetApp().LoginType = m_loginType;
        // The wait dialog, with WaitMessageBox as its callback, is started only when
        // ConnectLoginServer returns true.
        if (CGameWorld.GetApp().ConnectLoginServer(CGameWorld.GetApp().ServerIp, port))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLogin,WaitMessageBox);
        }
    }
    void WaitMessageBox()
    {
        // Callback given to WaitStart; it shows the localized server-not-started message.
        IcMessageBox.ShowMessage(Language.Get("error_login_server_notstart"));;
    }

    void LoginAgain(object[] arg)
    {
        // Reruns the start-button checks; the handler never reads its sender, so null is fine.
        TriggerAccountStartButton(null);
    }

    /// <summary>
    /// 测试入口.
    /// </summary>
    private void TriggerIntoGameEvent()
    {
        IcMessageQueue.PushMessage("不能耍呦。。");
    }
    #endregion

    #region#### 登陆界面相关 ####

    bool LoginRegisterCommonPartEnable
    {
        set
        {
            if (m_loginRegisterCommonPart != null && m_loginRegisterCommonPart.activeSelf != value)
            {
                m_loginRegisterCommonPart.SetActive(value);
            }
        }
    }
    /**
 * 绑定常规按钮回调
 */
    private void InitCommonButton()
    {
        // Each tab button is bound only when its slot is assigned.
        if (m_CommonButtons[COMMON_LOGIN_INDEX] != null)
        {
            UIEventListener.Get(m_CommonButtons[COMMON_LOGIN_INDEX]).onClick = OnTriggerCommonLoginEvent;
        }

        if (m_CommonButtons[COMMON_REGISTER_INDEX] != null)
        {
            UIEventListener.Get(m_CommonButtons[COMMON_REGISTER_INDEX]).onClick = OnTriggerCommonRegisterEvent;
        }

        if (m_CommonButtons[COMMON_CLOSE_INDEX] != null)
        {
            UIEventListener.Get(m_CommonButtons[COMMON_CLOSE_INDEX]).onClick = OnTriggerCommonCloseEvent;
        }
    }

    /**
     * 唤醒登陆界面通用登陆按钮
     */
    private void OnTriggerCommonLoginEvent(GameObject go)
    {
        // The chosen index is stored first because TriggerCommonEvent reads m_commonIndex rather
        // than taking a parameter.
        m_commonIndex = COMMON_LOGIN_INDEX;
        TriggerCommonEvent();
    }

    /**
     * 唤醒登陆界面通用注册按钮
     */
    private void OnTriggerCommonRegisterEvent(GameObject go)
    {
        m_commonIndex = COMMON_REGISTER_INDEX;
        TriggerCommonEvent();
    }

    /// <summary>
    /// Applies the chosen tab. Only indices 0 and 1 are handled, both tab sprites and labels must
    /// exist, and re-selecting the tab already shown does nothing because m_compareIndex still
    /// holds it.
    /// </summary>
    private void TriggerCommonEvent()
    {
        if (m_commonIndex < COMMON_LOGIN_INDEX || m_commonIndex > COMMON_REGISTER_INDEX)
        {
            return;
        }

        if (m_commonSprites[m_commonIndex] == null || m_commonLabs[m_commonIndex] == null)
        {
            return;
        }

        if (m_compareIndex == m_commonIndex)
        {
            return;
        }

        m_compareIndex = m_commonIndex;

        // For index 1, sprite 1 gets the selected image, sprite 0 the unselected one, and both are
        // resized by MakePixelPerfect.
        for (int i = COMMON_LOGIN_INDEX; i <= COMMON_REGISTER_INDEX; i++)
        {
            if (m_commonIndex == i)
            {
                m_commonSprites[i].spriteName = "icon_008";
            }
            else
            {
                m_commonSprites[i].spriteName = "icon_007";
            }

            m_commonSprites[i].MakePixelPerfect();
        }

        // Login and register panels are mutually exclusive; exactly one is shown after a tab
        // change.
        switch (m_commonIndex)
        {
            case COMMON_LOGIN_INDEX:
                LoginAccountPartEnable = true;
                RegisterPartEnable = false;
                break;

            case COMMON_REGISTER_INDEX:
                LoginAccountPartEnable = false;
                RegisterPartEnable = true;
                break;
        }
    }

    /**
     * 唤醒登陆界面通用关闭按钮
     */
    private void OnTriggerCommonCloseEvent(GameObject go)
    {
        LoginRegisterCommonPartEnable = false;
        LoginAccountPartEnable = false;
        RegisterPartEnable = false;
        HasAccountPartEnable = true;
        // Resetting to -1 makes the next tab request run in full. Otherwise
        // TriggerAccountChangeButton's forced login tab would be ignored after closing while on
        // the login tab.
        m_compareIndex = -1;
    }

    /// <summary>
    /// Container holding the tabs and both the login and register panels;
    /// LoginRegisterCommonPartEnable toggles it.
    /// </summary>
    [SerializeField]
    GameObject m_loginRegisterCommonPart;

    /**
     * 当前定向枚举值.
     */
    private int m_commonIndex = COMMON_LOGIN_INDEX;
    /**
     * 通用勾选框精灵数组.
     */
    [SerializeField]
    UISprite[] m_commonSprites = new UISprite[COMMON_REGISTER_INDEX + 1];
    /**
     * 通用勾选框文本数组.
     */
    [SerializeField]
    UILabel[] m_commonLabs = new UILabel[COMMON_REGISTER_INDEX + 1];
    /**
     * 通用勾选框按钮组.
     */
    [SerializeField]
    GameObject[] m_CommonButtons = new GameObject[MAX_COMMON_INDEX];

    /**
     * 比较变量
     */
    private int m_compareIndex = -1;

    #endregion

    #region#### 登陆账号界面相关 ##### 

    /// <summary>
    /// Submitting an input stores its text through UserName or UserPassword, and selecting or
    /// typing hides the placeholder tip. The labels are prefilled from the restored credentials.
    /// </summary>
    void InitLoginAccountEvent()
    {
        if (m_loginAccount != null)
        {
            m_loginAccount.onSubmit = OnTriggerLoginAccountEvent;
            m_loginAccount.label.text = GetSystemInfo(UserName) ? Language.Get("LOGIN_VISITOR") : UserName;
            UIEventListener.Get(m_loginAccount.gameObject).onSelect = OnTriggerLoginAccountSelect;
            UIEventListener.Get(m_loginAccount.gameObject).onInput = OnTriggerLoginAccountInput;
        }

        if (m_loginPassword != null)
        {
            m_loginPassword.onSubmit = OnTriggerLoginPasswordEvent;
            m_loginPassword.label.text = UserPassword;
            UIEventListener.Get(m_loginPassword.gameObject).onSelect = OnTriggerLoginPasswordSelect;
            UIEventListener.Get(m_loginPassword.gameObject).onInput = OnTriggerLoginPasswordInput;
        }

        // The return here also skips binding the two SDK login buttons further down.
        if (m_loginAccoutButtons.Length != MAX_LOGIN_ACCOUNT_INDEX)
        {
            return;
        }

        if (m_loginAccoutButtons[LOGIN_ACCOUNT_REGISTER_INDEX] != null)
        {
            UIEventListener.Get(m_loginAccoutButtons[LOGIN_ACCOUNT_REGISTER_INDEX]).onClick = OnTriggerLoginAccountRegisterButton;
        }

        if (m_loginAccoutButtons[LOGIN_ACCOUNT_LOGIN_INDEX] != null)
        {
            UIEventListener.Get(m_loginAccoutButtons[LOGIN_ACCOUNT_LOGIN_INDEX]).onClick = OnTriggerLoginAccountLoginButton;
        }

        if (m_loginAccoutButtons[LOGIN_ACCOUNT_CHANGE_PASSWORD] != null)
        {
            UIEventListener.Get(m_loginAccoutButtons[LOGIN_ACCOUNT_CHANGE_PASSWORD]).onClick = OnTriggerLoginAccountChangePasswordButton;
        }

        if (m_loginAccoutButtons[LOGIN_ACCOUNT_CANCLE_INDEX] != null)
        {
            UIEventListener.Get(m_loginAccoutButtons[LOGIN_ACCOUNT_CANCLE_INDEX]).onClick = OnTriggerLoginAccountCancleButton;
        }

        if (m_qqLogin != null)
        {
            // Both SDK login buttons are routed to the same handler, TencentLogin.
            UIEventListener.Get(m_qqLogin.gameObject).onClick = TencentLogin;
        }

        if (m_wxLogin != null)
        {
            UIEventListener.Get(m_wxLogin.gameObject).onClick = TencentLogin;
        }
    }
    /**
     * 登陆用户条目提示信息
     */ 
    bool LoginAccountTipEnable
    {
        set
        {
            if (m_loginAccountTip != null)
            {
                m_loginAccountTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// Fires on both focus gain and loss; the state is ignored, so any interaction hides the tip.
    /// </summary>
    void OnTriggerLoginAccountSelect(GameObject go, bool state)
    {
        LoginAccountTipEnable = false;
    }

    void OnTriggerLoginAccountInput(GameObject go, string text)
    {
        LoginAccountTipEnable = false;
    }

    /**
     * 登陆用户密码提示信息
     */
    bool LoginPasswordTipEnable
    {
        set
        {
            if (m_loginPasswordTip != null)
            {
                m_loginPasswordTip.enabled = value;
            }
        }
    }

    void OnTriggerLoginPasswordSelect(GameObject go, bool state)
    {
        LoginPasswordTipEnable = false;
    }

    void OnTriggerLoginPasswordInput(GameObject go, string text)
    {
        LoginPasswordTipEnable = false;
    }

    /**
     * 唤醒登陆界面账户回调事件.
     */
    void OnTriggerLoginAccountEvent(string inputString)
    {
        // Going through the property also refreshes the summary label.
        UserName = inputString;
    }

    /**
     * 唤醒登陆界面密码回调事件.
     */
    void OnTriggerLoginPasswordEvent(string inputString)
    {
        UserPassword = inputString;
    }

    /**
     * 唤醒登陆界面账号注册回调事件.
     */
    void OnTriggerLoginAccountRegisterButton(GameObject go)
    {
        LoginAccountPartEnable = false;
        RegisterPartEnable = true;
    }

    string m_accountText = string.Empty;
    string m_passwordText = string.Empty;

    /**
     * 唤醒登陆界面账号登陆逻辑.
     */
    void OnTriggerLoginAccountLoginButton(GameObject go)
    {
        // The checks use label text, which holds the prefilled value even when nothing has been
        // typed.
        if (m_loginAccount == null || string.IsNullOrEmpty(m_loginAccount.label.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_ACCOUNT"));
            return;
        }

        if (m_loginPassword == null || string.IsNullOrEmpty(m_loginPassword.label.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD"));
            return;
        }

        // The account is the typed text if there is any. Otherwise, when the stored name is the
        // device hash, the hash is used, because the label only shows the visitor text; failing
        // that, the label text is used. The password is the typed text or the label text.
        m_accountText = string.IsNullOrEmpty(m_loginAccount.text) ? (GetSystemInfo(UserName) ? UserName : m_loginAccount.label.text) : m_loginAccount.text;
        m_passwordText = string.IsNullOrEmpty(m_loginPassword.text) ? m_loginPassword.label.text : m_loginPassword.text;
       
        // A server must be selected; login type 1 marks an existing account, and the captured
        // texts are what SavePlayerPref later stores.
        if ((!string.IsNullOrEmpty(m_accountText)) && (!string.IsNullOrEmpty(m_passwordText)) && (!string.IsNullOrEmpty(UserServer)))
        {
            m_loginType = 1;
            LoginGame(m_accountText, m_passwordText, UserServer, UserServerPort, UserServerId);    //登录已注册账号
        }
    }


    /// <summary>
    /// 唤醒登陆界面账号密码回调事件.
    /// </summary>
    void OnTriggerLoginAccountChangePasswordButton(GameObject go)
    {
        //修改账户密码为 设备唯一标示,123456
        UserName = SystemInfo.deviceUniqueIdentifier;
        // The guest identity is the MD5 of the device ID with a fixed password, the same pair
        // SetLoginUI uses when nothing is saved.
        UserName = CUtil.Md5(UserName);
        UserPassword = "123456";

        if ((!string.IsNullOrEmpty(UserName))
            && (!string.IsNullOrEmpty(UserPassword))
            && (!string.IsNullOrEmpty(UserServer)))
        {
            // Login type 0. The two tracking events fire right after LoginGame is called, whether
            // or not the connection succeeds.
            m_loginType = 0;
            LoginGame(UserName, UserPassword, UserServer, UserServerPort, UserServerId);    //登录已注册账号
             CGameWorld.GetSDKManager().DoTrackEvent(SDKManager.TrackEvent.TrackEvent_Active); //事件打点
              CGameWorld.GetSDKManager().DoTrackEvent(SDKManager.TrackEvent.TrackEvent_Gamedemo);
        }
    }

    /**
     * 唤醒登陆界面账号取消回调事件.
     */
    void OnTriggerLoginAccountCancleButton(GameObject go)
    {
        // Returns from the login form to the account summary.
        LoginAccountPartEnable = false;
        HasAccountPartEnable = true;
    }

    [SerializeField]
    UILabel m_loginAccountTip;
    [SerializeField]
    UILabel m_loginPasswordTip;
    [SerializeField]
    GameObject m_loginAccountPart;
    [SerializeField]
    UIInput m_loginAccount;
    [SerializeField]
    UIInput m_loginPassword;
    [SerializeField]
    GameObject[] m_loginAccoutButtons = new GameObject[MAX_LOGIN_ACCOUNT_INDEX];
    #endregion

    #region#### 注册界面相关 ####

    bool RegisterPartEnable
    {
        set
        {
            if (m_registerPart != null && m_registerPart.activeSelf != value)
            {
                m_registerPart.SetActive(value);
            }
        }
    }

    void InitRegisterButton()
    {
        if (m_registerSureButton != null)
        {
            UIEventListener.Get(m_registerSureButton).onClick = OnTriggerRegisterSureButton;
        }

        if (m_registerCancleButton != null)
        {
            UIEventListener.Get(m_registerCancleButton).onClick = OnTriggerRegisterCancleButton;
        }
    }

    /**
     * 唤醒注册界面确认按钮
     */
    void OnTriggerRegisterSureButton(GameObject go)
    {
        // Checks run in order: account, password, repeat, then whether the two passwords match;
        // the first failure shows its message and stops.
        if (m_registerAccount == null || string.IsNullOrEmpty(m_registerAccount.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_ACCOUNT"));
            return;
        }

        if (m_registerPassword == null || string.IsNullOrEmpty(m_registerPassword.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD"));
            return;
        }

        if (m_registerPasswordRepeat == null || string.IsNullOrEmpty(m_registerPasswordRepeat.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD_REPEAT"));
            return;
        }

        if (!string.Equals(m_registerPassword.text, m_registerPasswordRepeat.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD_NONCONTANT"));
            return;
        }

        // The name and password are assigned before the check below, so a rejected name still ends
        // up in UserName and in the summary label.
        UserName = m_registerAccount.text;
        UserPassword = m_registerPassword.text;
        if ((!string.IsNullOrEmpty(UserName))
            && (!string.IsNullOrEmpty(UserPassword))
            && (!string.IsNullOrEmpty(UserServer)))
        {
            // Registration is refused with the LOGIN_INPUT_ACCOUNT_CH message whenever
            // CUtil.IsHasCHZN reports true for the name.
            if(CUtil.IsHasCHZN(UserName))
            {
                IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_ACCOUNT_CH"));
                return;
            }

            IcNewGuideManagerUI.Instance.IsInNewGuild = true;   //设置为新手引导界面中
            // Type 2 marks a registration login, sent through the same LoginGame path.
            m_loginType = 2;
            LoginGame(UserName, UserPassword, UserServer, UserServerPort, UserServerId);
        }
    }

    /**
     * 唤醒注册界面取消按钮
     */
    void OnTriggerRegisterCancleButton(GameObject go)
    {
        // Returns from registration to the login form.
        RegisterPartEnable = false;
        LoginAccountPartEnable = true;
    }

    [SerializeField]
    UILabel m_registerAccountText;
    [SerializeField]
    UILabel m_registerPasswordText;
    [SerializeField]
    UILabel m_registerPasswordAgainText;
    [SerializeField]
    GameObject m_registerPart;      //注册法板
    [SerializeField]
    UIInput m_registerAccount;      //相关账号
    [SerializeField]
    UIInput m_registerPassword;     //相关密码
    [SerializeField]
    UIInput m_registerPasswordRepeat; //相关密码重复
    [SerializeField]
    GameObject m_registerSureButton;  //注册确认按钮
    [SerializeField]
    GameObject m_registerCancleButton;    //注册取消按钮
    #endregion

    #region#### 打开区服面板相关 ####

    bool SelServerPartEnable
    {
        set
        {
            if (m_selServerPart != null && m_selServerPart.activeSelf != value)
            {
                m_selServerPart.SetActive(value);
            }
        }
    }

    /// <summary>
    /// The confirm button applies the entry stored in m_accountData.
    /// </summary>
    void InitSelServerButton()
    {
        if (m_selServerButton != null)
        {
            UIEventListener.Get(m_selServerButton).onClick = OnTriggerSelServerButton;
        }
    }
    /// <summary>
    /// If the bundled serverlist asset is missing, the method only logs and returns, so InitGame
    /// never runs and no button is bound. Empty text or a failed parse shows the setup error.
    /// </summary>
    void InitServerData()
    {
        string indexFile = "otherdata/config/serverlist";
        TextAsset asset = CGameWorld.GetResources().GetJsonFile(indexFile);
        if (null == asset)
        {
            IcLog.Log(string.Format("{0} not found.", indexFile));
            return;
        }

        GetServerList(asset.text);

        if (string.IsNullOrEmpty(asset.text) || m_manager == null)
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_SERVER_SET_ERROR"));
        }
        else
        {
            // Clears any wait indicator of type None before binding the UI.
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeNone);
            InitGame();
        }
    }

    /// <summary>
    /// The URL comes from the config's m_strUrlHead format applied to "serverlist.txt", with a
    /// built-in fallback, and is then passed through CUtil.UrlWithRandomSeed. An empty result shows
    /// the contact-developer message and ends the coroutine.
    /// </summary>
    IEnumerator GetServerData()
    {
        string wwwStr = string.Empty;

        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config != null)
        {
            wwwStr = string.Format(config.m_strUrlHead, "serverlist.txt");
        }

        if(string.IsNullOrEmpty(wwwStr))
        {
            wwwStr = "http://mgame.example/FMZLM_CS_test/serverlist.txt";
        }

        string newUrl = CUtil.UrlWithRandomSeed(wwwStr);
        IcLog.AddLogText(string.Format("serverlist url={0}", newUrl));
        if (string.IsNullOrEmpty(newUrl))
        {
            string msg = string.Format(Language.Get("CONTACK_DEVELOPER"), "no serverlist.txt");
            IcMessageBox.ShowMessage(msg);
            yield break;
        }
        WWW www = new WWW(newUrl);
        // The web wait indicator is opened before yielding, with EndWait as its callback; EndWait
        // offers a retry that restarts this coroutine through CentelAgain.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWeb, EndWait);
        yield return www;
        if (www.error != null)
        {
        }
        else
        {
            // The downloaded text goes through the same parse and checks as the bundled file
            // before InitGame runs.
            GetServerList(www.text);

            if (string.IsNullOrEmpty(www.text) || m_manager == null)
            {
                IcMessageQueue.PushMessage(Language.Get("LOGIN_SERVER_SET_ERROR"));
            }
            else
            {
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
                InitGame();
            }
        }
    }

    void EndWait()
    {
        IcMessageBox.ShowMessage(Language.Get("TextTcpLoss"),Language.Get("OK"),Language.Get("Cancel"),
            CentelAgain);
    }
    void CentelAgain(object[] arg)
    {
        StartCoroutine(GetServerData());
    }

    /// <summary>
    /// Applies the server held in m_accountData and goes back to the summary; with no stored entry
    /// nothing changes.
    /// </summary>
    void OnTriggerSelServerButton(GameObject go)
    {
        if (m_accountData != null)
        {
            UserServerId = m_accountData.Id;
            UserServerPort = m_accountData.serverPort;
            SelServerPartEnable = false;
            HasAccountPartEnable = true;
        }

    }

    /**
     * 获取服务器列表
     */
    private AccountManager m_manager;
    private AccountData m_accountData;

    /// <summary>
    /// Each call builds a new AccountManager. A failed InitServerList leaves m_manager null, which
    /// callers treat as a setup error. The server-pick callback is registered on the shared UI
    /// manager, and the first list entry becomes the default server.
    /// </summary>
    void GetServerList(string str)
    {
        m_manager = new AccountManager();
        if (!m_manager.InitServerList(str,true))
        {
            m_manager = null;
        }

        IcCommonUIManager.Instance.OnObj = OnObjEvent;  //打开回调面板函数,修改七区七区键盘遮住问题

        if (m_manager != null)
        {
            UserServerId = m_manager.m_account[0].Id;
            UserServerPort = m_manager.m_account[0].serverPort;
        }
    }

    void OnObjEvent(object obj)
    {
        // A value that is not an AccountData becomes null, and OnTriggerSelServerButton then
        // changes nothing.
        AccountData dat = obj as AccountData;
        m_accountData = dat;
        OnTriggerSelServerButton(null);
    }

    void ReturnToPirvorsPart()
    {
        // Closes server selection and shows the summary again; ReturnToAccountPart only closes the
        // selection.
        SelServerPartEnable = false;
        HasAccountPartEnable = true;
    }

    void ReturnToAccountPart(GameObject go)
    {
        SelServerPartEnable = false;
    }

    /**
     * 获取账号配置文件管理器
     */
    private AccountManager GetAccountManager(AccountManager manage,string str)
    {
        // Returns null when no manager is given. Otherwise a non-empty string is parsed with
        // LitJson into m_manager's account list, and manage is returned.
        if (manage == null)
        {
            return null;
        }

        if (!string.IsNullOrEmpty(str))
        {
            m_manager.m_account = LitJson.JsonMapper.ToObject<List<AccountData>>(str);
        }

        return manage;
    }

    /**
     * 生成服务器列表
     */
    void UpdateServerList(List<AccountData> data)
    {
        // Builds the server pages. Without its three parent or template objects the method does
        // nothing. The recommended item shows the current server, and the out index gives that
        // server's position in the list.
        if (m_serverAreaParent == null || m_templateServerArea == null || m_serverParent == null)
        {
            return;
        }
        int index = 0;
        if (m_tuijianServer != null && m_manager != null)
        {
            AccountData dat = m_manager.GetDataByServerId(UserServerId, out index);
            if (dat != null)
            {
                m_tuijianServer.SetData(dat);
            }
        }

        CUtil.DeleteAllChildren(m_serverAreaParent);
        CUtil.DeleteAllChildren(m_serverParent);
        m_areaList.Clear();

        // Servers are split into pages of 10, newest page first. For 23 servers the pages are i=2
        // with 3 entries (20-22), i=1 with 10 (10-19) and i=0 with 10 (0-9). For exactly 20
        // servers the i=2 page has 0 entries and is skipped.
        int parentCount = data.Count/10;

        for (int i = parentCount; i >=0; i--)
        {
            int count = data.Count - i*10;
            if (count<1)
            {
                continue;
            }
            GameObject obj = CUtil.AddChild(m_serverAreaParent, m_templateServerArea);
            
            IcLoginServerArea area = obj.GetComponent<IcLoginServerArea>();
            if (area != null)
            {
                area.UpdateInfo(this, i, data.GetRange(i*10, Mathf.Min(10,count)));
                m_areaList.Add(area);
            }
        }
        UIGrid grid = m_serverAreaParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
        // Clearing the highlight keeps the public overload from toggling an area left over from
        // the previous build.
        m_pNowArea = null;

        // Areas are stored newest page first, so page p sits at m_areaList[Count-1-p]. Example: 3
        // areas and index 12 give page 1, posIndex 3-1=2, and m_areaList[1], which is page 1.
        int posIndex = m_areaList.Count - index / 10;
        if (posIndex > 0 && posIndex <= m_areaList.Count)
        {
            m_areaList[posIndex-1].OnClick();
        }
    }

    List<IcLoginServerArea> m_areaList = new List<IcLoginServerArea>();

    /**
     * 设置选服面板
     */ 
    public void UpdateServerList(IcLoginServerArea pArea ,List<AccountData> data)
    {
        // Moves the highlight from the previous area to pArea, then fills the server grid with
        // that area's entries.
        if(null == pArea || null == data)
        {
            return;
        }

        if (null != m_pNowArea)
        {
            m_pNowArea.ShowClick(false);
        }
        m_pNowArea = pArea;
        m_pNowArea.ShowClick(true);

        CUtil.DeleteAllChildren(m_serverParent);

        // Items are built from the end of the page backwards by cloning the recommended item's
        // GameObject as a template, then laid out by the grid.
        for (int i = data.Count - 1; i >= 0; i--)
        {
            GameObject obj = CUtil.AddChild(m_serverParent, m_tuijianServer.gameObject);
            IcLoginServerItemUI item = obj.GetComponent<IcLoginServerItemUI>();
            if (item != null)
            {
                item.SetData(data[i]);
            }
        }

        UIGrid grid = m_serverParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    [SerializeField]
    GameObject m_selServerButton;

    [SerializeField]
    GameObject m_selServerPart;

    [SerializeField]
    GameObject m_serverAreaParent;
    [SerializeField]
    GameObject m_templateServerArea; //模板区
    [SerializeField]
    GameObject m_serverParent;
    [SerializeField]
    IcLoginServerItemUI m_tuijianServer;
    #endregion

    #region#### 信息显示区相关 ####

    /// <summary>
    /// Area currently highlighted; the public UpdateServerList switches it off before highlighting
    /// another.
    /// </summary>
    private IcLoginServerArea m_pNowArea;

    string DebugLab
    {
        set
        {
            if (m_debugLab != null)
            {
                m_debugLab.text = value;
            }
        }
    }

    string ConfigLab
    {
        set
        {
            if (m_configLab != null)
            {
                m_configLab.text = value;
            }
        }
    }

    /**
     * 获取显示版本号
     */
    void SetGameConfig()
    {
        // Without a current config both labels keep their scene text.
        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config == null)
        {
            return;
        }
        int localVer = IcUpdateAssistant.GetLocalVer();

        ConfigLab = string.Format("Version {0}.{1}.{2}", config.m_iGameBigCopy, config.m_iGameCopyRight, localVer); ;

        DebugLab = string.Format("{0}.{1}", config.m_strDesc, config.m_iGameSmallCopy);
    }

    string RegisterAccountText
    {
        set
        {
            if (m_registerAccountText != null)
            {
                m_registerAccountText.text = value;
            }
        }
    }

    string RegisterPasswordText
    {
        set
        {
            if (m_registerPasswordText != null)
            {
                m_registerPasswordText.text = value;
            }
        }
    }

    string RegisterPasswordAgainText
    {
        set
        {
            if (m_registerPasswordAgainText != null)
            {
                m_registerPasswordAgainText.text = value;
            }
        }
    }

    /**
     * 动态设置UIinput的buttext
     */
    void SetTextLocation()
    {
        // The register inputs' placeholder texts are localized, and the TextAccountMaxSix text is
        // added after the password prompts.
        m_registerAccount.defaultText = Language.Get("LOGIN_INPUT_ACCOUNT");
        m_registerPassword.defaultText = string.Format("{0},{1}", Language.Get("LOGIN_INPUT_PASSWORD"), Language.Get("TextAccountMaxSix"));

        m_registerPasswordRepeat.defaultText = string.Format("{0},{1}", Language.Get("LOGIN_INPUT_PASSWORD_REPEAT"), Language.Get("TextAccountMaxSix"));
    }

    [SerializeField]
    UILabel m_configLab;

    [SerializeField]
    UILabel m_debugLab;

    #endregion

    #region#### 通用调试方法 ####
    /// <summary>
    /// Returns the raw device ID, without the MD5 hash applied to m_systemInfo.
    /// </summary>
    public static string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
    #endregion
}

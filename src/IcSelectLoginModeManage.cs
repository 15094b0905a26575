/*
 * Lets the player choose how to log in, and prepares which game server to connect to. Start wires
 * the close background and the indexed login buttons, then loads the server list from a resource
 * file or by downloading it, depending on the resource manager and the app's m_showServerList
 * flag. Both paths parse the text into an AccountManager, which is left null when parsing fails.
 * They then run InitGame, which picks the saved server id and port from PlayerPrefs, or the last
 * listed server when no address comes out of that. InitGame copies address, id, port and name onto
 * the app object. Each login button hands a different SDK type to LoginEuropeSdk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcSelectLoginModeManage : MonoBehaviour 
{
    /// <summary>
    /// Count of button slots, taken from the enum's last member, so the array and loops grow when
    /// entries are added before BT_Max_Num.
    /// </summary>
    const int Max_Button_Num = (int)Button_Type.BT_Max_Num;

    enum Button_Type
    {
        BT_Register,//新用户
        BT_Naver,//naver

        BT_FaceBook,//facebook
        BT_Google,//google
        BT_Tourist,//游客
        BT_Close,

        BT_Max_Num
    }
    [SerializeField]
    private UILabel m_androidIosLab;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[Max_Button_Num];

    //退出本页按钮
    [SerializeField]
    private GameObject m_closebg;

    //服务器信息，读取文本中的服务器列表信息
    private AccountManager m_manager;
    /// <summary>
    /// Filled by the UserServerId setter from the server list and copied to the app in InitGame.
    /// </summary>
    private string serverName;

    private int 
        m_serverId;
    private string m_userServer;

    void Awake()
    {
		// Runs before Start, so the label text is set before the first frame.
		InitAndroidOrIosLab();
    }

    /// <summary>
    /// Write-only; the null check lets the panel work without a label assigned.
    /// </summary>
    private string AndroidIosLab
    {
        set
        {
			if (m_androidIosLab != null)
            {
				m_androidIosLab.text = value;
            }
        }
    }

    private void InitAndroidOrIosLab()
    {
        AndroidIosLab = "Google";
    }
	// Use this for initialization
	void Start () 
    {
		InitButtons();

        //服务器信息初始化
        if (!CGameWorld.GetResourceManager().IsLoadAssetBundle()||CGameWorld.GetApp().m_showServerList)
        {
            InitServerData();
        }
        else
        {
            StartCoroutine(GetServerData());
        }
	}

	private void InitButtons()
	{
		// Uses += on the close background's listener, so it adds to any handler already there.
		UIEventListener.Get(m_closebg).onClick += OnCloseWindow;
		for (int i = 0; i < Max_Button_Num; ++i)
		{
			if (m_allButtons[i] != null)
			{
				// The array slot index comes back as iIndex and is cast to Button_Type, so slot
				// order must follow the enum.
				UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
			}
		}
	}

	private void OnCloseWindow(GameObject go)
	{
		IcCommonUIManager.Instance.DeleteWindow("selectLoginMode");
	}
	private void TriggerButtonEvent(GameObject go, int iIndex)
	{
		Button_Type iButtonType = (Button_Type)iIndex;
		switch (iButtonType)
		{
		case Button_Type.BT_Register:
            CGameWorld.GetUIManager().LoginEuropeSdk(ESDKType.ESDK_EUROPE_Register, true);
			break;
        case Button_Type.BT_Naver:
            CGameWorld.GetUIManager().LoginEuropeSdk(ESDKType.ESDK_EUROPE_ReKu, true);
            break;
        case Button_Type.BT_FaceBook:
            CGameWorld.GetUIManager().LoginEuropeSdk(ESDKType.ESDK_EUROPE_Facebook, true);
            break;
        case Button_Type.BT_Google:
            CGameWorld.GetUIManager().LoginEuropeSdk(ESDKType.ESDK_EUROPE_Google, true);
            break;
		case Button_Type.BT_Tourist:
            CGameWorld.GetUIManager().LoginEuropeSdk(ESDKType.ESDK_EUROPE_Guest, true);
			break;
		// BT_Close and any unknown index do nothing here; closing goes through m_closebg instead.
		default:
			break;
		}
	}
		
	private void OnDestory()
	{
		for (int i = 0; i < Max_Button_Num; ++i)
		{
			if (m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
			}
		}
	}       

	// Update is called once per frame
	void Update () 
	{
	
	}

    #region 服务器信息
    private void InitServerData()
    {
        //本地服务器信息
        string assetbundleName = "otherdata/config/serverlist";

        //从本地AssetBundle中读取
        TextAsset prefObj = CGameWorld.GetResources().GetJsonFile(assetbundleName);

        if (null == prefObj)
        {
            IcLog.Log(string.Format("{0} not found.", assetbundleName));
            return;
        }
        //读取服务器列表
        GetServerList(prefObj.text);
        //读取特殊服务器列表
        if (string.IsNullOrEmpty(prefObj.text) || m_manager == null)
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_SERVER_SET_ERROR"));
            return;
        }
        // Closes a plain wait indicator before the server fields are set.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeNone);
        InitGame();
    }

    //获取服务器列表信息
    IEnumerator GetServerData()
    {
        string wwwStr = string.Empty;
        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config != null)
        {
            // The config's URL head is a format string, and the file name fills its placeholder.
            wwwStr = string.Format(config.m_strUrlHead, "serverlist.txt");
        }
        // Falls back to a fixed address when there is no config or it gives an empty URL.
        if (string.IsNullOrEmpty(wwwStr))
        {
            wwwStr = "http://downloads.example/test/serverlist.txt";
        }
        string newUrl = CUtil.UrlWithRandomSeed(wwwStr);
        IcLog.AddLogText(string.Format("serverlist url={0}", newUrl));
        // A message box asks the player to contact the developer when no URL could be built, and
        // the coroutine ends without starting a request.
        if (string.IsNullOrEmpty(newUrl))
        {
            string msg = string.Format(Language.Get("CONTACK_DEVELOPER"), "no serverlist.txt");
            IcMessageBox.ShowMessage(msg);
            yield break;
        }
        WWW www = new WWW(newUrl);

        // The wait indicator started here is closed on success, and on a network error or a list
        // that fails to parse, which are told to the player.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWeb, EndWait);

        // Suspends the coroutine until the download finishes or fails.
        yield return www;

        // A non-null error means the request failed, so the list text is not read.
        if (www.error != null)
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
            IcMessageQueue.PushMessage(Language.Get("LOGIN_SERVER_SET_ERROR"));
            yield break;
        }
        //读取服务器列表
        GetServerList(www.text);
        //读取特殊服务器列表
        if (string.IsNullOrEmpty(www.text) || m_manager == null)
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
            IcMessageQueue.PushMessage(Language.Get("LOGIN_SERVER_SET_ERROR"));
            yield break;
        }
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
        InitGame();
    }

    private void EndWait()
    {
    }

    /// <summary>
    /// 读取服务器列表
    /// </summary>
    /// <param name="str"></param>
    private void GetServerList(string str)
    {
        // A new manager is built on each call, so a second load replaces the earlier list
        // entirely.
        m_manager = new AccountManager();
        if (!m_manager.InitServerList(str, true))
        {
            // A failed parse leaves no manager, which callers treat as a bad list.
            m_manager = null;
        }
    }

    /// <summary>
    /// 初始化当前服务器内容
    /// </summary>
    private void InitGame()
    {
        //读取本地服务器
        GetUserInfo();
        //获取最后一个服务器列表参数
        if (string.IsNullOrEmpty(UserServer))
        {
            AccountData fData = m_manager.m_account[m_manager.m_account.Count - 1];
            // Going through the property setter re-resolves UserServer and serverName for the new
            // id.
            UserServerId = fData.Id;
            UserServerPort = fData.serverPort;
        }
        // By this point UserServer comes from either the saved id or the last list entry.
        CGameWorld.GetApp().ServerIp = UserServer;
        CGameWorld.GetApp().ServerId = UserServerId;
        CGameWorld.GetApp().ServerPort = UserServerPort;
        CGameWorld.GetApp().serverName = serverName;
    }

    /// <summary>
    /// 获取本地数据
    /// </summary>
    private void GetUserInfo()
    {
        try
        {
            //所属服务器
            bool flag = PlayerPrefs.HasKey("userServer");
            if (flag)
            {
                // Assigning through UserServerId also looks up the address and name, which works
                // because m_manager is already set when InitGame runs.
                UserServerId = PlayerPrefs.GetInt("userServer");
            }
            else
            {
                // With no saved id, -1 is stored, and the fallback to the last list entry depends
                // on the address lookup for it giving an empty value.
                UserServerId = -1;
            }

            flag = PlayerPrefs.HasKey("userServerPort");
            if (flag)
            {
                UserServerPort = PlayerPrefs.GetInt("userServerPort");
            }
            else
            {
                // Port 0 stands for no saved port; InitGame replaces it only when the address is
                // empty.
                UserServerPort = 0;
            }
        }
        catch (System.Exception)
        {
            // A failure here is only logged, so the id and port keep whatever was assigned before
            // the exception.
            IcLog.LogError("Failed to load player preference data.");
        }

    }
    /// <summary>
    /// 服务器ID
    /// </summary>
    private int UserServerId 
    {
        get
        {
            return m_serverId;
        }
        set
        {
            m_serverId = value;
            // Without a manager only the id changes, and UserServer and serverName keep their
            // previous values.
            if (m_manager != null)
            {
                UserServer = m_manager.GetServerIpByserverId(value);

                int nStatus;
                this.serverName = m_manager.GetServerNameByserverId(value, out nStatus);
            }
        }
    }
    /// <summary>
    /// 服务器端口号
    /// </summary>
    private int UserServerPort { get; set; }
    /// <summary>
    /// 服务器IP
    /// </summary>
    private string UserServer
    {
        get
        {
            return m_userServer;
        }
        set
        {
            m_userServer = value;
        }
    }
    #endregion
}

/*
 * Drives the native Android activity through com.unity3d.player.UnityPlayer.currentActivity,
 * choosing calls by the SDK type in m_eSDKType. InitSDKType must run first: it parses the type
 * name, range-checks it and calls InitSDK. InitSDK creates a persistent object carrying
 * SDKCallback, which receives the native replies. Update pushes the role's data to the native side
 * once, after the game reports a complete login. Pay and share calls open an SDK wait that
 * SDKCallback.CloseWait closes, and DoLogout clears SDKCallback's static identity before deciding
 * whether native code is involved.
 */
using UnityEngine;
using UC;
using System.Text;

public class SDKManager : MonoBehaviour
{
    /// <summary>
    /// Each member is sent to native code as its integer position, so TrackEvent_Active is 0 and
    /// TrackEvent_LevelTo5 is 5. Inserting or reordering members changes the numbers that native
    /// code receives.
    /// </summary>
    public enum TrackEvent
    {
        TrackEvent_Active,          // 当天访问新增激活量
        TrackEvent_CreateRole,      // 创建角色
        TrackEvent_OverTutorial,    // 通过新手指引
        TrackEvent_PurchaseSucess,  // 支付成功
        TrackEvent_PurchaseFail,    // 支付失败
        TrackEvent_LevelTo5,        // 等级达到5级
        TrackEvent_Back_day_1,      // 当天登录

        TrackEvent_Back_day_2,      // (7.25)
        TrackEvent_Back_day_3,
        TrackEvent_Back_day_4, 
        TrackEvent_Back_day_5, 
        TrackEvent_Back_day_6,
        TrackEvent_Back_day_7, 

        TrackEvent_Paid_User,      // (7.26)    支付用户统计
        TrackEvent_Register_fb,    // (8.27)    Facebook综合版新注册用户数
        TrackEvent_Register_re,    // (8.28)
        TrackEvent_Register_gg,     // (8.29)    Google综合版新注册用户数

        TrackEvent_Gamedemo,   //游戏demo
    }
    /// <summary>
    /// Exclusive upper bound for values accepted by SetSDKType.
    /// </summary>
    private const int MAX_SDK_NUM = 205;//单机海外版

    /// <summary>
    /// Latch that makes Update send the role data only once. Nothing in this class resets it.
    /// </summary>
    bool isLoginOk = false;
    GameObject pObj;
    /// <summary>
    /// Set through SetSDKType. InitSDK reads it to decide which callback components to attach, so
    /// it must be set before InitSDK runs.
    /// </summary>
    [HideInInspector]
    public ESDKType m_eSDKType = ESDKType.ESDK_def; //01渠道类型

    /// <summary>
    /// Values outside 0 to 204 fall back to 0. Example: -3 and 205 both become 0, while 12 is cast
    /// as it is.
    /// </summary>
    public  void SetSDKType(int iVal)
    {
        if (iVal < 0 || iVal >= MAX_SDK_NUM)
        {
            iVal = 0;
        }
        m_eSDKType = (ESDKType)iVal;
    }
    void Start()
    {
    }

    /// <summary>
    /// Does nothing for ESDK_def. For other types it waits until LoginAllOk first becomes true,
    /// then builds the role summary once.
    /// </summary>
    void Update()
    {
        if (m_eSDKType == ESDKType.ESDK_def)//默认不需任何操作
            return;
        if (CGameWorld.GetApp().LoginAllOk && !isLoginOk)
        {
            isLoginOk = true;
            string roleId = CGameWorld.MainRole().m_iDataId.ToString();
            string roleName = CGameWorld.MainRole().GetName();


            string roleLevel = CGameWorld.MainRole().GetLevel().ToString();
            string zoneId = CGameWorld.GetApp().ServerId.ToString();
            string zoneName = CGameWorld.GetApp().serverName;
            string balance = CGameWorld.MainRole().GetVipMoney().ToString();
            string vip = CGameWorld.MainRole().GetVipLv().ToString();
            // A missing or empty guild name is sent as the fixed placeholder "无帮派".
            string partyName = string.IsNullOrEmpty(CGameWorld.MainRole().guildName) ? "无帮派" : CGameWorld.MainRole().guildName;

            // Produces a single-quoted JSON-like string, for example
            // {'roleid':'1001','roleName':'Ann','roleLevel':'5',...}. The values are inserted as
            // they are.
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append("'roleid':" + "'" + roleId + "'");
            sb.Append(",'roleName':" + "'" + roleName + "'");
            sb.Append(",'roleLevel':" + "'" + roleLevel + "'");
            sb.Append(",'zoneId':" + "'" + zoneId + "'");
            sb.Append(",'zoneName':" + "'" + zoneName + "'");
            sb.Append(",'balance':" + "'" + balance + "'");
            sb.Append(",'vip':" + "'" + vip + "'");
            sb.Append(",'partyName':" + "'" + partyName + "'");
            sb.Append("}");

            string extData = sb.ToString();

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Only ESDK_wx receives the data. For other types the Java objects are created
                    // but no method is called.
                    switch (m_eSDKType)
                    {
                        case ESDKType.ESDK_wx:
                            jo.Call("DoSetExtData", extData);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }

    //初始化接口
    public void InitSDKType(string esdkType)
    {
        IcLog.LogError("123123 " + esdkType);

        // Enum.Parse accepts a member name or a numeric string, such as "3". An unknown name
        // throws ArgumentException before the type is set.
        int val = (int)System.Enum.Parse(typeof(ESDKType), esdkType);
        SetSDKType(val);
        InitSDK();
    }

    //初始化sdk
    public void InitSDK()
    {
        // Guard so that repeated calls create only one callback object. A type change after the
        // first call therefore adds no new components.
        if (null != pObj)
        {
            return;
        }
        // An empty GameObject named "Main Camera" that survives scene loads, so the callback
        // components stay reachable for native replies.
        pObj = new GameObject("Main Camera");//SDK回调类在MainCamera为了保持SDK回调类一直都存在
        DontDestroyOnLoad(pObj); //加载场景是不删除此物体

        // SDKCallback is attached for every non-default type. UCCallbackMessage is added in
        // addition only for ESDK_uc.
        if (m_eSDKType != ESDKType.ESDK_def)
            pObj.AddComponent<SDKCallback>();

        if (m_eSDKType == ESDKType.ESDK_uc)
            pObj.AddComponent<UCCallbackMessage>();
    }

    // 调用收集接口
    public void DoTrackEvent(TrackEvent te)
    {
        // Sent for every SDK type, including ESDK_def, passing the enum's integer value.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("DoTrackEvent", (int)te);
            }
        }
    }

    /// <summary>
    /// Forwards the flag unchanged to the native DoPurchaseCheckResult, whatever the SDK type.
    /// </summary>
    public void doPurchaseCheckResult(int flag)
    {
        IcLog.LogError("flagasdfsdf:" + flag);
        IcLog.AddLogText("PurchaseCheckResult:" + flag);

        IcLog.LogError("111");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            IcLog.LogError("222");
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                IcLog.LogError("333");
                jo.Call("DoPurchaseCheckResult", flag);
            }
        }
    }

    public void doPurchaseFinish(bool result, int pid, float price)
    {
    }

    public void doShareLink()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The pay wait is opened before the native call and stays open until
                // SDKCallback.CloseWait is invoked.
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeSDKPay);
                jo.Call("DoShareLink");
            }
        }
    }
    //购买接口
    public void doPay(float price, int iItemId)
    {
        // Logs the price and server id, opens the SDK pay wait, then calls the native DoPay with
        // the item id first and the price second.
        IcLog.AddLogText("PAY——price:" + price + "  serverID:" + CGameWorld.GetApp().ServerId);

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeSDKPay);
                jo.Call("DoPay", iItemId, price);
            }
        }
    }

    //登录
    public void DologinSDK()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Only ESDK_wx triggers a native login here. The Europe channels use
                // DoLoginEuropeAndroid instead.
                switch (m_eSDKType)
                {
                    case ESDKType.ESDK_wx:
                        jo.Call("DoLogin");
                        break;
                    default:
                        break;
                }
            }
        }
    }

    //注销
    public void DoLogout()
    {
        // The identity is cleared first, so it is empty even on the paths that return early below.
        SDKCallback.ResetId();
        IcLog.AddLogText("call ResetId...");

        // Register and Guest logins are handled entirely in game: the Europe logout flag is set
        // and login restarts, with no native call.
        if (m_eSDKType == ESDKType.ESDK_EUROPE_Register || m_eSDKType == ESDKType.ESDK_EUROPE_Guest)
        {
            CGameWorld.GetUIDataManager().BEuropLoginOut = true;
            CGameWorld.GetGameHandler().LoginAgain();
            return;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                switch (m_eSDKType)
                {
                    // These three Europe channels also log out on the native side. Other types
                    // only get the ResetId above.
                    case ESDKType.ESDK_EUROPE_Google:
                    case ESDKType.ESDK_EUROPE_ReKu:
                    case ESDKType.ESDK_EUROPE_Facebook:
                        jo.Call("DoLogout");
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public void DoSomething(string szInfo)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Only ESDK_hw reaches the native call. Every other type returns inside the using
                // blocks, which still dispose the Java objects.
                switch (m_eSDKType)
                {
                    case ESDKType.ESDK_hw:
                        break;
                    default:
                        return;
                }
                jo.Call("DoSomething", szInfo);
            }
        } 
    }

    public void doExit()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {

                // Native exit is requested only for the Google, ReKu and Facebook channels.
                switch (m_eSDKType)
                {
                    case ESDKType.ESDK_EUROPE_Google:
                    case ESDKType.ESDK_EUROPE_ReKu:
                    case ESDKType.ESDK_EUROPE_Facebook:
                        jo.Call("DoExit");
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Has the same body as DuanXianReLogin: it logs and calls AndroidSDKHandle.PayLostOrder.
    /// </summary>
    public void SubmitDate()
    {
        Debug.LogError("断线重连1");
        AndroidSDKHandle.PayLostOrder();
    }
    public void DuanXianReLogin()//断线重连网络时 调用
    {
        Debug.LogError("断线重连1");
        AndroidSDKHandle.PayLostOrder();
    }

    public void getPhoneInfo()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("askforPhoneInfo");

            }
        }
    }


    /// <summary>
    /// Calls the native DoLogin overload that takes an integer login type, whatever m_eSDKType
    /// holds.
    /// </summary>
    public void DoLoginEuropeAndroid(int iType)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {

                jo.Call("DoLogin", iType);
            }
        }
    }

    /// <summary>
    /// Calls the native doAfterMovie for every SDK type.
    /// </summary>
    public void DoAfaterMovie()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
            jo.Call("doAfterMovie");
            
            }
        }
    }
}

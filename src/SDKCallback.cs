/*
 * Holds the player's login identity in static fields shared across the game, and receives string
 * callbacks for login, exit and payment events. OnLoginCallback parses a JSON payload according to
 * the SDK type held by CGameWorld's SDK manager. It fills the identity fields, shows the channel
 * user name on the login panel and, when IsChange is "Y", forces a fresh login. ResetId and
 * ResetLogin clear the same identity fields. The payment callbacks always record an order through
 * AndroidSDKHandle, but submit the purchase only once LoginAllOk is true. SDKManager.InitSDK
 * attaches this component to a persistent object for every SDK type except ESDK_def.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UC;
using System.Text;
using System.Collections.Generic;

//SDK回调处理
public class SDKCallback : MonoBehaviour
{
    /// <summary>
    /// Composite login id. OnLoginCallback builds it as UserId@ChannelCode followed by ChannelID,
    /// and ValidPPUser builds it as accountId@ChannelCode with no channel ID. ResetId and
    /// ResetLogin set it back to empty.
    /// </summary>
    private static string m_userId = string.Empty;

    public static string UserId
    {
        get { return SDKCallback.m_userId; }
        set { SDKCallback.m_userId = value; }
    }

    private static string m_channelUserId;

    public static string ChannelUserId
    {
        get { return SDKCallback.m_channelUserId; }
        set { SDKCallback.m_channelUserId = value; }
    }

    /// <summary>
    /// Nothing in this class writes this value, yet OnLoginCallback appends it to the user id. It
    /// must be set before the login callback arrives, or the default 0 is appended.
    /// </summary>
    private static int m_channelID;

    public static int ChannelID
    {
        get { return m_channelID; }
        set { m_channelID = value; }
    }

    private static string m_channelCode;

    public static string ChannelCode
    {
        get { return m_channelCode; }
        set { m_channelCode = value; }
    }

    private static string m_channelUserName = string.Empty;

    public static string ChannelUserName
    {
        get { return SDKCallback.m_channelUserName; }
        set { SDKCallback.m_channelUserName = value; }
    }

    private static string m_token;

    public static string Token
    {
        get { return SDKCallback.m_token; }
        set { SDKCallback.m_token = value; }
    }

    /// <summary>
    /// Only the exact string "Y" triggers the account-switch path in OnLoginCallback. ResetId
    /// stores "N", and any other value, including null, skips the re-login.
    /// </summary>
    private static string m_isChange;

    public static string IsChange
    {
        get { return SDKCallback.m_isChange; }
        set { SDKCallback.m_isChange = value; }
    }

    private static string m_openId;

    public static string OpenId
    {
        get { return m_openId; }
        set { m_openId = value; }
    }

    private static string m_openkey;

    public static string Openkey
    {
        get { return m_openkey; }
        set { m_openkey = value; }
    }

    private static string m_payToken;

    public static string PayToken
    {
        get { return m_payToken; }
        set { m_payToken = value; }
    }

    private static string m_pf;

    public static string Pf
    {
        get { return m_pf; }
        set { m_pf = value; }
    }

    private static string m_pfKey;

    public static string PfKey
    {
        get { return m_pfKey; }
        set { m_pfKey = value; }
    }

    private static int m_loginType;

    public static int LoginType
    {
        get { return m_loginType; }
        set { m_loginType = value; }
    }


    /// <summary>
    /// Clears the user id, channel code, channel user name, channel user id and token, and sets
    /// IsChange to "N". OpenId, Openkey, PayToken, Pf, PfKey, LoginType and ChannelID keep their
    /// values. The panel name is reset to the localized placeholder only when a real SDK type is
    /// active. SDKManager.DoLogout calls this before any native logout.
    /// </summary>
    public static void ResetId()
    {
        m_userId = string.Empty;
        m_channelCode = string.Empty;
        m_channelUserName = string.Empty;
        m_channelUserId = string.Empty;
        m_token = string.Empty;
        m_isChange = "N";
        if (CGameWorld.GetSDKManager().m_eSDKType != ESDKType.ESDK_def)
        {
            IcLoginPanelManager pLoginUi = IcCommonUIManager.Instance.LoginPanelManage;
            if (null != pLoginUi)
            {
                pLoginUi.SetUserName(Language.Get("TextTmpPlayer"));
            }
        }
    }
    /// <summary>
    /// Passes the received address string unchanged to the scribe manager as its base info.
    /// </summary>
    public void OnGetMacValue(string macadress)
    {
        CGameWorld.GetScribeManage().SetBaseInfo(macadress);
    }

    /// <summary>
    /// The payload is one JSON object with string fields IsChange, ChannelCode, UserId,
    /// ChannelUserName and Token, plus ChannelUserId for ESDK_wx only. SaveKOSdkType runs before
    /// parsing, so it still happens when the JSON turns out to be malformed.
    /// </summary>
    public void OnLoginCallback(string jsonstr)
    {
        IcLog.LogError(jsonstr);
        IcLog.LogError(CGameWorld.GetSDKManager().m_eSDKType);

        CGameWorld.GetUIManager().SaveKOSdkType ();

        // A malformed string throws here, before any static field is assigned, so the previous
        // identity stays intact. A non-string value further down makes its explicit cast throw,
        // leaving the fields assigned before it already overwritten.
        JsonData json = JsonMapper.ToObject(jsonstr);

        switch (CGameWorld.GetSDKManager().m_eSDKType)
        {
            case ESDKType.ESDK_wx:
                {
                    m_isChange = (string)json["IsChange"];
                    // The channel code must be stored before the user id is formatted, because the
                    // format reads it back through ChannelCode. Example: UserId "123", ChannelCode
                    // "gg" and ChannelID 5 give "123@gg5".
                    m_channelCode = (string)json["ChannelCode"];
                    m_userId = string.Format("{0}@{1}{2}", (string)json["UserId"], ChannelCode, ChannelID);
                    m_channelUserId = (string)json["ChannelUserId"];
                    m_channelUserName = (string)json["ChannelUserName"];
                    m_token = (string)json["Token"];
                    IcLog.AddLogText(string.Format("{0}  UserId={1}, ChannelUserName={2}, ChannelUserId={3}, IsChange={4}", "SDK", m_userId, m_channelUserName, m_channelUserId, m_isChange));

                    IcLoginPanelManager pLoginUi = IcCommonUIManager.Instance.LoginPanelManage;
                    if (null != pLoginUi)
                    {
                        pLoginUi.SetUserName(m_channelUserName);
                    }
                    // For this SDK the name is saved to PlayerPrefs only on an account switch. A
                    // switch skips the new-player guide, turns off the shrink menu and restarts
                    // login through the game handler.
                    if (m_isChange == "Y")
                    {
                        PlayerPrefs.SetString("userName", m_channelUserName);
                        IcNewGuideManagerUI.Instance.SkipNewGuide();
                        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
                        CGameWorld.GetGameHandler().LoginAgain();
                    }
                    break;
                }
            case ESDKType.ESDK_EUROPE_Google:
                {
                    m_isChange = (string)json["IsChange"];
                    m_channelCode = (string)json["ChannelCode"];
                    m_userId = string.Format("{0}@{1}{2}", (string)json["UserId"], ChannelCode, ChannelID);
                    m_channelUserName = (string)json["ChannelUserName"];
                    m_token = (string)json["Token"];
                    IcLog.AddLogText(string.Format("{0}  userCode={1}, UserId={2}", "SDK", m_channelUserName, m_userId));

                    IcLoginPanelManager pLoginUi = IcCommonUIManager.Instance.LoginPanelManage;
                    if (null != pLoginUi)
                    {
                        pLoginUi.SetUserName(m_channelUserName);
                    }
                    // The Europe channels always persist the user name. An account switch
                    // additionally forces the re-login sequence, and the selectLoginMode window is
                    // removed in both cases.
                    PlayerPrefs.SetString("userName", m_channelUserName);
                    if (m_isChange == "Y")
                    {
                        IcNewGuideManagerUI.Instance.SkipNewGuide();
                        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
                        CGameWorld.GetGameHandler().LoginAgain();
                    }
                    IcCommonUIManager.Instance.DeleteWindow("selectLoginMode");
                    break;
                }
            case ESDKType.ESDK_EUROPE_ReKu:
                {
                    IcLog.LogError("naver 进入");
                    m_isChange = (string)json["IsChange"];
                    m_channelCode = (string)json["ChannelCode"];
                    m_userId = string.Format("{0}@{1}{2}", (string)json["UserId"], ChannelCode, ChannelID);
                    m_channelUserName = (string)json["ChannelUserName"];
                    m_token = (string)json["Token"];
                    IcLog.AddLogText(string.Format("{0}  userCode={1}, UserId={2}", "SDK", m_channelUserName, m_userId));

                    IcLoginPanelManager pLoginUi = IcCommonUIManager.Instance.LoginPanelManage;
                    if (null != pLoginUi)
                    {
                        pLoginUi.SetUserName(m_channelUserName);
                    }
                    PlayerPrefs.SetString("userName", m_channelUserName);
                    if (m_isChange == "Y")
                    {
                        IcNewGuideManagerUI.Instance.SkipNewGuide();
                        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
                        CGameWorld.GetGameHandler().LoginAgain();
                    }
                    
                    IcCommonUIManager.Instance.DeleteWindow("selectLoginMode");
                    IcLog.LogError("显示界面");
                    break;
                }
            case ESDKType.ESDK_EUROPE_Facebook:
                {
                    m_isChange = (string)json["IsChange"];
                    m_channelCode = (string)json["ChannelCode"];
                    m_userId = string.Format("{0}@{1}{2}", (string)json["UserId"], ChannelCode, ChannelID);
                    m_channelUserName = (string)json["ChannelUserName"];
                    m_token = (string)json["Token"];
                    IcLog.AddLogText(string.Format("{0}  userCode={1}, UserId={2}", "SDK", m_channelUserName, m_userId));

                    IcLoginPanelManager pLoginUi = IcCommonUIManager.Instance.LoginPanelManage;
                    if (null != pLoginUi)
                    {
                        pLoginUi.SetUserName(m_channelUserName);
                    }
                    PlayerPrefs.SetString("userName", m_channelUserName);
                    if (m_isChange == "Y")
                    {
                        IcNewGuideManagerUI.Instance.SkipNewGuide();
                        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
                        CGameWorld.GetGameHandler().LoginAgain();
                    }
                    IcCommonUIManager.Instance.DeleteWindow("selectLoginMode");
                    break;
                }
            case ESDKType.ESDK_EUROPE_GameCenter:
                {
                    DoLoginKoreaIos(json);
                    break;
                }

            // Any other SDK type parses the JSON but leaves all identity fields unchanged.
            default:
                break;
        }
    }

    private void DoLoginKoreaIos(JsonData json)
    {
    }
    /// <summary>
    /// Coroutine that posts a JSON string to url and waits for the reply. The reply has the shape
    /// of UC.JsonResponse: a state object with a numeric code, and a data object carrying accountId
    /// and nickName.
    /// </summary>
    IEnumerator ValidPPUser(string jsonList, string url)
    {
        Hashtable headers = new Hashtable();
        headers.Add("Content-Type", "application/json");
        // ASCII encoding replaces every character outside the ASCII range with '?' before the body
        // is sent.
        byte[] pData = System.Text.Encoding.ASCII.GetBytes(jsonList.ToCharArray());
        WWW www = new WWW(url, pData, headers);
        yield return www;

        // On a transport error the coroutine reports through the message queue and stops without
        // touching any identity field.
        if (www.error != null)
        {
            IcMessageQueue.PushMessage("Validate Fail www error");
            yield break;
        }
        try
        {
            string result = www.text;
            JsonData parentJson = JsonMapper.ToObject(result);
            // The state node is serialized back to text and parsed again, giving a standalone
            // JsonData that can be indexed by "code".
            JsonData jsonState = JsonMapper.ToObject(JsonMapper.ToJson(parentJson["state"]).ToString());
            int code = (int)jsonState["code"];
            // Only code 1 counts as success. Any other code is shown to the player together with
            // its value.
            if (code == 1)
            {
                JsonData jsonData = JsonMapper.ToObject(JsonMapper.ToJson(parentJson["data"]).ToString());

                // Unlike OnLoginCallback, this id has no channel ID suffix. Example: accountId
                // "88" with ChannelCode "pp" gives "88@pp".
                m_userId = string.Format("{0}@{1}", (string)jsonData["accountId"], ChannelCode);
                m_channelUserName = (string)jsonData["nickName"];
                IcLoginPanelManager pLoginUiIOSPP = IcCommonUIManager.Instance.LoginPanelManage;
                if (null != pLoginUiIOSPP)
                {
                    pLoginUiIOSPP.SetUserName(m_channelUserName);
                }
            }
            else
            {
                IcMessageQueue.PushMessage("Validate Fail code " + code);
            }
        }
        catch
        {
            // Any parse or cast failure inside the try, such as a missing node or a non-integer
            // code, ends up here as a generic failure message.
            IcMessageQueue.PushMessage("Validate Fail");
        }
    }



    /// <summary>
    /// Closes the EWaitTypeSDKPay wait that SDKManager.doPay and doShareLink open before calling
    /// into native code.
    /// </summary>
    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
    }

    public void onNo3rdExiterProvide(string str)
    {
        // The incoming string is ignored. Confirming runs ApplicationQuit, and cancelling only
        // closes the message box.
        IcMessageBox.ShowMessage(Language.Get("QuitGame"), Language.Get("OK"), Language.Get("Cancel"), ApplicationQuit, CancelQuitGame, new object[0]);
    }

    void CancelQuitGame(params object[] ps)
    {
        IcMessageBox.CloseMessageBox();
    }

    public void ApplicationQuit(params object[] ps)
    {
        Application.Quit();
    }

    /// <summary>
    /// Clears the same identity fields as ResetId except IsChange, but also flags a Europe logout
    /// and restarts login unconditionally. It then opens the loginAccountInput window, whatever the
    /// SDK type.
    /// </summary>
    public void ResetLogin()
    {
        CGameWorld.GetUIDataManager().BEuropLoginOut = true;
        m_userId = string.Empty;
        m_channelCode = string.Empty;
        m_channelUserName = string.Empty;
        m_channelUserId = string.Empty;
        m_token = string.Empty;
        IcNewGuideManagerUI.Instance.SkipNewGuide();
        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
        CGameWorld.GetGameHandler().LoginAgain();

        CGameWorld.GetUIManager().AddWindow("loginAccountInput", 0.0f);
    }

    public void PaySuccess(string str)
    {
        // The argument is ignored. A packet is written only when a map connection exists, and it
        // carries a short followed by a signed byte.
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(1030);
                packet.WriteByte((sbyte)(-10));
            }
            net.Send(packet);
        }
    }


    /// <summary>
    /// Expects JSON with string fields pdata, sign, platform and payindex, where payindex holds a
    /// decimal item index.
    /// </summary>
    private void PayCallBack(string jsonStr)
    {
        IcLog.LogError(jsonStr);
        JsonData json = JsonMapper.ToObject(jsonStr);

        string strdata = (string)json["pdata"];
        string strSign = (string)json["sign"];
        string strplat = (string)json["platform"];
        IcLog.LogError("strdata:" + strdata + "&strSign:" + strSign + " & strplat:" + strplat);

        // Before the full login completes, the purchase is not submitted and is only logged as a
        // lost order. In both cases the order is still recorded below.
        if (CGameWorld.GetApp().LoginAllOk)
        {
            IcLog.AddLogText("IOS充值请求 ID:" + strdata);
            IcLog.LogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            AndroidSDKHandle.purchaseProductInfo(strdata, strSign, strplat);
        }
        else
        {
            IcLog.AddLogText("存在丢失的订单 ID:" + strSign);
        }
        // The order is recorded with order type 0 whether or not it was submitted above.
        AndroidSDKHandle.AddNewOrder(strdata, strSign, strplat, 0);

        object[] evinfo = new object[4];
        evinfo[0] = strdata;
        // int.Parse throws on a non-numeric payindex, but only after the order has been recorded.
        // The Payment BI event is sent only when the index exists in the VIP charge table,
        // carrying the order data, price, diamonds and an empty string.
        int itemid = int.Parse((string)json["payindex"]);
        stVipChargeData pdata = null;
        if (CGameWorld.GetItemManager().m_pVipChargeDict.TryGetValue(itemid, out pdata))
        {
            evinfo[1] = pdata.m_iPrice;
            evinfo[2] = pdata.m_iDiamond;
            evinfo[3] = string.Empty;
            CGameWorld.GetScribeManage().sendBiMessage("Payment", evinfo);
        }
    }

    /// <summary>
    /// The input is underscore-separated as id_name, optionally followed by platform and then order
    /// type. Example: "A1_B2_gp_3" gives id A1, name B2, platform gp and type 3. "A1_B2" gives an
    /// empty platform and type -1. Input with no underscore throws when index 1 is read.
    /// </summary>
    private void ProvideContent(string strIos)
    {
        string strId = null;
        string strName = null;
        string strstrPlatform = null;
        string[] DataArray = strIos.Split(new char[] { '_' });
        strId = DataArray[0];
        strName = DataArray[1];
        strstrPlatform = string.Empty;
        if (DataArray.Length > 2)
        {
            strstrPlatform = DataArray[2];
        }
        int iOrderType = -1;
        if (DataArray.Length > 3)
        {
            iOrderType = int.Parse(DataArray[3]);
        }

        // Same rule as PayCallBack: submit only after full login, but always record the order.
        if (CGameWorld.GetApp().LoginAllOk)
        {
            AndroidSDKHandle.purchaseProductInfo(strId, strName, strstrPlatform);
        }
        AndroidSDKHandle.AddNewOrder(strId, strName, strstrPlatform, iOrderType);
    }
}

/// <summary>
/// Plain order record whose string fields start as empty strings instead of null.
/// </summary>
internal class stOrder
{
    public int iPayId;
    public string id = string.Empty;
    public string content = string.Empty;
    public string strPlatform = string.Empty;
}

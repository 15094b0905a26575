/*
 * Player profile panel. It shows the name, the account user name and the guild, and wires buttons
 * for rename, account switch, web pages, customer service, system settings and close. Renaming
 * validates the input locally and asks for confirmation through IcMessageBox; confirmChange then
 * sends the new name to the map server.
 */
using UnityEngine;

public class IcRoleInfoPanel : MonoBehaviour 
{
    [SerializeField] private UILabel m_roleinfo;
    [SerializeField] private GameObject m_changeNameBtn;
    [SerializeField] private GameObject m_closeBtn;
    [SerializeField] private GameObject m_changeAccountBtn;
    [SerializeField] private GameObject m_changeLanguangeBtn;
    [SerializeField] private GameObject m_faceBookBtn;
    [SerializeField] private GameObject m_customeBtn;
    [SerializeField] private GameObject m_forumBtn;
    [SerializeField] private GameObject m_systemBtn;

    [SerializeField] private GameObject m_changeNamePanel;
    [SerializeField] private IcInput   m_input;
    [SerializeField] private GameObject m_sureChangeBtn;
    [SerializeField] private GameObject m_cancelBtn;
    [SerializeField] private GameObject m_switchlangPrefab;
    
    [SerializeField] private GameObject m_panelparent;
    [SerializeField] private GameObject m_customeservice;
    [SerializeField] private GameObject m_webviewpanelprefab;

    [SerializeField] private UISprite m_headicon;
	// Use this for initialization
	void Start () 
    {
        // Sub-panels start hidden. Button handlers are added with += here, so each panel instance
        // wires them once.
        m_changeNamePanel.SetActive(false);
        m_customeservice.SetActive(false);
        initInfo();
        initButtons();
	}

    private void initInfo()
    {
        // The guild line is added only when m_iGuildId is 1 or more. The head icon uses the fight
        // role's type id as its sprite name.
        string info = CGameWorld.MainRole().GetName() + "\n\n";
        info += CGameWorld.GetApp().UserName + "\n\n";
        if (CGameWorld.MainRole().m_iGuildId >= 1)
        {
            info += Language.Get("TextHaveGuild") + CGameWorld.MainRole().guildName;
        }
        m_roleinfo.text = info;
        m_headicon.spriteName = CGameWorld.FightRole().GetTypeId().ToString();
    }

    private void initButtons()
    {
        UIEventListener.Get(m_changeNameBtn).onClick += showChangePanel;
        UIEventListener.Get(m_changeAccountBtn).onClick += changeAccount;
        UIEventListener.Get(m_changeLanguangeBtn).onClick += showSwtichLangPanel;
        UIEventListener.Get(m_faceBookBtn).onClick += OnClickFacebook;
        UIEventListener.Get(m_customeBtn).onClick += OnClickcustome;
        UIEventListener.Get(m_forumBtn).onClick += OnClickForum;
        UIEventListener.Get(m_systemBtn).onClick += OnClickSystem;
        UIEventListener.Get(m_sureChangeBtn).onClick += OnClickChangeName;
        UIEventListener.Get(m_cancelBtn).onClick += OnClickCancel;
        UIEventListener.Get(m_closeBtn).onClick += OnClickClose;
    }

    /// <summary>
    /// Removes this window and restores the window for the current map type.
    /// </summary>
    void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("roleinfopanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    void showChangePanel(GameObject go)
    {
        m_changeNamePanel.SetActive(true);                                                        
    }

    /// <summary>
    /// Logout sequence: send the "Logout" event message, disable the shrink menu, show loading,
    /// start LoginAgain, then log out of the SDK.
    /// </summary>
    void changeAccount(GameObject go)
    {
        CGameWorld.GetScribeManage().sendBiMessage("Logout", null);

        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
        CGameWorld.GetUIManager().ShowLoading();
        CGameWorld.GetGameHandler().LoginAgain();
        CGameWorld.GetSDKManager().DoLogout();
    }

    void showSwtichLangPanel(GameObject go)
    {
    }

    void OnClickFacebook(GameObject go)
    {
        // Instantiates a web view panel under m_panelparent and hands it the page address to open.
        GameObject gobj = CUtil.AddChild(m_panelparent, m_webviewpanelprefab);
        IcNewWebViewPanel panel = gobj.GetComponent<IcNewWebViewPanel>();
        panel.weburl = "https://www.facebook.com/ExampleGamePage";
    }

    void OnClickcustome(GameObject go)
    {
        m_customeservice.SetActive(true);
    }

    void OnClickForum(GameObject go)
    {
        GameObject gobj = CUtil.AddChild(m_panelparent, m_webviewpanelprefab);
        IcNewWebViewPanel panel = gobj.GetComponent<IcNewWebViewPanel>();
        panel.weburl = "http://forum.example/viewforum.php?f=10";
    }

    /// <summary>
    /// Opens the system panel first, then removes this one.
    /// </summary>
    void OnClickSystem(GameObject go)
    {
        IcCommonUIManager.Instance.ShowWindow("systempanel", EWindowOpenType.EWT_None, false);
        IcCommonUIManager.Instance.DeleteWindow("roleinfopanel");
    }

    /// <summary>
    /// Checks run in order. A name equal to the current one is rejected. The length measured in
    /// server encoding must be 4 to 12 inclusive. Then the forbidden-word check and the name check
    /// must both pass. Error texts are looked up as "LoginInError_" plus the error code's signed
    /// byte value. Only a name that passes every check reaches the cost confirmation, whose OK
    /// button calls confirmChange.
    /// </summary>
    void OnClickChangeName(GameObject go)
    {
        string changename = m_input.text;
        if (changename == CGameWorld.MainRole().GetName())
        {
            IcMessageQueue.PushMessage(Language.Get("TextNewNameSame"));
            return;
        }
        int length = CUtil.GetServerEncodingLength(changename);
        if (length < 4 || length > 12)
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)GameError.Err_Change_Name_Length_Invalid)));
            return;
        }
        if (!CForbidName.CheckForbidName(changename) || !CForbidName.CheckNameOk(changename))
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)GameError.Err_Change_Name_Content_Invalid)));
            return;
        }
        IcMessageBox.ShowMessage(Language.Get("TextChangeNameCost"), Language.Get("OK"), Language.Get("Cancel"),
                                 confirmChange, null, null);
    
    }


    /// <summary>
    /// Pushes NoEnoughVipMoney when VIP money is below 500. The name is read again from m_input at
    /// confirm time. The packet is the MSG_ITEM_OPERATE_RQ short, the byte -50, then the name
    /// string. The rename panel closes whatever the send result.
    /// </summary>
    void confirmChange(object[] prams)
    { 
        if (CGameWorld.MainRole().GetVipMoney() < 500)
        {
            IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
        }
        string changename = m_input.text;
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)Net.NetMsg.MSG_ITEM_OPERATE_RQ);
                packet.WriteByte((sbyte)(-50));
                packet.WriteString(changename);
                if (net.Send(packet))
                {
                    Debug.Log("sucesss");
                }
            }
        }
        m_changeNamePanel.SetActive(false); 
    }

    void OnClickCancel(GameObject go)
    {
        m_changeNamePanel.SetActive(false); 
    }
}

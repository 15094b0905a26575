/*
 * Runs the registration form. The register button checks the three input fields in order and stops
 * at the first problem with a queued localized message. When all checks pass, it stores the
 * account name and the MD5 hash of the password on the app object and starts LoginGame with the
 * server address, port and id already held there. The close button, like any index outside the
 * enum, removes this window and reopens the login mode selection window. Buttons are wired by
 * index in Start, so each slot of m_allButtons must sit at its Button_Type position.
 */
using UnityEngine;

public class IcRegisterPanelManage : MonoBehaviour 
{
    enum Button_Type
    {
        BT_Register,    //注册
        BT_Close,       //关闭
        BT_Button_Num,  //按钮数量
    }

    /// <summary>
    /// BT_Button_Num is the count of real buttons, 2, so it sizes the button array and bounds both
    /// loops over it.
    /// </summary>
    private const int MAX_BUTTON_NUM = (int)Button_Type.BT_Button_Num;

    //输入框
    [SerializeField]
    private UIInput m_registerAccount;
    [SerializeField]
    private UIInput m_registerPassword;
    [SerializeField]
    private UIInput m_registerPasswordRepeat;

    //按钮
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            // Empty slots are skipped, so a button left unassigned in the inspector simply gets no
            // handler.
            if (m_allButtons[i] != null)
            {
                // The slot index is bound to the listener and handed back as iIndex, which
                // TriggerButtonEvent casts to Button_Type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
    }
    
    private void OnDestory()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                // Detaches the same handler from the same indexed listener that InitButtons
                // attached it to.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
    }

    private void TriggerButtonEvent(GameObject go, int iIndex)
    {
        Button_Type iButtonType = (Button_Type)iIndex;
        switch (iButtonType)
        {
            case Button_Type.BT_Register:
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
                // Reached only after all three fields are non-empty; the comparison is ordinal, so
                // a difference in case or spacing counts as a mismatch.
                if (!string.Equals(m_registerPassword.text, m_registerPasswordRepeat.text))
                {
                    IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD_NONCONTANT"));
                    return;
                }

                CGameWorld.GetApp().UserName = m_registerAccount.text;

                string strPassword = m_registerPassword.text;
                // UserPwd receives the hash, not the typed text.
                strPassword = CUtil.Md5(strPassword);
                CGameWorld.GetApp().UserPwd = strPassword;
                CGameWorld.GetApp().LoginType = (int)ESDKType.ESDK_Belrefen_Guest;
                CGameWorld.GetApp().LoginGame(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd,
                    CGameWorld.GetApp().ServerIp, CGameWorld.GetApp().ServerPort, CGameWorld.GetApp().ServerId);
                break;
            case Button_Type.BT_Close:
            // default shares the close branch, so an unexpected index also closes this panel.
            default:
                IcCommonUIManager.Instance.DeleteWindow("registerpanel");
                IcCommonUIManager.Instance.ShowWindow("selectLoginMode", EWindowOpenType.EWT_None, false);
                break;
        }  
    }
	
	// Use this for initialization
	void Start () 
	{
        InitButtons();
	}
	
    [SerializeField]
	// Update is called once per frame
	void Update () 
	{
	
	}
}

/*
 * Owns the game's UI windows in a name-to-IcWindow dictionary, filled from child windows in Init
 * and from LoadWindow, which creates an empty GameObject whose IcWindow then loads its own prefab.
 * Init must run first, setting up cameras, the screen-origin anchor, child windows and the loading
 * and reconnection panels. ChangeToLogin, ChangeToCreateRole, ChangeToSelectRole, ChangeToMain and
 * ToggleMain track the current UI set in m_eUISet and m_eUISubSet, clear the dictionary windows
 * and open the window for the new set. The class also saves the chosen login SDK in PlayerPrefs,
 * places floating damage numbers by converting world points to UI space, and holds chat and NPC
 * task data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LorviVanManager : MonoBehaviour
{
	/// <summary>
	/// Windows by name; the loading and reconnection panels are kept in their own fields instead,
	/// so bulk operations here leave them untouched.
	/// </summary>
	protected Dictionary<string, IcWindow> m_windows = new Dictionary<string, IcWindow>();
	private Camera m_mainCamera;
	private Camera m_uiCamera;
	private IcWindow m_loading;
	private IcWindow m_reconnectPanel;
	private eUISet m_eUISet;
	private eUISubSet m_eUISubSet;

	public delegate void AnimatorState(eAnimatorState eState);
	public event AnimatorState OnAnimatorState;
	protected GameObject m_screenOrigin = null;
	public Transform m_anchorCenter = null;
	public GameObject m_damageTemp = null;
	public GameObject m_damageNode = null;
	public GameObject m_roleHpTagTemp = null;
	public GameObject m_roleHpTags = null;
	[SerializeField]
	private IcMessageQueue m_messageQueue = null;
	
	private IcChatUIData g_chatUIData;
	private IcChatInfoData g_SendChatData;
	IcTaskForNpc g_taskNpcManage;

	public bool Init()
	{
		InitCameraAndScreenOrigin();

		// Includes inactive children. Dictionary.Add throws if two child windows share a name.
		IcWindow[] wds = GetComponentsInChildren<IcWindow>(true);
		if (wds != null && wds.Length > 0)
		{
			foreach (IcWindow wd in wds)
			{
				if (wd != null)
				{
					m_windows.Add(wd.name, wd);
				}
			}
		}
		// The panels are parented under m_anchorCenter only if it is assigned.
		InitLoading();
		g_chatUIData = new IcChatUIData();
		g_SendChatData = new IcChatInfoData();
		g_taskNpcManage = new IcTaskForNpc();
		return true;
	}


	public void OnUpdate()
	{
	}

	public IcWindow GetWindow(string name)
	{
		IcWindow win = null;
		m_windows.TryGetValue(name, out win);
		return win;
	}

	public bool IsHasWindow( string name )
	{
		if ( m_windows.ContainsKey( name ) )
		{
			return true;
		}
		return false;
	}

	public bool IsWindowShow(string name)
	{
		IcWindow win = null;
		if (m_windows.TryGetValue(name, out win))
		{
			// activeSelf ignores parents, so a window under an inactive parent still counts as
			// shown.
			return win.gameObject.activeSelf;
		}
		return false;
	}

	public void ShowWindow(string name, bool bShow)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		IcWindow win = GetWindow(name);
		if (win != null)
		{
			win.gameObject.SetActive(bShow);
		}
	}

    /// <summary>
    /// Opens with no position adjustment; alphaIn is a fade-in time in seconds.
    /// </summary>
    public void AddWindow(string name,float alphaIn = 0)
    {
        AddWindow(name, EWindowOpenType.EWT_None, alphaIn);
    }


	public void AddWindow(string name, EWindowOpenType type, float alphaIn = 0)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		IcWindow win = null;
		// An existing window is just reactivated; type and alphaIn are ignored for it.
		if (m_windows.TryGetValue(name, out win))
		{
			win.gameObject.SetActive(true);
		}
		else
		{
			LoadWindow(name, type, alphaIn);
		}
	}

	public void RemoveWindow(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		IcWindow win = GetWindow(name);
		if (win != null)
		{
			RemoveWindow(win, name);
		}
	}

	void RemoveWindow(IcWindow window, string name)
	{
		if (window == null)
		{
			return;
		}

		m_windows.Remove(name);
		// The entry is dropped first, and destruction is left to IcCommonUIManager.
		IcCommonUIManager.Instance.DestoryPanel(window.gameObject);
	}

	public void RemoveAllWindow()
	{
		// Destroys only dictionary windows, so the loading and reconnection panels survive every
		// screen change.
		foreach (IcWindow win in m_windows.Values)
		{
			if (win != null)
			{
				CUtil.Destroy(win.gameObject);
			}
		}
		m_windows.Clear();
	}

	public void RemoveAllWindowExceptMain()
	{
		// Keys are copied because removing from a dictionary while enumerating it throws.
		List<string> winNames = new List<string>(m_windows.Keys);
		foreach (string winName in winNames)
		{
			// The window named by the current map type is the one kept.
			if (winName != IcCommonUIManager.Instance.GetMapType())
			{
				CUtil.Destroy(m_windows[winName].gameObject);
				m_windows.Remove(winName);
				if (winName == "worldmapui")
				{					
					IcWorldMap.instance.Close();
				}
			}
		}
		// Reopens the map window with background 0 if it was hidden.
		if (!IsWindowShow(IcCommonUIManager.Instance.GetMapType()))
		{
			IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
			IcCommonUIManager.Instance.SetGameBackground(0);
		}
	}

	public void HideAllWindow()
	{
		foreach (IcWindow win in m_windows.Values)
		{
			if (win != null)
			{
				win.gameObject.SetActive(false);
			}
		}
	}

	private void InitCameraAndScreenOrigin()
	{
		m_uiCamera = CGameWorld.GetCameraManager().uiCamera;
		if (!m_uiCamera)
		{
			IcLog.LogWarning("ui camera not found. ");
		}
		m_mainCamera = CGameWorld.GetCameraManager().mainCamera;
		if (!m_mainCamera)
		{
			IcLog.LogWarning("main camera not found. ");
			// Without a main camera, the screen origin and the anchor check are skipped.
			return;
		}
		m_screenOrigin = GameObject.Find("anchor_screenOrigin");
		if (m_screenOrigin)
		{
			if (m_uiCamera)
			{
				// Screen point (0,0) is the bottom-left corner in Unity, so the anchor sits at the
				// screen's lower-left in UI world space.
				m_screenOrigin.transform.position = m_uiCamera.ScreenToWorldPoint(Vector3.zero); 
			}
		}
		else
		{
			IcLog.LogWarning("anchor_screenOrigin not found. ");
		}

		if (m_anchorCenter == null)
		{
			IcLog.LogWarning("anchor_center not set. ");
		}
	}

	bool ContainsWindow(string name)
	{
		if (m_windows.ContainsKey(name))
		{
			return true;
		}
		return false;
	}

	private void LoadWindow(string name, EWindowOpenType type, float alphaIn = 0f)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		// The new IcWindow loads its prefab from its own Start, so the window appears some frames
		// later.
		GameObject go = new GameObject(name);
		if (go != null)
		{
			IcWindow win = go.AddComponent<IcWindow>();
			if (win != null)
			{
				win.SetName(name);
                win.alphaIn = alphaIn;
				
				if ("loadingui" == name)
				{
					m_loading = win;
				}
				else if ("reconnection_panel" == name)
				{
					m_reconnectPanel = win;
				}
				else
				{
					m_windows.Add(name, win);
				}

				// Without an anchor the panel stays at the scene root and its open type is not
				// applied.
				if (m_anchorCenter != null)
				{
					CUtil.AddChild(m_anchorCenter.transform, go.transform, false);
					SetWindowType(go, type);
				}
			}
		}
	}

	public void HideLoading(string winName)
	{
		StartCoroutine(LoadWinCoroutine(winName));
	}
	/// <summary>
	/// Waits until the named window reports IsLoaded, then hides loading; an unknown or destroyed
	/// window ends the wait at once.
	/// </summary>
	IEnumerator LoadWinCoroutine(string winName)
	{
		if (string.IsNullOrEmpty(winName))
		{
			yield break;
		}
		IcWindow win = GetWindow(winName);
		while (win != null && win.IsLoaded() == false)
		{
			yield return null;
		}
		HideLoading();
	}
	private void SetWindowType(GameObject go, EWindowOpenType type)
	{

		// Only EWT_Up moves the panel; every other type leaves it where it is.
		switch (type)
		{
			case EWindowOpenType.EWT_None:
				break;
			case EWindowOpenType.EWT_Left:
				break;
			case EWindowOpenType.EWT_Down:
				break;
			case EWindowOpenType.EWT_Up:
				IcCommonUIManager.Instance.ConvertPanelPosition(go, LorviVanDefine.m_fromDownV3);
				break;
			case EWindowOpenType.EWT_LeftUp:
				break;
			default:
				break;
		}
	}

	public void ChangeToLogin()
	{
		// Re-entering the same set does nothing, so windows are not rebuilt.
		if (m_eUISet == eUISet.login)
		{
			return;
		}

		m_eUISet = eUISet.login;
		m_eUISubSet = eUISubSet.none;


		RemoveAllWindow();

        OpenUiAnnounce();
	}

    private void OpenUiAnnounce()
    {
        CGameWorld.GetSDKManager().getPhoneInfo();
        int iSdkType = GetEuropeSdkType();
		// No saved type (0), 99 or the logout flag take the first-login path; any other saved type
		// first replays that SDK's login, and both paths then open loginAccountInput.
		if ( iSdkType == 0 || iSdkType == 99 || CGameWorld.GetUIDataManager().BEuropLoginOut )
        {
            IcLog.LogError("第一次登陆");
            //第一次登陆
            CGameWorld.GetUIDataManager().BEuropLoginOut = false;
            this.AddWindow("loginAccountInput");
        }
		else
		{
            IcLog.LogError("非第一次登陆");
            //非第一次登陆
            LoginEuropeSdk((ESDKType)iSdkType, false);
            this.AddWindow("loginAccountInput");
        }
    }

    /// <summary>
    /// Returns the type saved by SaveKOSdkType, or 0 when none is saved or PlayerPrefs throws.
    /// </summary>
    private int GetEuropeSdkType()
    {
        try
        {
            int iSdkType = 0;

            bool hasKey = PlayerPrefs.HasKey("Europe_SDK_TYPE");
            if (hasKey)
            {
                iSdkType = PlayerPrefs.GetInt("Europe_SDK_TYPE");
            }
            else
            {
                iSdkType = 0;
            }
            return iSdkType;
        }
        catch (System.Exception)
        {
            IcLog.LogError("Failed to load gameTerms data.");
            return 0;
        }
    }

	/// <summary>
	/// True only when the stored flag exists and is non-zero; SaveGameTerms writes 1.
	/// </summary>
	private bool GetGameTerms()
    {
        try
        {
           int iGameTerms = 0;
				
            bool hasKey = PlayerPrefs.HasKey("gameTerms");
            if (hasKey)
            {
                iGameTerms = PlayerPrefs.GetInt("gameTerms");
            }
            else
            {
                return false;
            }
						return ( iGameTerms == 0 ) ? false : true;
        }
        catch (System.Exception)
        {
            IcLog.LogError("Failed to load gameTerms data.");
            return false;
        }
    }

    public void SaveGameTerms()
    {
        try
        {
            PlayerPrefs.SetInt("gameTerms", 1);
        }
        catch (System.Exception)
        {
            IcLog.LogError("Failed to save gameTerms data.");
        }
    }

    public void SaveKOSdkType()
    {
        try
        {
            int sdktype = (int)CGameWorld.GetSDKManager().m_eSDKType;
            PlayerPrefs.SetInt("Europe_SDK_TYPE", sdktype);
        }
        catch (System.Exception)
        {
            IcLog.LogError("Failed to save sdk type.");
        }
    }

    /// <summary>
    /// With bFirstLogin false, as OpenUiAnnounce passes, register and guest logins only save the
    /// SDK type instead of changing windows.
    /// </summary>
    public void LoginEuropeSdk(ESDKType eType,bool bFirstLogin = true)
    {
        switch (eType)
        {
            case ESDKType.ESDK_EUROPE_Register:
                CGameWorld.GetSDKManager().SetSDKType((int)ESDKType.ESDK_EUROPE_Register);    //设置sdk是注册账号
                //弹出注册界面
                if (bFirstLogin)
                {
                    IcCommonUIManager.Instance.DeleteWindow("selectLoginMode");
                    IcCommonUIManager.Instance.ShowWindow("registerpanel", EWindowOpenType.EWT_None, false);                    
                }
                else
                {
                    CGameWorld.GetUIManager().SaveKOSdkType();
                }
                break;
            case ESDKType.ESDK_EUROPE_ReKu:
                // Third-party logins set the type by enum name and hand the numeric value to the
                // SDK login call.
                CGameWorld.GetSDKManager().InitSDKType(ESDKType.ESDK_EUROPE_ReKu.ToString());
                CGameWorld.GetSDKManager().DoLoginEuropeAndroid((int)ESDKType.ESDK_EUROPE_ReKu);
                break;
            case ESDKType.ESDK_EUROPE_Facebook:
                CGameWorld.GetSDKManager().InitSDKType(ESDKType.ESDK_EUROPE_Facebook.ToString());
                CGameWorld.GetSDKManager().DoLoginEuropeAndroid((int)ESDKType.ESDK_EUROPE_Facebook);
                break;
            case ESDKType.ESDK_EUROPE_Google:
                CGameWorld.GetSDKManager().InitSDKType(ESDKType.ESDK_EUROPE_Google.ToString());
                CGameWorld.GetSDKManager().DoLoginEuropeAndroid((int)ESDKType.ESDK_EUROPE_Google);
                break;
			case ESDKType.ESDK_EUROPE_GameCenter:
				CGameWorld.GetSDKManager().InitSDKType( ESDKType.ESDK_EUROPE_GameCenter.ToString() );
				CGameWorld.GetSDKManager().DoLoginEuropeAndroid( (int)ESDKType.ESDK_EUROPE_GameCenter );
				break;
            case ESDKType.ESDK_EUROPE_Guest:
                CGameWorld.GetSDKManager().SetSDKType((int)ESDKType.ESDK_EUROPE_Guest);
                if (bFirstLogin)
                {                    
                    // The guest account name is the MD5 of the device identifier, stored with a
                    // fixed password in PlayerPrefs.
                    string accountid = SystemInfo.deviceUniqueIdentifier;
                    accountid = CUtil.Md5(accountid);
                    string password = "123456";
                    PlayerPrefs.SetString("userName", accountid);
                    PlayerPrefs.SetString("userPassword", password);
                    IcCommonUIManager.Instance.DeleteWindow("selectLoginMode"); 
                }
                CGameWorld.GetUIManager().SaveKOSdkType();
                break;
            default:
                break;

        }
    }

	public void ChangeToCreateRole()
	{
		if (m_eUISet == eUISet.createRole)
		{
			return;
		}

		m_eUISet = eUISet.createRole;
		m_eUISubSet = eUISubSet.none;

		
		RemoveAllWindow();
		// Both branches open the same window with a one-second fade-in.
		if (CGameWorld.GetApp().IsGameEditor())
		{
			AddWindow("createrole", 1.0f);
		}
		else
		{
			AddWindow("createrole", 1.0f);
		}
	}

	public void ChangeToSelectRole()
	{
		if (m_eUISet == eUISet.selectRole)
		{
			return;
		}

		m_eUISet = eUISet.selectRole;
		m_eUISubSet = eUISubSet.none;


		RemoveAllWindow();
		// Loading stays up until selectaccount reports loaded, through HideLoading(string).
		ShowLoading();
		if (CGameWorld.GetApp().IsGameEditor())
		{
			AddWindow("selectaccount");
		}
		else
		{
			AddWindow("selectaccount");
		}
		HideLoading("selectaccount");
	}

	public void ChangeToMain( bool bReset )
	{
		if (CGameWorld.GetMap() == null)
		{
			return;
		}

		// City UI on the main city map, fight UI elsewhere.
		eUISubSet eSub = eUISubSet.city;
		if (!CGameWorld.GetMap().IsMainCityMap())
		{
			eSub = eUISubSet.fight;
		}

		// Rebuilds only when forced, when the set or sub-set changes, or on an arena map, which
		// always rebuilds; for example, a window already in main/fight on a non-arena fight map
		// with bReset false returns here.
		if (!bReset && m_eUISet == eUISet.main && m_eUISubSet == eSub && !CGameWorld.GetMap().IsArenaMap())
		{
			return;
		}

		m_eUISet = eUISet.main;
		m_eUISubSet = eSub;

		RemoveAllWindow();

		if (m_eUISubSet == eUISubSet.fight)
		{
			// Arena, guild and challenge maps share arenaFightUI.
			if (CGameWorld.GetMap().IsArenaMap() || CGameWorld.GetMap().IsGuildLuanZhanMap() || CGameWorld.GetMap().IsChallengeMap())
			{
				AddWindow("arenaFightUI");
			}
			else
			{
				AddWindow("fightUI");
			}
		}
		else
		{
			AddWindow("cityui");
		}
	}

	public void ToggleMain()
	{
		if (CGameWorld.GetMap() == null)
		{
			return;
		}

		// Only flips between city and fight while in the main set; the map type is not checked.
		if (m_eUISet != eUISet.main)
		{
			return;
		}

		RemoveAllWindow();

		if (m_eUISubSet == eUISubSet.fight)
		{
			m_eUISubSet = eUISubSet.city;
			AddWindow("cityui");
		}
		else
		{
			m_eUISubSet = eUISubSet.fight;
			AddWindow("fightUI");
		}
	}

	private void InitLoading()
	{
		// These go to m_loading and m_reconnectPanel rather than the dictionary. Because loading
		// is hidden at once, Unity defers its Start, and so its prefab load, until it is first
		// shown.
		AddWindow("loadingui");
		AddWindow("reconnection_panel");
		HideLoading();
	}

	public bool IsShowLoading()
	{
		return m_loading.gameObject.activeSelf;
	}

	public void ShowLoading()
	{
		if (m_loading)
		{
			m_loading.gameObject.SetActive(true);
		}
	}

	public void HideLoading()
	{
		if (m_loading)
		{
			m_loading.gameObject.SetActive(false);
			// Each hide also sends a LoadFinish BI message when the scribe manager exists.
			if (CGameWorld.GetScribeManage() != null)
				CGameWorld.GetScribeManage().sendBiMessage ("LoadFinish");
		}
	}

	public void ShowWaiting( bool bShow )
	{
		if ( m_reconnectPanel)
		{
			// IcWindow hides this again once the reconnection panel finishes loading.
			m_reconnectPanel.gameObject.SetActive( bShow );
		}
	}

	public void ShowUI( bool enabled )
	{
		// The loading and reconnection panels are not affected.
		foreach (IcWindow win in m_windows.Values)
		{
			if (win != null)
			{
				win.gameObject.SetActive(enabled);
			}
		}
	}

	/// <summary>
	/// 进入副本动画状态
	/// </summary>
	/// <param name="eState"></param>
	public void EnterState(eAnimatorState eState) 
	{
		// Raised only on client dungeon maps and when there are subscribers.
		if (CGameWorld.GetMap()!=null&&OnAnimatorState != null && CGameWorld.GetMap().IsClientDungeonMap())
			OnAnimatorState(eState);
		
		
	}

	/// <summary>
	/// 退出副本动画状态
	/// </summary>
	/// <param name="eState"></param>
	public void ExitState(eAnimatorState eState)
	{

	}

	public void ShowDamage(Vector3 worldPos, sbyte iState, int iDamage)
	{

		if (m_damageTemp != null && m_damageNode != null)
		{
			GameObject go = Object.Instantiate(m_damageTemp) as GameObject;
			if (go != null && m_damageNode != null)
			{
				// The template must carry LorviVanSpriteList; without it the method returns and
				// the copy stays where it was created.
				LorviVanSpriteList spr = go.GetComponent<LorviVanSpriteList>();
				if (spr == null)
				{
					IcLog.LogWarning("UISpriteList not setting for damage.");
					return;
				}

				spr.text = iDamage.ToString();
				// The layer matches the damage node; scale and rotation are reset after parenting,
				// which keeps world values.
				go.transform.parent = m_damageNode.transform;
				go.layer = m_damageNode.layer;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation =  Quaternion.identity;
				go.transform.position = MainWorldToUIWorldPoint(worldPos);
			}
		}

	}

	private Vector3 MainWorldToUIWorldPoint(Vector3 worldPos)
	{
		if (m_mainCamera != null && m_uiCamera != null)
		{
			// Converts main-camera world to screen pixels, then screen to UI world; the screen
			// depth becomes the UI camera distance before z is forced to 0. If either camera is
			// missing, the point is returned unchanged.
			worldPos = m_mainCamera.WorldToScreenPoint(worldPos);
			worldPos = m_uiCamera.ScreenToWorldPoint(worldPos);
			worldPos.z = 0;
		}
		return worldPos;
	}

	/// <summary>
	/// Same as MainWorldToUIWorldPoint, but starting from screen pixels.
	/// </summary>
	Vector3 ScreenToUIWorldPoint(Vector3 screenPos)
	{
		if (m_uiCamera != null)
		{
			screenPos = m_uiCamera.ScreenToWorldPoint(screenPos);
			screenPos.z = 0;
		}
		return screenPos;
	}

	public void ShowHint(Vector3 worldPos)
	{
	}

	public IcWindow GetReconnectPanel()
	{
		return m_reconnectPanel;
	}


	public void SetShowShop()
	{
		StartCoroutine(ShopAtor());
	}

	IEnumerator ShopAtor()
	{
		// Waits one second, then opens the shop unless the new-player guide is running.
		yield return new WaitForSeconds(1);
		

		if (IcNewGuideManagerUI.Instance.IsInNewGuild)
		{
			yield break;
		}
		IcCommonUIManager.Instance.gotoTarget = (EMaterialDefault.EMD_Item_Shop);
		IcCommonUIManager.Instance.ShowWindow("shopEurope", EWindowOpenType.EWT_None, false);
	}

	/// <summary>
	/// Assigned in the Inspector through the serialized field.
	/// </summary>
	public IcMessageQueue MessageQueue
	{
		get
		{
			return m_messageQueue;
		}
	}

	public IcChatUIData GetChatUIData()
	{
		return g_chatUIData;
	}
	public IcChatInfoData GetSendChatData()
	{
		return g_SendChatData;
	}
	public IcTaskForNpc GetNpcTaskManage()
	{
		return g_taskNpcManage;
	}
}

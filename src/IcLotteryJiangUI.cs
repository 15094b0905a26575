/*
 * Drives the servant lottery tab: one-draw, ten-draw and exchange-panel buttons forward to the
 * parent IcLotteryUI. It shows a once-per-second countdown to the free draw and the count of item
 * 20100 with a tip. UpdateInfo must run before the buttons are used, since every handler calls
 * m_pLotteryUI, and Update then ticks the local countdown as in the item tab.
 */
using UnityEngine;

public class IcLotteryJiangUI : MonoBehaviour
{
	private enum ESysBtn
	{
		ESys_Vip_One = 0,
		ESys_Vip_Ten,
		ESys_OpenDuiHuan,
		ESys_Max,
	}

	private const int				MAX_BUTTON_NUM = 3;

	[SerializeField]
	GameObject						[]m_SysBtns = new GameObject[MAX_BUTTON_NUM];

	[SerializeField]
	GameObject						m_addDiamondBtn		= null;


	float iOldTime = 0f;


	
	[SerializeField]
	UILabel							m_nowFree			= null;
	[SerializeField]
	GameObject						m_nowNoFree			= null;
	
	[SerializeField]
	UILabel							m_gemFirst			= null;
	
	[SerializeField]
	UILabel							m_staticGem1_0		= null;
    [SerializeField]
    UILabel                         m_staticGem1_1      = null;
    // 1 10模式

	int								m_iVipTime;
	

    IcLotteryUI						m_pLotteryUI;

	[SerializeField]
	UILabel 						m_downTime				= null;

    [SerializeField]
    UILabel                         m_itemInfo              = null;
	
	void Awake()
	{
		for (int i = 0; i < MAX_BUTTON_NUM; ++i)
		{
			UIEventListener.Get(m_SysBtns[i], i).onClickIndex += OnTriggerClick;
		}
		
		UIEventListener.Get(m_addDiamondBtn, -1).onClick += OnClickAddDiamond;
	}

	private void OnTriggerClick(GameObject go, int iIndex)
	{
		switch ((ESysBtn)iIndex)
		{
		// While the cooldown is positive, a draw costs and asks for confirmation with the 188
		// price. The draw type goes into the message box's extra parameters. With no cooldown it
		// draws directly.
		case ESysBtn.ESys_Vip_One:
			//1抽需要验证的
			if( CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Jiang) > 0)
			{
				IcMessageBox.ShowMessage(string.Format(Language.Get("TextChoujiangTip"), 188), Language.Get("OK"), Language.Get("Cancel"), confirmLotter, null, eRandJiangType.ERandJiangType_One);
			}
			else
			{
				m_pLotteryUI.CheckRandJiang(eRandJiangType.ERandJiangType_One);
			}
			break;
		// Ignored during the new-player guide. Otherwise it always confirms, quoting 1588.
		case ESysBtn.ESys_Vip_Ten:
			if(IcNewGuideManagerUI.Instance.IsInNewGuild == true)
			{
				return;
			}
			//10抽需要验证的
			IcMessageBox.ShowMessage(string.Format(Language.Get("TextChoujiangTip"), 1588), Language.Get("OK"), Language.Get("Cancel"), confirmLotter, null, eRandJiangType.ERandJiangType_Ten);
			break;
		case ESysBtn.ESys_OpenDuiHuan:
			m_pLotteryUI.OpenDuiHuanUI();
			break;
		}
	}
	/// <summary>
	/// Reads back the draw type that was passed to ShowMessage as the first parameter.
	/// </summary>
	void confirmLotter(object[] ps)
	{
		m_pLotteryUI.CheckRandJiang((eRandJiangType)(int)ps[0]);
	}

	/// <summary>
	/// Shows a wait message unless the recharge activity UI is open. Otherwise it hides the current
	/// map window, opens the shop and sets its target page.
	/// </summary>
	void OnClickAddDiamond(GameObject go)
	{
		if(IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi) == false)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		IcCommonUIManager.Instance.ShowWindow("shopEurope");
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
	}

	void Start()
    {
		UpdateStatic();
    }

	void Update()
    {
 		//每秒处理
		iOldTime += Time.deltaTime;
		if(iOldTime >= 1.0f)
		{
			iOldTime = 0.0f;
			
			UpdateDownTime();
		}
	}


	/// <summary>
	/// The first-time label stays visible until the save state is set.
	/// </summary>
	void Clear()
	{
		m_pLotteryUI = null;
		
		
		//左边
		m_nowNoFree.SetActive(true);
		m_nowFree.enabled = false;
		
		m_gemFirst.enabled = !CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_GemJiang);
	}
	
	
	public void UpdateInfo(IcLotteryUI pLottery)
	{
		Clear();
		
		m_pLotteryUI = pLottery;
		
		m_iVipTime = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Jiang);
		
		
		UpdateDownTime();
		
		//右边
		UpdateItemInfo();
	}
	
	void UpdateStatic()
	{
		m_staticGem1_0.text = 188.ToString();
		m_staticGem1_1.text = 1588.ToString();
	}
	
	/// <summary>
	/// Same countdown rule as the item tab: below 1 the free marker shows, otherwise the text is
	/// shown and the value decremented.
	/// </summary>
	public void UpdateDownTime()
	{
		//左边
		if( m_iVipTime < 1 )
		{
			m_nowFree.enabled = true;
			m_nowNoFree.SetActive(false);
		}
		else
		{
			m_nowFree.enabled = false;
			m_nowNoFree.SetActive(true);
			
			m_downTime.text = string.Format(Language.Get("FormatAfterFree"), IcColorDB.GetColorFormatStr(IcColorDB.orange, CUtil.GetFromTimeNum(m_iVipTime) ) );
			
			m_iVipTime--;
		}
		
		SetNormalTip();
	}
	/// <summary>
	/// The count is only written when the definition of item 20100 is found, but the tip always
	/// uses the count.
	/// </summary>
	void UpdateItemInfo()
	{
		m_itemInfo.text = string.Empty;
		int iIteamNum = CGameWorld.MainRole().GetBackPack().Count( 20100 );
		CIsItem pItem = CGameWorld.GetItemManager().Search( 20100 );
		if (null != pItem)
		{
            m_itemInfo.text = string.Format("{0}", iIteamNum);
        }
        SetDuihuanTip(iIteamNum);
    }
	bool NormalTip
	{
		set
		{
			if (null != m_normalTip) m_normalTip.enabled = value;
		}
	}
	[SerializeField]
	UISprite						m_normalTip			= null;
	void SetNormalTip()
	{
		bool con1 = m_iVipTime < 1; 
		NormalTip = con1;
	}
	bool DuihuanTip
	{
		set
		{
			if (null != m_DuihuanTip) m_DuihuanTip.enabled = value;
		}
	}
	[SerializeField]
	UISprite						m_DuihuanTip			= null;
	/// <summary>
	/// Same rule as the exchange panel: 30 or more of item 20100 and a positive GetDoEven(9, 0).
	/// Example: 30 and 1 shows the tip, 29 and 1 hides it.
	/// </summary>
	void SetDuihuanTip(int heroHun)
	{
		bool con1 = false;
		int duihuan = CGameWorld.MainRole().GetDoEven( 9, 0 );
		if(heroHun >= 30 && duihuan > 0)
		{
			con1 = true;
		}
		
		DuihuanTip = con1;
	}
}


/// <summary>
/// Pairs a result object with a number.
/// </summary>
public class stRandJiangResult
{
	public object				m_pObject;
	public int					m_iNum;
}

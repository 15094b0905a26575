/*
 * Drives the item lottery tab: two buttons forward one-draw and ten-draw requests to the parent
 * IcLotteryUI, and a label shows gold. UpdateInfo must run first, because it stores the parent and
 * loads the free-draw countdown. Update then ticks that local copy down once per second, switching
 * between the countdown text and the free marker.
 */
using UnityEngine;

public class IcLotteryItemUI : MonoBehaviour
{
	private enum ESysBtn
	{
		ESys_Vip_One = 0,
		ESys_Vip_Ten,
		ESys_Max,
	}
	
	private const int				MAX_BUTTON_NUM = 2;
	
	[SerializeField]
	GameObject[]					m_SysBtns = new GameObject[MAX_BUTTON_NUM];
	
	[SerializeField]
	UILabel							m_goldcountlbl		= null;
	
	[SerializeField]
	GameObject						m_addGoldBtn		= null;
	
	/// <summary>
	/// Accumulates frame time so that the countdown advances about once per second.
	/// </summary>
	float 							iOldTime = 0f;
	
	[SerializeField]
	UILabel							m_nowFree			= null;
	[SerializeField]
	GameObject						m_nowNoFree			= null;
	
	[SerializeField]
	UILabel							m_staticGem1_0		= null;
	[SerializeField]
	UILabel							m_staticGem1_1		= null;

	[SerializeField]
	UILabel							m_gemFirst			= null;
    
    // 1 10模式
	int								m_iVipTime;
	
    IcLotteryUI						m_pLotteryUI;

	[SerializeField]
	UILabel 						m_downTime			= null;
	

	void Awake()
	{
		for (int i = 0; i < MAX_BUTTON_NUM; ++i)
		{
			UIEventListener.Get(m_SysBtns[i], i).onClickIndex += OnTriggerClick;
		}
		
		UIEventListener.Get(m_addGoldBtn, -1).onClick += OnClickAddGold;
	}

	/// <summary>
	/// During the new-player guide only the one-draw button works.
	/// </summary>
	private void OnTriggerClick(GameObject go, int iIndex)
	{
		switch ((ESysBtn)iIndex)
		{
		case ESysBtn.ESys_Vip_One:
			m_pLotteryUI.CheckRandItem(eRandItemType.ERandItemType_One);
			break;
		case ESysBtn.ESys_Vip_Ten:
			if(IcNewGuideManagerUI.Instance.IsInNewGuild == true)
			{
				return;
			}
			m_pLotteryUI.CheckRandItem(eRandItemType.ERandItemType_Ten);
			break;
		}
	}
	void OnClickAddGold(GameObject go)
	{
		IcCommonUIManager.Instance.ShowWindow("pointgold");
	}

	void Start()
    {
		UpdateStatic();
    }
	
    void Update()
    {
		//每秒处理
		iOldTime += Time.deltaTime;
		// Resetting to 0 drops any overshoot, so 1.02 seconds leaves 0, not 0.02.
		if(iOldTime >= 1.0f)
		{
			iOldTime = 0.0f;
			
			UpdateDownTime();
		}
	}
	
	void Clear()
	{
		m_pLotteryUI = null;
		
		m_nowNoFree.SetActive(true);
		m_nowFree.enabled = false;
		
		m_gemFirst.enabled = !CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_RandTenItem);
	}
	
	public void UpdateInfo(IcLotteryUI pLottery)
	{
		Clear();
		
		m_pLotteryUI = pLottery;
		
		m_iVipTime = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Item);
		UpdateDownTime();
		
		// The "#,###" format renders 0 as an empty string, so values of zero or below are shown as
		// "0".
		m_goldcountlbl.text = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttr.SA_Money).ToString("#,###");
		if(CGameWorld.MainRole().GetSaveAttr((int)ESaveAttr.SA_Money) <= 0)
		{
			m_goldcountlbl.text = "0";
		}
	}
	
	void UpdateStatic()
	{
		m_staticGem1_0.text = 10000.ToString();
		m_staticGem1_1.text = 90000.ToString();
	}
	
	/// <summary>
	/// At or below 0 the free marker shows. Otherwise the remaining value is formatted and then
	/// decremented, so 3 shows 3, 2 and 1 on three ticks, and the fourth tick shows free. The tip
	/// is refreshed on every call.
	/// </summary>
	public void UpdateDownTime()
	{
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
}

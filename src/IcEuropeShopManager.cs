/*
 * Runs a shop window whose main panel and charge panel swap visibility. Start wires the buttons
 * and hides the charge panel. It may then jump straight to the charge view or to the item shop,
 * based on the common UI manager's pending target. The target is reset to none afterwards, so the
 * jump happens once. The diamond button shows the charge panel and has its IcChargeManager rebuild
 * the list. The shop, close and VIP-buy buttons delete the "shopEurope" window and close its data
 * panel; shop and VIP-buy then open another window.
 */
using UnityEngine;

public class IcEuropeShopManager : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_diamond;
	[SerializeField]
	private GameObject m_shop;
	[SerializeField]
	private GameObject m_vipbuy;
	[SerializeField]
	private GameObject m_closebtn;

	[SerializeField]
	private GameObject m_closeDiamnonds;

	[SerializeField]
	private GameObject m_chargepanel;

	[SerializeField]
	private GameObject m_mainpanel;
	
	// Use this for initialization
	void Start () 
	{
		initButtons();
		m_chargepanel.SetActive(false);
		if(IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_FuLi)
		{
			onClickDiamond(null);
		}else if( IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_Item_Shop  )
		{
			onClickShop(null);
		}
		// Cleared after it is read, so the next opening starts on the main panel unless a new
		// target is set.
		IcCommonUIManager.Instance.gotoTarget=EMaterialDefault.EMD_None; 
	}

	private void initButtons()
	{
		if(null != m_diamond )
		{
			// Handlers are added with +=, so each registration adds one more call per click.
			UIEventListener.Get(m_diamond).onClick += onClickDiamond;
		}
		if( null != m_shop )
		{
			UIEventListener.Get(m_shop).onClick += onClickShop;
		}
		if(null != m_vipbuy )
		{
			UIEventListener.Get(m_vipbuy).onClick += onClickVipBuy;
		}
		if( null != m_closebtn )
		{
			UIEventListener.Get(m_closebtn).onClick += onClickClose;
		}
		if( null != m_closebtn )
		{
			UIEventListener.Get(m_closeDiamnonds).onClick += onCloseCharge;
		}
	}
	
	private void onClickDiamond(GameObject go) 
	{
		m_chargepanel.SetActive(true);
		m_mainpanel.SetActive(false);

		// The charge panel must carry an IcChargeManager; its list is rebuilt on every switch to
		// this view.
		IcChargeManager mgr = m_chargepanel.GetComponent<IcChargeManager>();
		mgr.UpdateCharge();

	}
	
	private void onClickShop(GameObject go) 
	{
		IcCommonUIManager.Instance.DeleteWindow("shopEurope");
		CGameWorld.GetUIDataManager().CloseShowPanel("shopEurope");
		// Restores the map-type window before the item shop window is shown.
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(),false);
		IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
	}
	
	private void onClickClose(GameObject go) 
	{
		IcCommonUIManager.Instance.DeleteWindow("shopEurope");
		CGameWorld.GetUIDataManager().CloseShowPanel("shopEurope");
	}
	
	private void onClickVipBuy(GameObject go)
	{
		IcCommonUIManager.Instance.DeleteWindow("shopEurope");
		CGameWorld.GetUIDataManager().CloseShowPanel("shopEurope");
		CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_01;
		IcCommonUIManager.Instance.ShowWindow("heishipanel",EWindowOpenType.EWT_None,false);
	}
	
	/// <summary>
	/// Sets BActivityTuanZhan and closes this window. If the role manager returns task NPC
	/// positions, it looks up the entry keyed 2005 and hands it to navigation. With no data or no
	/// entry, nothing further happens.
	/// </summary>
	private void RunToNpc()
	{
		CGameWorld.GetUIDataManager().BActivityTuanZhan = true;
		onClickClose(null);
		NpcPosInfoData npcPosData = CGameWorld.GetRoleManager().GetTaskNpcPos();
		if(npcPosData != null)
		{
			NPCPOSINFO pPosInfo;
			int x = 2005;
			if(npcPosData.Get(x, out pPosInfo))
			{	// 添加导航寻路
				IcNavigationSystem.SetTarget(pPosInfo);
			}
		}
	}

	/// <summary>
	/// Reverses onClickDiamond and returns to the main panel without touching the built list.
	/// </summary>
	private void onCloseCharge(GameObject go) 
	{
		m_chargepanel.SetActive(false);
		m_mainpanel.SetActive(true);
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}

/*
 * Runs the exchange panel of the lottery UI. UpdateDuiHuan fills a grid with one slot per servant
 * debris and restores or picks a selection. Slot clicks arrive through the shared
 * IcCommonUIManager event, and SelectDesbris shows the chosen debris and the star progress of its
 * servant. The exchange button opens a quantity panel (1 to 10). The OK button runs
 * SendDuiHuanDebris, which checks the backpack count of item 20100 and the GetDoEven(9, 0) value,
 * then asks for confirmation. confirmExchange sends a sync packet. m_pNowItemType and
 * m_iNowSelectTypeId carry the selection between these steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcLotteryDuiHuanUI : MonoBehaviour
{
	/// <summary>
	/// Awake passes each button's index in m_SysBtns as its click index, so the inspector order of
	/// that array must follow this enum. ESys_Max is six, equal to MAX_BUTTON_NUM.
	/// </summary>
	private enum ESysBtn
	{
		ESys_CloseDuiHuan = 0,		// 关闭兑换界面
		ESys_DuiHuan,				// 兑换
		ESys_SubOne,				// 减一
		ESys_Addone,				// 加一

		ESys_OKDuihuan,				// 确定兑换
		ESys_CloseBuy,				// 关闭确定购买


		ESys_Max,
	};
	private const int				MAX_BUTTON_NUM = 6;

	[SerializeField]
	GameObject[]					m_SysBtns = new GameObject[MAX_BUTTON_NUM];

	[SerializeField]
	GameObject						m_allItems			= null;

	[SerializeField]
	UILabel							m_lableHunNum		= null;
	[SerializeField]
	UILabel							m_lableDayNum		= null;
	[SerializeField]
	UILabel							m_lableHunNeed		= null;

	[SerializeField]
	GameObject						m_selectItem		= null;
	[SerializeField]
	UILabel							m_lableItemName		= null;
	[SerializeField]
	UILabel							m_lableItemInfo		= null;

	[SerializeField]
	GameObject						m_selectServant		= null;
	[SerializeField]
	UILabel							m_labelTxt			= null;
	[SerializeField]
	UILabel							m_lableHaveNum		= null;
	[SerializeField]
	UISlider						m_sliderHaveNum		= null;
	[SerializeField]
	GameObject						m_templateSlot		= null;
	[SerializeField]
	UIAtlas							m_grayAtlas;

	[SerializeField]
	GameObject 						m_buyslotparent		= null;
	[SerializeField]
	GameObject 						m_buypanel			= null;
	[SerializeField]
	UILabel							m_buyNumText		=null;
	[SerializeField]
	UILabel							m_soulNumText		=null;	
	[SerializeField]
	GameObject						m_starfullTip		= null;	

    /// <summary>
    /// Selection state: m_pNowItemType is the chosen debris item id and survives UpdateDuiHuan when
    /// bReturn is true. m_pNowRole is the owned servant for that debris, or null if none is owned.
    /// </summary>
    IcLotteryUI						m_pLotteryUI;
    IcRole							m_pNowRole;
	int								m_pNowItemType;
	/// <summary>
	/// Set by SelectDesbris. While true, the exchange button only shows an error and never opens
	/// the quantity panel.
	/// </summary>
	bool							isStarFull			= false;			//本将是否满星

	[SerializeField]
	UISprite						m_selectEffect		= null;
	/// <summary>
	/// Recruit type id of the selected debris, set by SelectDesbris and reset to 0 by ClearDuiHuan.
	/// SendDuiHuanDebris does nothing while it is below 1.
	/// </summary>
	int								m_iNowSelectTypeId;

	/// <summary>
	/// Slot selection comes from the global IcCommonUIManager event, so OnDestroy must remove the
	/// same handler. The gray atlas is registered here so that UpdateDuiHuan can gray out disabled
	/// slots.
	/// </summary>
	void Awake()
	{
		for (int i = 0; i < MAX_BUTTON_NUM; ++i)
		{
			UIEventListener.Get(m_SysBtns[i], i).onClickIndex += OnTriggerClick;
		}
		IcCommonUIManager.Instance.OnSlotSelected += this.OnSelectedSlot;

		if (null != m_grayAtlas)
		{
			CGameWorld.GetUIDataManager().SetAtlas(m_grayAtlas);
		}
	}

	void OnDestroy()
	{
		IcCommonUIManager.Instance.OnSlotSelected -= this.OnSelectedSlot;
	}

	/// <summary>
	/// When bReturn is false the previous selection is forgotten and the first debris gets chosen.
	/// When it is true, m_pNowItemType is kept so the same debris is reselected and highlighted.
	/// ClearDuiHuan nulls m_pLotteryUI, so it must run before the assignment below.
	/// </summary>
	public void UpdateDuiHuan(IcLotteryUI pLotteryUI, bool bReturn)
	{
		if (bReturn == false)
		{
			m_pNowRole = null;
			m_pNowItemType = 0;
		}

		ClearDuiHuan();
		m_pLotteryUI = pLotteryUI;

		IcPlayer pPlayer = CGameWorld.MainRole();
		CItemManager pItemMan = CGameWorld.GetItemManager();
		CDebrisManage pDebris = CGameWorld.GetDebrisManage();

		List<IcRoleInfo> typeIds = null;
		// GetServantListByAttr fills typeIds and returns a count. Slots at an index equal to or
		// above that count are disabled and drawn with the gray atlas.
		int roleCount = CGameWorld.MainRole().GetServantListByAttr(out typeIds);

		IcSlot firstSlot = null;
		for (int i = 0; i < typeIds.Count; i++)
		{
			IcSlot pSlot = CUtil.AddChild(m_allItems, m_templateSlot).GetComponent<IcSlot>();
			// firstSlot defaults to the first slot. A later slot whose debris id equals
			// m_pNowItemType replaces it, so the highlight lands on the remembered debris.
			if (i == 0)
			{
				firstSlot = pSlot;
			}

			if (typeIds[i].GetNeedDebrisTypeId() == m_pNowItemType )
			{
				firstSlot = pSlot;
			}

			CIsItem pItem = pItemMan.Search(typeIds[i].GetNeedDebrisTypeId());
			if (null != pSlot && pItem != null)		// 这个碎片
			{
				pSlot.ServedObj = pItem;
				pSlot.IsOnInfo = false;
				pSlot.Num = pDebris.GetDebrisCount(pItem.m_iItemID);
				pSlot.Name = pItem.TrimQualityName;

				pSlot.Num = 30;
				if (i >= roleCount)
				{
					pSlot.IsEnable = false;
					CGameWorld.GetUIDataManager().SetSpritesAtlas(pSlot.gameObject, true);
				}
			}
		}
		m_allItems.GetComponent<UIGrid>().Reposition();

		// Both labels show the backpack count of item 20100, the same count that SendDuiHuanDebris
		// checks before an exchange.
		CIsItem pItem3 = pItemMan.Search(20100);
		m_lableHunNum.text = string.Format("{0}", CGameWorld.MainRole().GetBackPack().Count(20100));
		//增加了兑换框上 英雄之魂
		m_soulNumText.text = string.Format("{0}", CGameWorld.MainRole().GetBackPack().Count(20100));

		int iEven = CGameWorld.MainRole().GetDoEven(9, 0);
		m_lableDayNum.text = string.Format(Language.Get("FormatDuiHuanDay"), iEven);
		m_lableHunNeed.text = string.Format(Language.Get("FormatXiaoHao"), pItem3.Name, (short)90);

		// With no remembered servant the first list entry's debris is selected, otherwise the
		// remembered debris. Either way the highlight is parented to firstSlot at the same scale
		// that OnSelectedSlot uses.
		if(m_pNowRole == null)
		{
			SelectDesbris(pItemMan.Search(typeIds[0].GetNeedDebrisTypeId()));
			if (m_selectEffect != null && firstSlot != null)
			{
				m_selectEffect.cachedTransform.parent = firstSlot.transform;
				m_selectEffect.cachedTransform.localPosition = Vector3.zero;
				m_selectEffect.cachedTransform.localScale = new Vector3(90f, 90f, 1f);
			}	
		}
		else
		{
			SelectDesbris(pItemMan.Search(m_pNowItemType));
			if (m_selectEffect != null && firstSlot != null)
			{
				m_selectEffect.cachedTransform.parent = firstSlot.transform;
				m_selectEffect.cachedTransform.localPosition = Vector3.zero;
				m_selectEffect.cachedTransform.localScale = new Vector3(90f, 90f, 1f);
			}
		}

		SetDuihuanTip();
	}

	/// <summary>
	/// Records the item id, then rebuilds the selected-debris slot and the servant slot. It finds
	/// the recruit info for the item to set m_iNowSelectTypeId and m_pNowRole. A null item changes
	/// nothing.
	/// </summary>
	void SelectDesbris( CIsItem pItem)
	{
		if (pItem == null)
		{
			return;
		}

		m_pNowItemType = pItem.m_iItemID;
		CUtil.DeleteAllChildren(m_selectItem);
		CUtil.DeleteAllChildren(m_selectServant);

		IcSlot pSlot = CUtil.AddChild(m_selectItem, m_templateSlot).GetComponent<IcSlot>();
		if (null != pSlot)		// 这个碎片
		{
			pSlot.ServedObj = pItem;
			pSlot.IsEnable = false;
		}

		int iNowNum = CGameWorld.GetDebrisManage().GetDebrisCount(pItem.m_iItemID);
		m_lableItemName.text = string.Format("{0} x30", pItem.TrimQualityName);

		m_lableItemInfo.text = string.Format("    {0}", pItem.Description);

		IcRoleInfo pRoleInfo = CGameWorld.GetRoleManager().GetZhaoMuJiangByItemId(pItem.m_iItemID);
		m_iNowSelectTypeId = pRoleInfo.GetTypeId();
		m_pNowRole = CGameWorld.MainRole().FindServantByTypeId(m_iNowSelectTypeId);

		pSlot = CUtil.AddChild(m_selectServant, m_templateSlot).GetComponent<IcSlot>();
		if (null != pSlot  && m_pNowRole != null)		// 这个碎片
		{
			pSlot.ServedObj = m_pNowRole;
			pSlot.IsEnable = false;
		}

		// There are three states: servant not owned (progress bar hidden, plain count shown),
		// fewer than 4 stars (progress shown), and 4 or more stars (full-star tip shown and
		// isStarFull set).
		if (m_pNowRole == null)
		{	//未拥有此将
			m_starfullTip.SetActive(false);
			isStarFull = false;

			m_sliderHaveNum.gameObject.transform.parent.gameObject.SetActive(false);
			m_sliderHaveNum.sliderValue = 0f;
			m_lableHaveNum.text = string.Format(Language.Get("FormatNowHave"), iNowNum);
		}
		else if ( m_pNowRole.GetAttr((short) EFighterAttr.EFighterAttr_Star) < 4)
		{	//不满星状态
			m_starfullTip.SetActive(false);
			isStarFull = false;

			m_sliderHaveNum.gameObject.transform.parent.gameObject.SetActive(true);
			int iNeedNum = m_pNowRole.GetNeedDebrisNumByStar(true);
			m_lableHaveNum.text = string.Format("{0}/{1}", iNowNum, iNeedNum);
			// Example: 12 owned and 40 needed gives "12/40" with the slider at 0.3. With 50 owned
			// the slider clamps to 1.
			m_sliderHaveNum.sliderValue = Mathf.Clamp01((float)iNowNum / (float)iNeedNum);
		}
		else
		{
			m_starfullTip.SetActive(true);
			isStarFull = true;

			m_sliderHaveNum.gameObject.transform.parent.gameObject.SetActive(false);
			m_sliderHaveNum.sliderValue = 1f;
			m_lableHaveNum.text = string.Format(Language.Get("FormatNowHave"), iNowNum);
		}
	}

	/// <summary>
	/// Hides the highlight by reparenting it to this panel and moving it to x 10000, so it is kept
	/// for reuse. m_pNowItemType and m_pNowRole are left untouched for UpdateDuiHuan to decide on.
	/// </summary>
	void ClearDuiHuan()
	{
		if (m_selectEffect != null)
		{
			m_selectEffect.cachedTransform.parent = this.transform;
			m_selectEffect.cachedTransform.localPosition = new Vector3(10000f, 0f, 0f);
		}
        m_pLotteryUI = null;
        m_iNowSelectTypeId = 0;
        CUtil.DeleteAllChildren(m_allItems);
        m_lableHunNum.text = string.Empty;
        m_lableDayNum.text = string.Empty;
        m_lableHunNeed.text = string.Empty;
        CUtil.DeleteAllChildren(m_selectItem);
        m_lableItemName.text = string.Empty;
        m_lableItemInfo.text = string.Empty;
        CUtil.DeleteAllChildren(m_selectServant);
        m_lableHaveNum.text = string.Empty;
        m_sliderHaveNum.sliderValue = Mathf.Clamp01(0f);
    }

    /// <summary>
    /// The event is shared, so clicks are ignored while this panel's object is inactive. Only a
    /// CIsItem changes the selection, but the highlight still moves to whatever slot was clicked.
    /// </summary>
    void OnSelectedSlot(GameObject go, object pObj)
    {
    	if ( !this.gameObject.activeSelf)
    		return;
		
		//只有选择碎片的时候才改变
		//bug 里面放了个servant 导致掉到了这里来改变了
    	if (pObj is CIsItem)
    	{
    		SelectDesbris(pObj as CIsItem);
    	}

		if (m_selectEffect != null)
		{
			m_selectEffect.cachedTransform.parent = go.transform;
			m_selectEffect.cachedTransform.localPosition = Vector3.zero;
			m_selectEffect.cachedTransform.localScale = new Vector3(90f, 90f, 1f);
			m_selectEffect.enabled = true;
		}
	}

	private void OnTriggerClick(GameObject go, int iIndex)
	{
		switch ((ESysBtn)iIndex)
		{
		// Returns to the servant lottery view and hides the highlight the same way ClearDuiHuan
		// does.
		case ESysBtn.ESys_CloseDuiHuan:
            m_pLotteryUI.ShowJiangUI();
            if ( m_selectEffect != null)
            {
                m_selectEffect.cachedTransform.parent = this.transform;
                m_selectEffect.cachedTransform.localPosition = new Vector3(10000f, 0f, 0f);
            }
            break;
		case ESysBtn.ESys_DuiHuan:
			if(isStarFull)
			{
				IcMessageQueue.PushMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullStar));
				break; 
			}
			//增加购买界面，避免误操作
			m_buypanel.SetActive(true);
			initbuyUI();
			break;
        // The quantity lives only in the label text, which initbuyUI sets to "1". These two cases
        // keep it between 1 and 10.
        case ESysBtn.ESys_SubOne:
			int num=int.Parse(m_buyNumText.text);
			if(num>1)
			{
				m_buyNumText.text=(num-1).ToString();
			}
			break;
		case ESysBtn.ESys_Addone:
			 num=int.Parse(m_buyNumText.text);
			if(num < 10)
			{
				m_buyNumText.text=(num+1).ToString();
			}
			break;
		case ESysBtn.ESys_OKDuihuan:
			SendDuiHuanDebris();
			break;
		case ESysBtn.ESys_CloseBuy:
			m_buypanel.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Resets the quantity to 1, shows the selected debris in the buy panel and refreshes the count
	/// of item 20100.
	/// </summary>
	void initbuyUI()
	{
		m_buyNumText.text="1";
		CUtil.DeleteAllChildren(m_buyslotparent);
		IcSlot pSlot=CUtil.AddChild(m_buyslotparent, m_templateSlot).GetComponent<IcSlot>();
		CItemManager pItemMan = CGameWorld.GetItemManager();
		if(null!=pSlot)
		{
			pSlot.ServedObj=pItemMan.Search(m_pNowItemType);
			pSlot.IsEnable = false;
		}
		//增加了兑换框上 英雄之魂
		m_soulNumText.text = string.Format("{0}", CGameWorld.MainRole().GetBackPack().Count(20100));

	}

	/// <summary>
	/// Checks, in order, a selected type id, an owned servant, a recruit entry and enough of item
	/// 20100 at three per unit. Example: a quantity of 4 needs 12, so with 10 in the backpack a
	/// message is shown and nothing else happens.
	/// </summary>
	public void SendDuiHuanDebris()
	{
		if (m_iNowSelectTypeId < 1)
        {
            return;
        }
        IcRole pRole = CGameWorld.MainRole().FindServantByTypeId(m_iNowSelectTypeId);
        if (pRole == null)
        {
            return;
        }
        if (CGameWorld.GetRoleManager().GetZhaoMuJiangByJiangId(m_iNowSelectTypeId) == null)
        {
            return;
        }
		//将碎片替换成 英雄之魂
		int num = int.Parse(this.m_buyNumText.text);
		short iNeedNum =(short) ( num* 3 );
		if(CGameWorld.MainRole().GetBackPack().Count( 20100 )<iNeedNum)
		{
			IcMessageBox.ShowMessage(Language.Get("TextHeroSoulunEnough"));
			return;
		}
		
		
        // The same value is shown as the day count in UpdateDuiHuan. Below 1 the exchange is
        // refused.
        int iEven = CGameWorld.MainRole().GetDoEven(9, 0);
		if (iEven < 1)
        {
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
			return;
		}

        //弹出对话框
        IcMessageBox.ShowMessage(string.Format(Language.Get("TextHeroSoulExchange"), iNeedNum, m_buyNumText.text, pRole.GetName()), Language.Get("OK"), Language.Get("Cancel"), confirmExchange);
	}
	/// <summary>
	/// Reads the quantity label again at confirmation time, so the amount sent is the current label
	/// value times 3 (4 gives 12). Nothing is sent if MapNet or the packet is null.
	/// </summary>
	void confirmExchange(object[] param)
	{
		short num = (short)(int.Parse(this.m_buyNumText.text) * 3);
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket packet = pNet.BeginWrite();
            if (packet != null)
            {
                // Packet layout: command as short, sync subtype as byte, servant type id as short,
                // amount as short. After sending, the app waits with the lottery wait type.
                packet.WriteShort((short)NetCmd.CMD_SYNC);
                packet.WriteByte((sbyte)ESync.ESync_StoneRand);
                packet.WriteShort((short)m_iNowSelectTypeId);
                packet.WriteShort(num);
                pNet.Send(packet);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLottery);
            }
		}
	}
	/// <summary>
	/// Write-only. A missing sprite is ignored.
	/// </summary>
	bool DuihuanTipTwo
	{
		set
		{
			if (null != m_DuihuanTip) m_DuihuanTip.enabled = value;
		}
	}
	[SerializeField]
	UISprite m_DuihuanTip				= null;
	/// <summary>
	/// The tip is shown when the count of item 20100 is at least 30 and GetDoEven(9, 0) is
	/// positive. Example: 45 and 1 shows it, 45 and 0 hides it.
	/// </summary>
	void SetDuihuanTip()
	{
		int heroHun = CGameWorld.MainRole().GetBackPack().Count( 20100 );
		int duihuan = CGameWorld.MainRole().GetDoEven( 9, 0 );
		DuihuanTipTwo = heroHun >= 30 && duihuan > 0;
	}
}

/*
 * Ranking window controller. Start wires the tab buttons, opens either the tab requested through
 * the arena data manager or the level tab, and registers the panel with IcCommonUIManager;
 * OnDestroy unregisters it. Clicking a tab only highlights it and sends a request. The list is
 * drawn when UpdateRank, UpdateRankKuaGuoKuaFu or SetGuildInfo is called with data; each clears
 * m_allRanks and spawns IcRankItem rows from m_TemplateItem. ClearAllRank and ClearKuaGuoKuaFu
 * switch between the normal and cross layouts. Closing goes back to a window chosen by the tab the
 * panel opened on.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcRankingPanelManage : MonoBehaviour
{
    /// <summary>
    /// The number of rows drawn per list.
    /// </summary>
    public const int LOOK_PAIHANG_MAX = 10;
    /// <summary>
    /// A player rank above this value is shown as out of the ranking.
    /// </summary>
    public const int LUOJI_PAIHANG_MAX = 10000;
	/// <summary>
	/// Board ids passed to LookPaiHang. Each equals the Button_Type value of the same board.
	/// </summary>
	public const int PAIHANG_LVL = 0;                   // 等级排行榜
    public const int PAIHANG_ZHANLI = 1;                // 战力排行榜
    public const int PAIHANG_PVP = 2;                   // 竞技场排行榜
    public const int PAIHANG_SHILIAN = 3;               // 试炼排行榜
    public const int PAIHANG_GUILD = 4;                 // 公会排行榜

    public const int PAIHANG_SHENGDIAN = 5;				// 声望排行榜
	public const int PAIHANG_KUAGUO = 6;				// 跨国战排行榜
	public const int PAIHANG_KUAFU = 7;					// 跨服排行榜
	public const int MAX_PAIHANG_ALL = 8;
	private const int MAX_RANK_NUM = 8;

	/// <summary>
	/// Tab indexes. BT_Max (8) sizes the button, background and row-group arrays.
	/// </summary>
	public enum Button_Type
	{
		BT_LvlRank = 0,                                 //等级排行榜
		BT_ZhanLiRank = 1,                              //战力排行榜
		BT_JingJiRank = 2,                              //竞技场排行榜
		BT_ShiLianRank = 3,                             //试炼排行榜
		BT_GongHuiRank = 4,                             //公会排行榜
		BT_ShengDianRank = 5,							//声望排行榜
		BT_GuoZhanRank = 6,								//跨国战排行榜
		BT_KuaFuRank = 7,									//跨服战力排行榜
		BT_Max,
	}

	[SerializeField]
	private GameObject m_closeButton;
	[SerializeField]
	GameObject              m_duihuan;
	[SerializeField]
	GameObject              m_mingren;
    [SerializeField]
	private GameObject[]	m_allButtons = new GameObject[(int)Button_Type.BT_Max];
	[SerializeField]
	private UISprite[]		m_allButtonBgs = new UISprite[(int)Button_Type.BT_Max];

    [SerializeField]
    private GameObject m_KuaGuoKuaFuWindown;
    [SerializeField]
    private GameObject m_Hand;
    [SerializeField]
    private UILabel m_lableHand;
    [SerializeField]
    private UILabel m_myRank;
	[SerializeField]
	private UILabel m_myRankGuoJia;
	[SerializeField]
	private GameObject m_allRanks;
	[SerializeField]
	private GameObject m_TemplateItem;
	[SerializeField]
	private GameObject m_TemplateNewItem;
	private string m_selButtonBg = "icon_003";
	private string m_normalButtonBg = "icon_002";
	/// <summary>
	/// The selected and normal positions and scales hold equal values, so in effect only the sprite
	/// name differs between the two states.
	/// </summary>
	private Vector3 m_selButtonPos = new Vector3(-145f, 0f, 0f);
	private Vector3 m_normalButtonPos = new Vector3(-145f, 0f, 0f);
	private Vector3 m_selButtonScale = new Vector3(200f, 98f, 0f);
	private Vector3 m_normalButtonScale = new Vector3(200f, 98f, 0f);

	/// <summary>
	/// The last tab clicked; clicking it again does nothing. A value of -1 lets any tab fire.
	/// </summary>
	private int m_currentIndex = -1;

	/// <summary>
	/// The tab the panel opened on. The close button uses it to choose the window to return to.
	/// </summary>
	public int m_iOldRankIndex = -1;

	/// <summary>
	/// Replaced on each SetGuildInfo and searched by GetMyGuildPaiHang.
	/// </summary>
	private List<stGuildData> m_guildList = new List<stGuildData>();
    #region InitButtons
    private void InitButtons()
	{
		for (int i = 0; i < (int)Button_Type.BT_Max; ++i)
		{
            if (m_allButtons[i] != null)
            {
                // Registering with the index makes OnTriggerButton receive the tab number.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
            }
		}
	    if (m_closeButton != null)
		{
			UIEventListener.Get(m_closeButton).onClick += OnTriggerCloseButton;
        }
		if (m_mingren != null)
		{
			UIEventListener.Get(m_mingren).onClick += OnTriggerMingRenButton;
		}
		if (m_duihuan != null)
		{
			UIEventListener.Get(m_duihuan).onClick += OnTriggerDuiHuanButton;
		}
	}
	#endregion

	#region OnDestroy
	private void OnDestroy()
	{
		for (int i = 0; i < (int)Button_Type.BT_Max; ++i)
		{
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
            }
		}

		if (m_closeButton != null)
		{
			UIEventListener.Get(m_closeButton).onClick -= OnTriggerCloseButton;
        }
		if (m_mingren != null)
		{
			UIEventListener.Get(m_mingren).onClick -= OnTriggerMingRenButton;
		}
		if (m_duihuan != null)
		{
			UIEventListener.Get(m_duihuan).onClick -= OnTriggerDuiHuanButton;
		}
		// Unregisters so the UI manager does not keep a destroyed panel.
		IcCommonUIManager.Instance.RankingPanelManage = null;
	}
	#endregion

	#region OnTriggerButton
    void OnTriggerButton(GameObject go, int index)
	{
		if (m_currentIndex == index)
		{
			return ;
		}
		m_currentIndex = index;
        // The title key is built from the index; tab 3, for example, reads "FormatRankName_3".
        m_lableHand.text = Language.Get(string.Format("FormatRankName_{0}", index));
		for (var i = 0; i < (int)Button_Type.BT_Max; ++i)
		{
            if (m_allButtonBgs[i] != null)
            {
				if (i == index)
				{
					m_allButtonBgs[i].spriteName = m_selButtonBg;
					m_allButtonBgs[i].cachedTransform.localScale = m_selButtonScale;
					m_allButtonBgs[i].cachedTransform.localPosition = m_selButtonPos;
				}
				else
				{
					m_allButtonBgs[i].spriteName = m_normalButtonBg;
					m_allButtonBgs[i].cachedTransform.localScale = m_normalButtonScale;
					m_allButtonBgs[i].cachedTransform.localPosition = m_normalButtonPos;
				}
            }
		}
		Button_Type eButtonType = (Button_Type)index;
        switch (eButtonType)
        {
		    case Button_Type.BT_LvlRank:
            {
                CGameWorld.GetApp().LookPaiHang(PAIHANG_LVL);
                break;
			}
            case Button_Type.BT_ZhanLiRank:
            {
                CGameWorld.GetApp().LookPaiHang(PAIHANG_ZHANLI);
                break;
			}
            case Button_Type.BT_JingJiRank:
            {
                CGameWorld.GetApp().LookPaiHang(PAIHANG_PVP);
                break;
			}
            case Button_Type.BT_ShiLianRank:
            {
                CGameWorld.GetApp().LookPaiHang(PAIHANG_SHILIAN);
                break;
			}
            case Button_Type.BT_GongHuiRank:
            {
                // The guild tab requests data from the guild data manager instead of LookPaiHang.
                CGameWorld.GetGuildDataManage().LookAllGuilds(string.Empty, 0, LOOK_PAIHANG_MAX);
                break;
			}
			case Button_Type.BT_ShengDianRank:
			{
				CGameWorld.GetApp().LookPaiHang(PAIHANG_SHENGDIAN);
				break;
			}
			case Button_Type.BT_GuoZhanRank:
			{
				// Both cross tabs send -74. The first argument is 1 for tab 6 and 0 for tab 7.
				CGameWorld.GetPkDataManage().SendUpdateCanPKPlayer(1, -74);
				break;
			}
			case Button_Type.BT_KuaFuRank:
			{
				CGameWorld.GetPkDataManage().SendUpdateCanPKPlayer(0, -74);
				break;
            }
			// Any index without a case clears the list and shows a please-wait message.
			default:
			{
				ClearAllRank();
                IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                break;
			}
		}
	}
	#endregion
	private void OnTriggerMingRenButton(GameObject go)
	{
		// Resetting the current tab lets the previously selected tab send its request again after
		// this list is shown.
		m_currentIndex = -1;
		CGameWorld.GetPkDataManage().SendUpdateCanPKPlayer(1, -73);
	}

	private void OnTriggerDuiHuanButton(GameObject go)
	{
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ShopRongYu;
		IcCommonUIManager.Instance.DeleteWindow("rankingpanel");
		IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
	}

	#region OnTriggerCloseButton
	private void OnTriggerCloseButton(GameObject go)
	{
		IcCommonUIManager.Instance.DeleteWindow("rankingpanel");
		Button_Type eButtonType = (Button_Type)m_iOldRankIndex;
		// The map window is hidden first, and each case then shows the window to return to. For
		// example, a panel opened on the arena tab returns to the activity panel with the arena
		// target set.
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		switch (eButtonType)
		{
			case Button_Type.BT_JingJiRank:
			{
				IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
				break;
			}
			case Button_Type.BT_ShiLianRank:
			{
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityShiLian;
				IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
				break;
			}
			case Button_Type.BT_GongHuiRank:
			{
				// The guild tab returns to the guild panel and its background if that window
				// exists, and to the map otherwise.
				if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
				{
                    IcCommonUIManager.Instance.SetWindow("myguildpanel", true);
					IcCommonUIManager.Instance.SetGameBackground(1f, true);
				}
				else
				{
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
				}
				break;
			}
			case Button_Type.BT_ShengDianRank:
			{
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Challenge;
				IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
				break;
			}
			default:
			{
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                break;
			}
		}
	}
	#endregion
	#region unity function
	void Start()
	{
		InitButtons();

		// ShowRankIndex lets another screen choose the opening tab. It is reset to -1, so a later
		// opening without a request defaults to the level tab.
		m_iOldRankIndex = CGameWorld.GetArenaDataManage().ShowRankIndex;
		if (m_iOldRankIndex >= 0 && m_iOldRankIndex < (int)Button_Type.BT_Max)
		{
			CGameWorld.GetArenaDataManage().ShowRankIndex = -1;
            if (m_allButtons[m_iOldRankIndex] != null)
            {
				OnTriggerButton(m_allButtons[m_iOldRankIndex], m_iOldRankIndex);
            }
		}
		else
		{
			m_iOldRankIndex = (int)Button_Type.BT_LvlRank;
            if (m_allButtons[(int)Button_Type.BT_LvlRank] != null)
            {
				OnTriggerButton(m_allButtons[(int)Button_Type.BT_LvlRank], (int)Button_Type.BT_LvlRank);
            }
		}
		IcCommonUIManager.Instance.RankingPanelManage = this;
	}
	#endregion	

	#region UpdateRank
	public void UpdateRank(int iIndex, int iMyRank, List<CRankData> pList)
	{
		ClearAllRank();
		// For example, iMyRank 350 shows FormatMyRank with 350, while 12000 shows FormatRankOut
		// with 10000.
		if (iMyRank <= LUOJI_PAIHANG_MAX)
		{
			m_myRank.text = string.Format(Language.Get("FormatMyRank"), iMyRank);
		}
		else
		{
			m_myRank.text = string.Format(Language.Get("FormatRankOut"), LUOJI_PAIHANG_MAX);
		}
		int iCount = pList.Count;
		if (iCount < 1)
		{
			return ;
		}
		// Only the first 10 entries are drawn. A null entry is skipped but still uses up its
		// position, so the rank numbers match list positions.
		if (iCount > LOOK_PAIHANG_MAX)
		{
			iCount = LOOK_PAIHANG_MAX;
		}
		CRankData pRank = null;
		for (int i = 0; i < iCount; ++i)
		{
			pRank = pList[i];
			if (pRank != null)
			{
				GameObject temp = NGUITools.AddChild(m_allRanks, m_TemplateItem);
				IcRankItem icRankItem = temp.GetComponent<IcRankItem>();
				// A template without IcRankItem stops building the list, and Reposition is then
				// not reached.
				if (icRankItem == null)
				{
                    IcLog.LogError("IcRankItem component can not be found in the template.");
					return ;
				}

                icRankItem.UpdateInfo(iIndex, pRank, i);
			}
		}
		m_allRanks.GetComponent<UIGrid>().Reposition();
	}

	public void UpdateRankKuaGuoKuaFu(int iIndex, int type, int iMyRank, List<stPkData> allPkJiangs)
	{
		ClearKuaGuoKuaFu();
		// The cross layout uses m_myRankGuoJia. Its x position is -260 for a rank and -170 for the
		// out-of-ranking text.
		m_myRankGuoJia.gameObject.SetActive(true);
		
		if (iMyRank <= LUOJI_PAIHANG_MAX)
		{
			m_myRankGuoJia.text = string.Format(Language.Get("FormatMyRank"), iMyRank);
			m_myRankGuoJia.transform.localPosition = new Vector3(-260f, 235f, m_myRankGuoJia.transform.localPosition.z);
		}
		else
		{
			m_myRankGuoJia.text = string.Format(Language.Get("FormatRankOut"), LUOJI_PAIHANG_MAX);
			m_myRankGuoJia.transform.localPosition = new Vector3(-170f, 235f, m_myRankGuoJia.transform.localPosition.z);
		}

		int iCount = allPkJiangs.Count;
		if (iCount < 1)
		{
			return;
		}
		if (iCount > LOOK_PAIHANG_MAX)
		{
			iCount = LOOK_PAIHANG_MAX;
		}
		stPkData pRank = null;
		for (int i = 0; i < iCount; ++i)
		{
			pRank = allPkJiangs[i];
			if (pRank != null)
			{
				GameObject temp = NGUITools.AddChild(m_allRanks, m_TemplateItem);
				IcRankItem icRankItem = temp.GetComponent<IcRankItem>();
				if (icRankItem == null)
				{
					IcLog.LogError("IcRankItem component can not be found in the template.");
					return;
				}
				icRankItem.UpdateInfoKuaGuoFu(iIndex, type, pRank, i);
			}
		}
		m_allRanks.GetComponent<UIGrid>().Reposition();
	}

	#endregion

	#region SetGuildInfo
	public void SetGuildInfo()
	{
		if (null == m_allRanks || m_TemplateItem == null
             )
		{
			return ;
		}
        ClearAllRank();
		m_guildList = CGameWorld.GetGuildDataManage().GetGuildList();
		int iMyPaiHang = GetMyGuildPaiHang();
        if (iMyPaiHang > -1)
        {
            // Shows the 1-based position, so index 0 reads as 1.
            m_myRank.text = string.Format("我的公会排名：[00ffff]{0}", iMyPaiHang + 1);
        }
        else
        {
            // When the guild is not in the list, the out-of-ranking text uses LOOK_PAIHANG_MAX
            // (10), not the 10000 used by UpdateRank.
            m_myRank.text = string.Format(Language.Get("FormatRankOut"), LOOK_PAIHANG_MAX);
        }
        // Every returned guild is drawn; there is no LOOK_PAIHANG_MAX cap here.
        int iCount = m_guildList.Count;
		for (int i = 0; i < iCount; ++i)
		{
			GameObject temp = CUtil.AddChild(m_allRanks, m_TemplateItem);
			IcRankItem icRankItem = temp.GetComponent<IcRankItem>();
			if (icRankItem != null)
			{
				icRankItem.UpdateGuildInfo(m_guildList[i], i, iMyPaiHang);
			}
		}
		m_allRanks.GetComponent<UIGrid>().Reposition();
	}
	private int GetMyGuildPaiHang()
    {
		// Returns the list position whose guild id matches the player's guild, or -1 when none
		// matches.
		int iMyGuildId = CGameWorld.MainRole().m_iGuildId;
		int iCount = m_guildList.Count;
		for (int i = 0; i < iCount; ++i)
		{
			if (iMyGuildId == m_guildList[i].m_iDataId)
			{
				return i;
			}
		}
		return -1;
	}
	#endregion
	#region ClearAllRank
	/// <summary>
	/// Sets the normal layout: my-rank label on, hand shown, cross window hidden and the cross rank
	/// label disabled.
	/// </summary>
	private void ClearAllRank()
	{
        m_myRank.text = string.Empty;
        m_myRank.enabled = true;
		

		CUtil.DeleteAllChildren(m_allRanks);

        if (m_KuaGuoKuaFuWindown != null)
        {
            m_KuaGuoKuaFuWindown.SetActive(false);
        }

        if (m_Hand != null)
        {
            m_Hand.SetActive(true);
        }

		if (m_myRankGuoJia != null)
		{
			m_myRankGuoJia.enabled = false;
		}

	}

    /// <summary>
    /// Sets the cross layout, the reverse of ClearAllRank: cross window shown, my-rank label and
    /// hand off, and the cross rank label enabled.
    /// </summary>
    private void ClearKuaGuoKuaFu()
    {
        m_myRank.text = string.Empty;

        CUtil.DeleteAllChildren(m_allRanks);

        if (m_KuaGuoKuaFuWindown != null)
        {
            m_KuaGuoKuaFuWindown.SetActive(true);
        }
		m_myRank.enabled = false;
		if (m_Hand != null)
		{
			m_Hand.SetActive(false);
		}

		m_myRankGuoJia.enabled = true;
    }
    #endregion
}

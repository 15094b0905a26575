/*
 * Runs the player's guild panel. Awake requests the guild info and registers this instance on
 * IcCommonUIManager, so outside code can push data in through the public Update methods; OnDestroy
 * clears that registration. Start wires the button array, fills the name, flag and money labels,
 * then replays any pending gotoTarget as if its button had been clicked. Each button either opens
 * a second-level panel under m_levelTwoParent with the ZheZhao overlay turned on, or switches to
 * another window. Refresh calls for sub-panels are forwarded to their components, which are found
 * lazily among this object's children.
 */
using UnityEngine;

public class IcMyGuildPanelManage : MonoBehaviour 
{
	/// <summary>
	/// Each value is used three ways: as an index into m_allButtons, as the index passed to
	/// OnTriggerButtonEvent, and, for values below MAX_LEVEL_TWO_NUM, as an index into
	/// m_downOperateObjs.
	/// </summary>
	private enum ButtonType
	{
		BT_YongBing         = 0,    //佣兵
		BT_FuBen            = 1,    //副本


		BT_DuiHuan          = 2,		//兑换
		BT_JuanXian         = 3,   //捐献
		BT_LuanZhan         = 4,   //乱战
		BT_ChengYuan        = 5,   //成员
		BT_DuoCheng         = 6,   //夺城
		BT_PaiHang          = 7,    //排行
		BT_GongGao          = 8,    //公告
		BT_GuanLi			= 9,	//管理、退出
		BT_AddGold			= 10,	//加钱
		BT_AddGem			= 11,	//加宝石
		BT_AddJuanXian		= 12,	//加贡献
		BT_Close			= 13,	//关闭
        BT_Chat             = 14,    //帮派聊天 
        BT_ModifyGongGao = 15,  //修改公告

		BT_Max              = 16,
	}

	/// <summary>
	/// Matches BT_Max; InitButtons and OnDestroy loop over exactly this many slots of m_allButtons.
	/// </summary>
	private const int MAX_BUTTON_NUM = 16 ; 
	/// <summary>
	/// Size of m_downOperateObjs. ButtonType values 0 to 9 can own a second-level panel, and
	/// BT_ModifyGongGao reuses the BT_GongGao slot.
	/// </summary>
	private const int MAX_LEVEL_TWO_NUM = 10;
	[SerializeField]
	private GameObject m_levelTwoParent;
	[SerializeField]
	private GameObject m_zhezhao;

	[SerializeField]
	private GameObject m_guildJuanXianDetailPanel;

	[SerializeField]
	private UISprite m_zheZhaoBg;
	/// <summary>
	/// Write-only tint for the overlay sprite. SetZheZhao(true) resets it to black at 200/255
	/// alpha, so a custom alpha must be set after that call, as TriggerDuoChengButton does.
	/// </summary>
	public  Color ZheZhaoAlpha
	{
		set
		{
			if(m_zheZhaoBg != null)
			{
				m_zheZhaoBg.color = value;
			}
		}
	}

	/// <summary>
	/// Sends the guild info request and publishes this instance as MyGuildPanelManage; OnDestroy
	/// resets that reference to null.
	/// </summary>
	void Awake()
	{
		CGameWorld.GetGuildDataManage().LookMyGuild();
		IcCommonUIManager.Instance.MyGuildPanelManage = this;
	}
	void Start()
	{
		// Start reads indices 4 and 6 of m_allButtons without null checks. The atlas of the first
		// UISprite under button 4 goes to the UI data manager before InitButtons, which then
		// applies SetSpritesAtlas to the sprites of buttons 4 and 6.
		UIAtlas atlas = m_allButtons[4].GetComponentInChildren<UISprite>().atlas;
		CGameWorld.GetUIDataManager().SetAtlas(atlas);
		InitButtons();
		SetInfo();
		SetMoneyInfo();
		// The regulator is created after the first SetMoneyInfo and SetTip, so Update does no
		// refresh until Start has run.
		m_regulator = new IcRegulator(1.0f);
		SetTip();
        // 触发按钮
        InitTriggers();
	}

    private void InitTriggers()
    {
        // Replays a jump requested by another screen. For the guild FuBen, LuanZhan and DuoCheng
        // targets, the matching handler runs as if clicked, with the same ButtonType index the
        // listener would pass.
        EMaterialDefault gotoTarget = IcCommonUIManager.Instance.gotoTarget;
        switch (gotoTarget)
        {
            case EMaterialDefault.EMD_GuildFuBen:
                OnTriggerButtonEvent(m_allButtons[1], (int)ButtonType.BT_FuBen);
                break;
            case EMaterialDefault.EMD_Guild_LuanZhan:
                OnTriggerButtonEvent(m_allButtons[4], (int)ButtonType.BT_LuanZhan);
                break;
            case EMaterialDefault.EMD_Guild_DuoCheng:
                OnTriggerButtonEvent(m_allButtons[6], (int)ButtonType.BT_DuoCheng);
                break;

            default:
                break;
        }

        // Reset unconditionally, so the same jump does not repeat the next time this panel opens;
        // any other target value is cleared here as well.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    private void InitButtons()
	{
		// Each button registers with its own loop index through UIEventListener.Get(go, i), and
		// onClickIndex later hands that index to OnTriggerButtonEvent. Null slots are skipped.
		for(int i = 0 ; i < MAX_BUTTON_NUM ; ++i)
		{
			if(i != (int)ButtonType.BT_AddJuanXian)
			{
				if(m_allButtons[i] != null)
				{
					UIEventListener.Get(m_allButtons[i],i).onClickIndex += OnTriggerButtonEvent ;
				}
			}
		}

		CGameWorld.GetUIDataManager().SetSpritesAtlas( m_allButtons[4].GetComponentInChildren<UISprite>().gameObject , true);
		CGameWorld.GetUIDataManager().SetSpritesAtlas( m_allButtons[6].GetComponentInChildren<UISprite>().gameObject , true);

        // BT_AddJuanXian uses onPress instead, so its detail panel is visible only while the
        // button is held.
        UIEventListener.Get(m_allButtons[(int)ButtonType.BT_AddJuanXian], -1).onPress += TriggerJuanXianButton;
	}

    void OnDestroy()
    {
        // Mirrors InitButtons handler by handler, so these button objects no longer call into this
        // panel after it is destroyed.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (i != (int)ButtonType.BT_AddJuanXian)
            {
                if (m_allButtons[i] != null)
                {
                    UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButtonEvent;
                }
            }
        }
        UIEventListener.Get(m_allButtons[(int)ButtonType.BT_AddJuanXian], -1).onPress -= TriggerJuanXianButton;
        IcCommonUIManager.Instance.MyGuildPanelManage = null;
    }

    /// <summary>
    /// Every branch that opens a sub-panel calls SetZheZhao(true) before adding the panel under
    /// m_levelTwoParent. A null m_levelTwoParent makes all buttons inert.
    /// </summary>
    private void OnTriggerButtonEvent(GameObject go,int index)
	{
		if(m_levelTwoParent == null)
		{
			return ;
		}
		ButtonType type = (ButtonType)index;

		switch(type)
		{

			// Gated by IcOpActivityManager. When the mercenary UI is open this only calls
			// SendShowAllMecenary; the YongBing panel is not added here but by
			// UpdateShowYongBingPanel.
			case ButtonType.BT_YongBing:
			     {
					//雇佣兵
					if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EGuildMecenary))
					{
						IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
						return;
					}
	            	CGameWorld.GetGuildDataManage().SendShowAllMecenary();
			     }
				break;
			case ButtonType.BT_DuiHuan:
			    {
					if(m_downOperateObjs[index] != null)
					{
						// HeiShiType is set to the guild variant before the DuiHuan panel is
						// added.
						CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_Guild;
						SetZheZhao(true);
						CUtil.AddChild(m_levelTwoParent,m_downOperateObjs[index]);
					}
			    }
				break;
			case ButtonType.BT_FuBen:
			case ButtonType.BT_JuanXian:
	        case ButtonType.BT_ChengYuan:
			case ButtonType.BT_GongGao:
			    {
					if(m_downOperateObjs[index] != null)
					{
						SetZheZhao(true);
						CUtil.AddChild(m_levelTwoParent,m_downOperateObjs[index]);
					}
			    }
				break;
			case ButtonType.BT_LuanZhan:
				{
                   // Both BT_LuanZhan and BT_DuoCheng only push the TextPleaseWaitOpen message
                   // here, including when InitTriggers routes to them.
                   IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                    return;
				}
			case ButtonType.BT_DuoCheng:
				{
                    IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                    return;
				}
			case ButtonType.BT_PaiHang:
				// Sets rank index 4, then hides this window (SetWindow false, not deleted) and
				// shows the ranking panel.
				CGameWorld.GetArenaDataManage().ShowRankIndex = 4;
				IcCommonUIManager.Instance.SetWindow("myguildpanel", false);
				IcCommonUIManager.Instance.ShowWindow("rankingpanel", EWindowOpenType.EWT_None, false);
				break;
			case ButtonType.BT_GuanLi:
				{
                    // Guild rank 3 or above opens the GuanLi panel; any lower rank calls
                    // TuiChuGuild directly instead.
                    if (CGameWorld.MainRole().m_iGuildZhiWei >= 3)
					{
						if(m_downOperateObjs[index] != null)
						{
							SetZheZhao(true);
							CUtil.AddChild(m_levelTwoParent,m_downOperateObjs[index]);
						}
					} 
					else
					{
						CGameWorld.GetGuildDataManage().TuiChuGuild();
					}
				}
				break;
			case ButtonType.BT_AddGold:
				{
					IcCommonUIManager.Instance.ShowWindow("pointgold",EWindowOpenType.EWT_None,false);
				}
				break;
			case ButtonType.BT_AddGem:
				{
					if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
					{
						IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
						return;
					}
					// Unlike BT_PaiHang, this branch deletes the guild window before showing
					// shopEurope, and sets gotoTarget after that window is shown.
					IcCommonUIManager.Instance.DeleteWindow("myguildpanel");
					IcCommonUIManager.Instance.ShowWindow("shopEurope", EWindowOpenType.EWT_None, false);
					IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
				}
				break;
			// InitButtons does not register this index with onClickIndex; its press is handled by
			// TriggerJuanXianButton.
			case ButtonType.BT_AddJuanXian:
				{
				}
				break;
            case ButtonType.BT_Chat:
                {
                    // Hides rather than deletes this window, and sets closeType to ECT_GuildPanel
                    // alongside the guild chat target.
                    IcCommonUIManager.Instance.SetWindow("myguildpanel", false);
                    IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None, false);
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChatGuild;
                    CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_GuildPanel;
                }
                break;
            case ButtonType.BT_ModifyGongGao:
                {
                    // Reuses the BT_GongGao slot of m_downOperateObjs; gotoTarget is set to
                    // EMD_Guild_Gonggao before that panel is added.
                    if (m_downOperateObjs[(int)ButtonType.BT_GongGao] != null)
                    {
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Guild_Gonggao;
                        SetZheZhao(true);
                        CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[(int)ButtonType.BT_GongGao]);
                    }
                }
                break;
			default:
                {
                    // BT_Close is the only ButtonType below BT_Max without its own case. It and
                    // any other unmatched value delete this window and show the window named by
                    // GetMapType().
                    IcCommonUIManager.Instance.DeleteWindow("myguildpanel");
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                }
				break;
		}
	}

    private void TriggerJuanXianButton(GameObject go, bool isPress)
    {
        if (m_guildJuanXianDetailPanel != null)
        {
            // Follows the press state: the panel is shown while held and hidden on release.
            m_guildJuanXianDetailPanel.SetActive(isPress);
        }
    }
	/// <summary>
	/// Deactivating leaves the sprite colour as it is; activating always resets it to black at
	/// 200/255 (about 0.78) alpha.
	/// </summary>
	public void SetZheZhao(bool state)
	{
		if(m_zhezhao != null)
		{
			m_zhezhao.SetActive(state);
			if(state == true)
			{
				ZheZhaoAlpha = new Color(0.0f, 0.0f, 0.0f, 200.0f/255.0f);
			}
		}
	}

	/// <summary>
	/// Filled in the inspector and indexed by ButtonType; indices 4 and 6 must hold buttons that
	/// have a UISprite child.
	/// </summary>
	[SerializeField]
	private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM] ; 

	/// <summary>
	/// Second-level panel objects indexed by ButtonType; a null entry makes its button do nothing.
	/// </summary>
	[SerializeField]
	private GameObject[] m_downOperateObjs = new GameObject[MAX_LEVEL_TWO_NUM] ; 

	#region Info 面板

	[SerializeField]
	private UILabel m_guildName;
	string GuildName
	{
		set
		{
			if(m_guildName != null)
			{
				m_guildName.text = value;
			}
		}
	}

	[SerializeField]
	private UILabel m_guildLvl;
	string GuildLvl
	{
		set
		{
			if(m_guildLvl != null)
			{
				m_guildLvl.text = value;
			}
		}
	}

	[SerializeField]
	private UILabel m_guildGonggao;
	string GuildGongGao
	{
		set
		{
			if(m_guildGonggao != null)
			{
				m_guildGonggao.text = value;
			}
		}
	}

	[SerializeField]
	private UISprite m_guildFlag;
	string GuildFlag
	{
		set
		{
			if(m_guildFlag != null)
			{
				m_guildFlag.spriteName = value;

                // Called after the sprite name changes, so the widget is resized to the new
                // sprite's own size.
                m_guildFlag.MakePixelPerfect();
			}
		}
	}

	[SerializeField]
	private UILabel m_guildExp;
	string GuildExp
	{
		set
		{
			if(m_guildExp != null)
			{
				m_guildExp.text = value;
			}
		}
	}

	[SerializeField]
	private UISlider m_guildSlider;
	float GuildSlider
	{
		set
		{
			if(m_guildSlider != null)
			{
				m_guildSlider.sliderValue = value;
			}
		}
	}

	[SerializeField]
	private UISprite m_guildGuanLiOrTuiChu;
	string GuildGuanLiOrTuiChu
	{
		set
		{
			if(m_guildGuanLiOrTuiChu != null)
			{
				m_guildGuanLiOrTuiChu.spriteName = value;
			}
		}
	}

	private int m_guildId;
	private stGuildData m_guildData;
    /// <summary>
    /// Needs a guild id of 1 or more; otherwise the name, flag, GuanLi sprite and ModifyGongGao
    /// button are left untouched.
    /// </summary>
    public void SetInfo()
	{
        IcPlayer role = CGameWorld.MainRole();
		m_guildId = CGameWorld.MainRole().m_iGuildId;

		if(m_guildId < 1)
		{
			return ;
		}
		GuildName = role.guildName;
		GuildFlag = GetGuildFlag(role.m_iGuildQiZhi);

		// Only guild rank 3 gets the first sprite and a visible ModifyGongGao button; every other
		// rank gets the second sprite and the button hidden.
		GuildGuanLiOrTuiChu = role.m_iGuildZhiWei == 3 ? "icon_012":"icon_015";

		//判断是否是会长
		if(m_allButtons[(int)ButtonType.BT_ModifyGongGao] != null)
		{
            m_allButtons[(int)ButtonType.BT_ModifyGongGao].SetActive(role.m_iGuildZhiWei == 3 ? true : false);
		}
	}

	/// <summary>
	/// Maps flag 0, 1 and 2 to the sprite names "5", "4" and "3"; 3 and any other value, negatives
	/// included, give "2".
	/// </summary>
	private string GetGuildFlag(int flag)
	{
		string str = string.Empty;

		switch(flag)
		{
			case 0:
				str = "5";
				break;
			case 1:
				str = "4";
				break;
			case 2:
				str = "3";
				break;
			case 3:
			default:
				str = "2";
				break;
		}

		return str;
	}
	/// <summary>
	/// 收到ＣＧ过来的帮派信息
	/// </summary>
	/// <param name="pData">P data.</param>
	public void UpdateInfo(stMyGuildData pData)
	{
		// Level comes from m_iAttrs[0] and exp from m_iAttrs[2]. When GetLevelGuildExe returns 0
		// or less, the exp label and slider keep their old values and no division by zero occurs.
		// Example: level 3 with exp 150 and a need of 600 shows "Lv.3", "150/600" and a slider
		// value of 0.25.
		if(pData == null)
		{
			return ;
		}

		int iLvl = pData.m_iAttrs[0];
		GuildLvl = string.Format("Lv.{0}", iLvl);
		
		int iExp = pData.m_iAttrs[2];
		int iExpNeed = CGameWorld.GetGuildDataManage().GetLevelGuildExe(iLvl);
		if(iExpNeed > 0)
		{
			GuildExp = string.Format("{0}/{1}", iExp, iExpNeed);
			GuildSlider = iExp/((float)iExpNeed);
		}

		GuildGongGao = pData.m_iGongGao;
	}

	/// <summary>
	/// 升级成功以后CG过来的帮派数据
	/// </summary>
	/// <param name="iLvl">I lvl.</param>
	/// <param name="iExp">I exp.</param>
	private void UpdateInfo(int iLvl, int iExp)
	{
		// Same level and exp display as the public overload, without touching the notice text.
		GuildLvl = string.Format("Lv.{0}", iLvl);
		
		int iExpNeed = CGameWorld.GetGuildDataManage().GetLevelGuildExe(iLvl);
		if(iExpNeed > 0)
		{
			GuildExp = string.Format("{0}/{1}", iExp, iExpNeed);
			GuildSlider = iExp/((float)iExpNeed);
		}
	}
	#endregion

	#region Money 面板

	private IcRegulator m_regulator;
	void Update()
	{
		// Refreshes money and the GuanLi tip whenever the regulator created in Start with 1.0f
		// reports ready; the null check keeps this idle until Start has run.
		if(m_regulator != null && m_regulator.IsReady())
		{
			SetMoneyInfo();
			SetTip();
		}
	}

	[SerializeField]
	private UILabel m_roleGold;
	string RoleGold
	{
		set
		{
			if(m_roleGold != null)
			{
				m_roleGold.text = value;
			}
		}
	}
		
	[SerializeField]
	private UILabel m_rolgGem;
	string RoleGem
	{
		set
		{
			if(m_rolgGem != null)
			{
				m_rolgGem.text = value;
			}
		}
	}

	[SerializeField]
	private UILabel m_roleJuanXian;
	string RoleJuanXian
	{
		set
		{
			if(m_roleJuanXian != null)
			{
				m_roleJuanXian.text = value;
			}
		}
	}

	private void SetMoneyInfo()
	{
        // All three values pass through CRoleDefine.GetUnitByNum before display. Gem comes from
        // GetVipMoney; gold and contribution come from saved attributes.
        RoleGold = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttrEnum.EPSAE_Gold));
        RoleGem = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetVipMoney());
        RoleJuanXian = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttrEnum.EPSAE_Guild_Exe));
	}
	#endregion

	#region 管理界面

	private IcGuildGuanLiUI m_guildGuanliUI;
	private IcGuildGuanLiUI GuildGUanLIUI
	{
		get
		{
			if(m_guildGuanliUI == null)
			{
				// Lazy lookup, shared by the other sub-panel getters. GetComponentInChildren
				// without arguments finds components only on active objects, so the getter returns
				// null until the sub-panel has been added. Once found the component is cached; a
				// destroyed component compares equal to null and triggers a fresh search.
				m_guildGuanliUI = GetComponentInChildren<IcGuildGuanLiUI>();
			}

				return m_guildGuanliUI;
		}
	}

	public void UpdateRequestList()
	{
		// Each forwarding method returns quietly when its sub-panel is not currently present.
		if(GuildGUanLIUI == null)
		{
			return ;
		}

		GuildGUanLIUI.UpdateRequestList();
	}

	public void UpdateRequestFormAllowOrRefuse(int iDataId)
	{
		if(GuildGUanLIUI == null)
		{
			return ;
		}
		
		GuildGUanLIUI.UpdateRequestFormAllowOrRefuse(iDataId);
	}

	public void UpdateXuanYan()
	{
		if(GuildGUanLIUI == null)
		{
			return ;
		}
		
		GuildGUanLIUI.UpdateXuanYan();
		//发送消息请求帮派信息，实时显示增加的公会经验
		CGameWorld.GetGuildDataManage().LookMyGuild();
	}
	#endregion

	#region 成员界面

	private IcGuildChengYuanUI m_guildChengyuanUI;
	private IcGuildChengYuanUI GuildChengYuanUI
	{
		get
		{
			if(m_guildChengyuanUI == null)
			{
				m_guildChengyuanUI = GetComponentInChildren<IcGuildChengYuanUI>();
			}
			return m_guildChengyuanUI;
		}
	}

	public void UpdateMemberList()
	{
		if(GuildChengYuanUI == null)
		{
			return;
		}

		GuildChengYuanUI.UpdateAllMemberList();
	}

	public void UpdateOperateMemberList()
	{
		if(GuildChengYuanUI == null)
		{
			return;
		}
		//刷新数据列表
		CGameWorld.GetGuildDataManage().LookAllMember();
		//设置操作栏为不无效
		GuildChengYuanUI.OperatePartEnable = false;
	}

	#endregion

	#region 捐献界面

	private IcGuildJuanXianUI m_guildJuanXianUI;
	private IcGuildJuanXianUI GuildJuanXianUI
	{
		get
		{
			if(m_guildJuanXianUI == null)
			{
				m_guildJuanXianUI = GetComponentInChildren<IcGuildJuanXianUI>();
			}
			return m_guildJuanXianUI;
		}
	}

	public void UpdateJuanXianInfo(int iLvl, int iExp)
	{
		if(GuildJuanXianUI == null)
		{
			return;
		}
		
		GuildJuanXianUI.UpdateJuanXianInfo(iLvl, iExp);
		//发送消息请求帮派信息，实时显示增加的公会经验
		CGameWorld.GetGuildDataManage().LookMyGuild();
	}

	#endregion

	#region 公告界面

	private IcGuildGongGaoUI m_guildGongGaoUI;
	private IcGuildGongGaoUI GuildGongGaoUI
	{
		get
		{
			if(m_guildGongGaoUI == null)
			{
				m_guildGongGaoUI = GetComponentInChildren<IcGuildGongGaoUI>();
			}
			return m_guildGongGaoUI;
		}
	}

	public void UpdateGongGaoInfo()
	{
		if(GuildGongGaoUI == null)
		{
			return;
		}

		GuildGongGaoUI.UpdateGongGao();
	}

	public void UpdateRiZhiInfo(string str)
	{
		if(GuildGongGaoUI == null)
		{
			return;
		}
		
		GuildGongGaoUI.UpdateRiZhi(str);
	}
	#endregion

	#region 佣兵界面

	private IcGuildYongBingUI m_guildYongBingUI;
	private IcGuildYongBingUI GuildYongBingUI
	{
		get
		{
			if(m_guildYongBingUI == null)
			{
				m_guildYongBingUI = GetComponentInChildren<IcGuildYongBingUI>();
			}
			return m_guildYongBingUI;
		}
	}

	public void UpdateShowYongBingPanel()
	{
		// Adds the YongBing panel, which the BT_YongBing click itself does not add, using the same
		// overlay-then-add order as the click handler.
		if(m_downOperateObjs[(int)ButtonType.BT_YongBing] != null)
		{
			SetZheZhao(true);
			CUtil.AddChild(m_levelTwoParent,m_downOperateObjs[(int)ButtonType.BT_YongBing]);
		}
	}

	public void SelYongBingList()
	{
		if(GuildYongBingUI != null)
		{
			GuildYongBingUI.SelYongBingList();
		}
	}

	public void SelServantAddYongBing(IcRole role)
	{
		// The role's m_iDataId rides along as the message box argument. OK calls SendAddMecenary
		// with it; Cancel has no callback.
		IcMessageBox.ShowMessage(Language.Get("TextSendMercenaryTip"),Language.Get("OK"),Language.Get("Cancel"),SendAddMecenary,null, role.m_iDataId);
	}

	private void SendAddMecenary(object[] args)
	{
		// args[0] is the boxed int that SelServantAddYongBing passed.
		CGameWorld.GetGuildDataManage().SendAddMyMecenary((int)args[0]);
	}

	public void FinishAddYongBing()
	{
		if(GuildYongBingUI != null)
		{
			GuildYongBingUI.RefreshYongBingList();
		}
	}
	#endregion

	/// <summary>
	/// Same object[] callback shape as SendAddMecenary; opens the LuanZhan panel with the default
	/// overlay alpha.
	/// </summary>
	private void TriggerLuanZhanButton(object[] args)
	{
        if (m_downOperateObjs[(int)ButtonType.BT_LuanZhan] != null)
        {
            SetZheZhao(true);
            CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[(int)ButtonType.BT_LuanZhan]);
        }
	}
	private void TriggerDuoChengButton(object[] args)
	{
        if (m_downOperateObjs[(int)ButtonType.BT_DuoCheng] != null)
        {
            SetZheZhao(true);
            CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[(int)ButtonType.BT_DuoCheng]);
			// Applied after SetZheZhao(true), which would otherwise overwrite it, and lowers the
			// overlay to 100/255 (about 0.39) alpha.
			IcCommonUIManager.Instance.MyGuildPanelManage.ZheZhaoAlpha = new Color(0.0f, 0.0f, 0.0f, 100.0f/255.0f);
        }
	}

	#region 管理按钮tip

	[SerializeField]
	private UISprite m_guanliTip;
	private bool GuanLITipEnable
	{
		set
		{
			if(m_guanliTip != null)
			{
				m_guanliTip.enabled = value;
			}
		}
	}

	private void SetTip()
	{
		// The tip sprite shows only for guild rank 3, and only while IsHasGuildRequestMsg is true;
		// Update re-evaluates it on each regulator tick.
		if(CGameWorld.MainRole().m_iGuildZhiWei == 3)
		{
			GuanLITipEnable =CGameWorld.GetUIDataManager().IsHasGuildRequestMsg;
		}
		else
		{
			GuanLITipEnable = false;
		}
	}

	#endregion
}

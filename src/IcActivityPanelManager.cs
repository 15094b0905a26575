/*
 * Drives the activity window: four category tabs, each showing a fixed set of activity tiles, and
 * a single dispatcher that opens the chosen activity. A tab click or an incoming goto target sets
 * m_selIndex, switches the texture atlas and plays a staggered scale-in of that tab's tiles, then
 * TriggerActivityButtonEvent moves the highlight, swaps the tab panels and refreshes paging and
 * tile state. OnObjDelegate takes an activity number, checks the role's level, the server time
 * window and the daily counts, and then either attaches a sub-panel under m_activityParent or
 * changes map. Update repaints tile locks and glows every frame, and repaints the red-dot tips and
 * time-based glows each time the regulator reports ready. Sub-panel references kept here
 * (m_pNowParent, m_yuanZhengUI, m_shiLianUI, m_qiYuanUI) let outside callers push data into
 * whichever panel is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class IcActivityPanelManager : MonoBehaviour
{
	/// <summary>
	/// Tab indices, which are the values m_selIndex can hold; they also index m_selButtons,
	/// m_selPanels and m_activityAtlasList.
	/// </summary>
	private const int ACTIVITY_BUJI_HUODONG		= 0;		//补给活动
	private const int ACTIVITY_FUMO_ZHENGTU	= 1;		//副魔征途
	private const int ACTIVITY_HERO_SHILIAN	= 2;		//勇者试炼
	private const int ACTIVITY_JINJI_TUANZHAN	= 3;
	private const int ACTIVITY_MAX_NUM				= 4;		
	/// <summary>
	/// Activity numbers 0–15, a separate numbering from the tab indices. OnObjDelegate switches on
	/// them, and they index the 16-slot label and tip arrays; All_ACTIVITY_NUM is the exclusive
	/// upper bound.
	/// </summary>
	private const int TILI_ACTIVITY_NUM				= 0;		//领取体力
	private const int TIAOZHAN_ACTIVITY_NUM		= 1;		//挑战活动
	private const int HUSONG_ACTIVITY_NUM			= 2;		//商队护送
	private const int JINGJI_ACTIVITY_NUM			= 3;		//竞技场活动
	private const int FUMO_ACTIVITY_NUM				= 4;		//副魔征途
	private const int SHILIAN_ACTIVITY_NUM		= 5;		//勇者试炼
	private const int BAOXIANG_ACTIVITY_NUM		= 6;		//藏宝石窟
	private const int WUGONGMAINYI_ACTVITY_NUM= 7;
	private const int MOFAMIANYI_ACTIVITY_NUM	= 8;
	private const int HEROQIYUAN_ACTIVITY_NUM	= 9;
	private const int SHISILIANMENG_ACTIVITY_NUM	= 10;
	private const int YONGCHUANGLIANYU_ACTIVITY_NUM	= 11;
	private const int TEAM_ACTIVITY_NUM				= 12;
	private const int WORLDBOSS01_ACTIVITY_NUM		= 13;
	private const int WORLDBOSS02_ACTIVITY_NUM		= 14;
	private const int SHOUHU_NVSHEN					= 15;
	private const int All_ACTIVITY_NUM				= 16;	
 
	/// <summary>
	/// Number of tiles per tab. BUJI_ACTIVITY_COUNT also stands for the number of tabs: it is the
	/// required length of m_selButtons and the upper bound on m_selIndex.
	/// </summary>
	private const int BUJI_ACTIVITY_COUNT			  = 4;		//补给活动
	private const int FUMO_ACTIVITY_COUNT			  = 3;		//副魔征途
	private const int SHILIAN_ACTIVITY_COUNT		= 4;		//勇者试炼
	private const int TUANZHAN_ACTIVITY_COUNT   = 4;		//副本挑战
	/// <summary>
	/// Tiles per page. With BUJI_ACTIVITY_COUNT 4 and FUMO_ACTIVITY_COUNT 3, every tile fits on
	/// page 0, so SetPageButton hides both arrows for those tabs.
	/// </summary>
	private const int MAX_COUNT_PAGE		        = 4;		//每页数量限制

	private GameObject			m_fumoPrefab				= null;		//副魔征途
	private GameObject			m_jinJiChangPrefab			= null;		//竞技场活动
	private GameObject			m_shiLianPrefab				= null;		//勇者试炼
	private GameObject			m_teamPrefab				= null;
	private GameObject			m_yuanZhengPrefab			    = null;
	private GameObject			m_lueduoPrefab				= null;
	private GameObject			m_shouhuNvshenPrefab		= null;
	private GameObject			m_qiYuanPrefab				    = null;
	private GameObject			m_mianyiPrefab				= null;
	private GameObject      m_challengePrefab           = null;   //挑战

	/// <summary>
	/// Index of the current tab. Each OnTrigger* handler writes it before calling
	/// TriggerActivityButtonEvent, and TriggerChangeButton and SetPageButton read it.
	/// </summary>
	private int					m_selIndex					= 0;		//默认从补给活动开始

	[SerializeField]
	private GameObject			m_closeButton				    = null;		//活动界面关闭按钮

	[SerializeField]
	private	UISprite[]			m_activityAtlasList		    = new UISprite[4];	//活动界面图集
	[SerializeField]
	private GameObject[]		m_selButtons				    = new GameObject[4];//活动界面选择按钮(补给活动,副魔征途,团队挑战,金鸡报晓)
	[SerializeField]
	private GameObject[]		m_selPanels					    = new GameObject[4];//活动界面转换大式数组
	/// <summary>
	/// Starts at -1 so that the first tab selection always passes the repeat guard in
	/// TriggerActivityButtonEvent. After that it holds the last tab that was actually applied.
	/// </summary>
	private int					    m_compareIndex				  = -1;		//防止重复点击
	[SerializeField]
	private UISprite			  m_selBg						      = null;	//导航栏背景
	[SerializeField]
	private UISprite			  m_selEffect					    = null;	//导航栏上的光
	[SerializeField]
	private GameObject			m_activityParent			    = null;	//临时关闭的界面父对象
	private GameObject			m_pNowParent				    = null;
	private IcMapSetting		m_mapSetting				    = null;		//重置次数

	[SerializeField]
	private UILabel[]		  	m_activityLimitLvls		= new UILabel[16];	//各个活动的等级限制取得label
	[SerializeField]
	private UILabel[]		  	m_activityConditions	= new UILabel[16];	//各个活动的触发条件label
	[SerializeField]
	private UILabel			  	m_shiLianTip				  = null;		//副魔征途小提示
	[SerializeField]
	private UILabel			  	m_huSongTip					  = null;		//活动小提示
	[SerializeField]
	private UILabel			  	m_baoXiangTip				  = null;		//宝箱小提示
	[SerializeField]
	private GameObject			m_leftButton				  = null;		//左翻页按钮
	[SerializeField]
	private GameObject			m_rightButton				  = null;		//右翻页按钮

	[SerializeField]
	private GameObject[]		m_buJiActivitys				= new GameObject[4];	//补给活动
	[SerializeField]
	private GameObject[]		m_fuMoActivitys				= new GameObject[3];	//副魔征途
	[SerializeField]
	private GameObject[]		m_shiLianActivitys		= new GameObject[4];	//勇者试炼
	[SerializeField]
	private GameObject[]		m_tuanZhanActivitys		= new GameObject[3];	//团战活动

	/// <summary>
	/// Size arguments passed to IcSelectedIdentificationUI.SetEffect by SetEffect.
	/// </summary>
	int							m_width						    = 418;
	int							m_height					    = 228;
	private int					m_page						      = 0;			//活动界面翻页

	[SerializeField]
	private UISprite[]			m_activityClassifyTips		= new UISprite[4];	//类tip
	[SerializeField]
	private UISprite[]		  	m_activityTips				= new UISprite[16];	//活动小tip
	[SerializeField]
	private GameObject			m_effectPrefab				= null;		//引导界面的特效
	/// <summary>
	/// Built in Start with 1.0f. Update calls SetTipN whenever IsReady returns true; while this is
	/// null, SetTipN is never reached from Update.
	/// </summary>
	private IcRegulator			m_unloadUnusedBossHP		= null;		//强制清理boss血条内存的时间轴

	private IcActivityYuanZhengUI	m_yuanZhengUI			      = null;
	private IcActivityHeroUI		m_shiLianUI				        = null;
	private IcActivityQiYuanUI		m_qiYuanUI				      = null;

	/// <summary>
	/// Cached lazily by GetChallengeUI from the most recently attached child panel.
	/// </summary>
	private IcChallengePanel m_pChallenge                     = null;

	/// <summary>
	/// Opens an activity wait state and registers EndWait as its callback, so closing the whole
	/// panel is what happens when the wait ends through that callback.
	/// </summary>
	public void BeginWait()
	{
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeActivity, new IcWaitConnect.EndWait(EndWait));
	}

	public void CloseWait()
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeActivity);
	}

	/// <summary>
	/// Callback handed to WaitStart; it closes the panel instead of leaving the window open on an
	/// unfinished request.
	/// </summary>
	private void EndWait()
	{
		ClosePanel();
	}

	/// <summary>
	/// Deletes the "activitypanel" window and restores the window for the current map type.
	/// RunToNpc and EndWait both take this path; the close button uses a different one.
	/// </summary>
	private void ClosePanel()
	{
		IcCommonUIManager.Instance.DeleteWindow("activitypanel");
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(),true);
	}

	/// <summary>
	/// Reply handler for the challenge request; the only thing it does is end the wait that
	/// BeginWait started.
	/// </summary>
	public void ReceTiaoZhan(CG_CmdPacket pPacket)
	{
		CloseWait();
	}

	/// <summary>
	/// Looks up IcActivityTiaoZhanUI among this object's children, so it has an effect only while
	/// the challenge sub-panel is attached.
	/// </summary>
	public void UpdateLueDuoList()
	{
		IcActivityTiaoZhanUI tiaozhanUI = this.GetComponentInChildren<IcActivityTiaoZhanUI>();
		if (tiaozhanUI != null)
		{
			tiaozhanUI.UpdateLueDuoList();
		}
	}

	public void TriggerActivityTiaoZhan(GameObject go)
	{
	}

	/// <summary>
	/// Startup order matters. The manager is registered first so other code can reach it, and the
	/// buttons are wired next. The early return skips the goto handling, the onRole subscription,
	/// the tip setup and the regulator whenever the inspector array has the wrong length.
	/// </summary>
	void Start () 
	{
		IcCommonUIManager.Instance.ActivityManage = this;

		InitButtons();

		InitChangeButton();
		// InitButtons already ignores a wrong-length array; this check also stops InitTrigger from
		// indexing m_selButtons[0..3].
		if (m_selButtons.Length != BUJI_ACTIVITY_COUNT)
		{
			return;
		}

		//goto activity trigger event
		InitTrigger( );

		// Routes the UI manager's onRole event into the same dispatcher, with an activity number
		// and a prefab. OnDestroy removes the handler again.
		IcCommonUIManager.Instance.onRole += OnObjDelegate;

		SetTip();

		SetTipN();

		// Created last. Until this line runs, Update skips SetTipN and only repaints tile states.
		m_unloadUnusedBossHP = new IcRegulator(1.0f);
	}

	/// <summary>
	/// Undoes the registrations made in Start. Removing a delegate that was never added is
	/// harmless, so this also works after Start returned early.
	/// </summary>
	void OnDestroy()
	{
		IcCommonUIManager.Instance.onRole -= OnObjDelegate;
		IcCommonUIManager.Instance.ActivityManage = null;
	}

	/// <summary>
	/// Picks the opening tab, and sometimes opens an activity straight away, from
	/// IcCommonUIManager.gotoTarget. Each case switches the tab first, because OnObjDelegate
	/// attaches its panel under m_activityParent but does not touch tabs. Any unlisted target falls
	/// back to the first tab.
	/// </summary>
	private void InitTrigger( )
	{
		bool needToInitTrigger = true;
		// Opening an activity here still goes through OnObjDelegate's CanClick, level, time and
		// count checks, so the tab can switch while no sub-panel opens.
		switch (IcCommonUIManager.Instance.gotoTarget)
		{
		case EMaterialDefault.EMD_ActivityHuSong:				//切换到活动
			{
				OnTriggerBuJiActivity(m_selButtons[0]);
            }
			break;
		case EMaterialDefault.EMD_Task:							//切换到副魔征途
			{
				OnTriggerFuMoActivity(m_selButtons[1]);
				OnObjDelegate(FUMO_ACTIVITY_NUM,m_fumoPrefab);
			}
			break;
		case EMaterialDefault.EMD_ActivityTiaoZhan:				//切换到主线挑战
			{
				OnTriggerBuJiActivity(m_selButtons[0]);
				OnObjDelegate(TIAOZHAN_ACTIVITY_NUM,m_lueduoPrefab);
			}
			break;
		case EMaterialDefault.EMD_JinjiChang:					//切换到竞技场
			{
				OnTriggerTuanZhanActivity(m_selButtons[3]);
				OnObjDelegate(JINGJI_ACTIVITY_NUM,m_jinJiChangPrefab);
			}
			break;
		case EMaterialDefault.EMD_ActivityShiLian:				//切换到试炼
			{
				OnTriggerFuMoActivity(m_selButtons[1]);
				OnObjDelegate(SHILIAN_ACTIVITY_NUM,m_shiLianPrefab);
			}
			break;
		case EMaterialDefault.EMD_Team:							//切换到团队
			{
				OnTriggerTuanZhanActivity(m_selButtons[3]);
				OnObjDelegate(TEAM_ACTIVITY_NUM,m_teamPrefab);
			}
			break;
		case EMaterialDefault.EMD_WorldBoss:                //世界BOSS
			{
				OnTriggerTuanZhanActivity(m_selButtons[3]);

			}
			break;
		case EMaterialDefault.EMD_YuanZhengAward:				//切换到远征
			{
				OnTriggerFuMoActivity(m_selButtons[1]);
				OnObjDelegate(YONGCHUANGLIANYU_ACTIVITY_NUM,m_yuanZhengPrefab);
				needToInitTrigger = false;
			}
			break;
		// The award targets and EMD_YuanZhengAward clear needToInitTrigger, so gotoTarget keeps
		// its value after this method; every other case resets it to EMD_None.
		case EMaterialDefault.EMD_LueDuoAward_OK:				//切换到掠夺胜利
		case EMaterialDefault.EMD_LueDuoAward_FAIL:				//切换到掠夺失败
			{
				OnTriggerBuJiActivity(m_selButtons[0]);
				OnObjDelegate(TIAOZHAN_ACTIVITY_NUM,m_lueduoPrefab);
				needToInitTrigger = false;
			}
			break;
		// Chooses between the two hero-trial activities by the server's weekday, with DayOfWeek
		// converted to 0 = Sunday through 6 = Saturday. Sunday, Monday, Wednesday and Friday give
		// WUGONGMAINYI; Tuesday, Thursday and Saturday give MOFAMIANYI. This split matches the day
		// checks inside OnObjDelegate.
		case EMaterialDefault.EMD_HeroShiLian:                  //黄金城免疫
			{
				OnTriggerHeroShiLianActivity(m_selButtons[2]);
				DateTime m_datetime = CGameWorld.GetApp().GetServerTime();
				int tag = System.Convert.ToInt32(m_datetime.DayOfWeek);
				if(tag ==0 || tag==1 || tag==3 || tag==5)
				{
					OnObjDelegate(WUGONGMAINYI_ACTVITY_NUM,null);
				}
				else
				{
					OnObjDelegate(MOFAMIANYI_ACTIVITY_NUM,null);
				}
			}
			break;
		case EMaterialDefault.EMD_YongChuangLianYu:            //永创莲域
			{
				OnTriggerFuMoActivity(m_selButtons[1]);
				OnObjDelegate(YONGCHUANGLIANYU_ACTIVITY_NUM,m_yuanZhengPrefab);
			}
			break;
		case EMaterialDefault.EMD_ShouHuNvShen:					//守护女神
			{
				OnTriggerFuMoActivity(m_selButtons[1]);
				OnObjDelegate(SHOUHU_NVSHEN,m_shouhuNvshenPrefab);
			}
			break;
		case EMaterialDefault.EMD_HeroQiYuan:					//英雄奇缘
			{
				OnTriggerHeroShiLianActivity(m_selButtons[2]);
				OnObjDelegate(HEROQIYUAN_ACTIVITY_NUM,m_qiYuanPrefab);
			}
			break;
		// Takes its prefab from the fourth hero tab tile's IcTriggerButtonEvent, so
		// m_shiLianActivitys must have at least four entries and that tile must carry the
		// component.
		case EMaterialDefault.EMD_Challenge:                   //勇者试炼
        {
            OnTriggerHeroShiLianActivity(m_selButtons[2]);
            IcTriggerButtonEvent temp = m_shiLianActivitys[3].GetComponent<IcTriggerButtonEvent>();
            OnObjDelegate(SHISILIANMENG_ACTIVITY_NUM, temp.GetPrefab());
        }
        break;
		default:
			{
				OnTriggerBuJiActivity(m_selButtons[0]);
			}
			break;
		}
		// Clearing the target afterwards means that reopening the window lands on the default tab
		// rather than repeating the jump.
		if (needToInitTrigger)
		{
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
		}
	}

	/// <summary>
	/// Binds the four tab buttons and the close button through NGUI's UIEventListener. Assigning
	/// onClick replaces any earlier handler, so calling this again does not stack handlers.
	/// </summary>
	private void InitButtons()
	{
		if (m_selButtons.Length != BUJI_ACTIVITY_COUNT)
		{
			return;
		}

		if (m_selButtons[0] != null)//优惠活动按钮初始化
		{
			UIEventListener.Get(m_selButtons[0]).onClick = OnTriggerBuJiActivity;
		}

		if (m_selButtons[1] != null)
		{
			UIEventListener.Get(m_selButtons[1]).onClick = OnTriggerFuMoActivity;
		}

		if (m_selButtons[2] != null)
		{
			UIEventListener.Get(m_selButtons[2]).onClick = OnTriggerHeroShiLianActivity;
		}

		if (m_selButtons[3] != null)
		{
			UIEventListener.Get(m_selButtons[3]).onClick = OnTriggerTuanZhanActivity;
		}

		if (m_closeButton != null)
		{
			UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
		}
	}

	/// <summary>
	/// Each of the four tab handlers follows the same three steps: set m_selIndex, switch the
	/// global atlas to that tab's atlas, then apply the selection. The tween coroutine starts even
	/// when TriggerActivityButtonEvent returns early for the same tab, so clicking the current tab
	/// again still replays the animation and locks the tabs for a second.
	/// </summary>
	private void OnTriggerBuJiActivity(GameObject go)
	{
		m_selIndex = 0;
		CGameWorld.GetUIDataManager().SetAtlas(m_activityAtlasList[m_selIndex].atlas);
		TriggerActivityButtonEvent(go);
		StartCoroutine(tweenActlist(m_buJiActivitys));
	}

	private void OnTriggerFuMoActivity(GameObject go)
	{
		m_selIndex = 1;
		CGameWorld.GetUIDataManager().SetAtlas(m_activityAtlasList[m_selIndex].atlas);
		TriggerActivityButtonEvent(go);
		StartCoroutine(tweenActlist(m_fuMoActivitys));
	}

	private void OnTriggerHeroShiLianActivity(GameObject go)
	{
		m_selIndex = 2;
		CGameWorld.GetUIDataManager().SetAtlas(m_activityAtlasList[m_selIndex].atlas);
		TriggerActivityButtonEvent(go);
		StartCoroutine(tweenActlist(m_shiLianActivitys));
	}

	private void OnTriggerTuanZhanActivity(GameObject go)
	{
		m_selIndex = 3;
		CGameWorld.GetUIDataManager().SetAtlas(m_activityAtlasList[m_selIndex].atlas);
		TriggerActivityButtonEvent(go);
		StartCoroutine(tweenActlist(m_tuanZhanActivitys));
	}


	/// <summary>
	/// Collapses each tile to a 0.001 vertical scale, then grows it back to 1 over 0.2 s with
	/// iTween, starting each tile 0.2 s after the previous one. For four tiles the last one starts
	/// at 0.6 s and finishes at 0.8 s, inside the one-second lock.
	/// </summary>
	IEnumerator tweenActlist(GameObject[] actlist)
	{
		for (int i=0; i<actlist.Length; i++) {
			actlist[i].transform.localScale = new Vector3(1,0.001f,1);
			iTween.ScaleTo(actlist[i],iTween.Hash("islocal",false,"y",1f,"time",0.2f,"easetype",iTween.EaseType.linear,"delay",0.2f*i));
		}
		//改变图标后要暂时不让点击
		for (int i=0; i<m_selButtons.Length; i++) {
			m_selButtons[i].GetComponent<BoxCollider>().enabled = false;
		}
		
		// The lock ends after a fixed second; the tween timings above are not checked.
		yield return new WaitForSeconds(1.0f);
		for (int i=0; i<m_selButtons.Length; i++) {
			m_selButtons[i].GetComponent<BoxCollider>().enabled = true;
		}
	}

	/// <summary>
	/// Applies a tab selection. It validates the index, moves the highlight sprite and the glow
	/// onto the clicked button, activates only the matching panel, resets paging to page 0, and
	/// repaints tile state.
	/// </summary>
	private void TriggerActivityButtonEvent(GameObject go)
	{
		if ((m_selIndex < 0) || (m_selIndex >= BUJI_ACTIVITY_COUNT))
		{
			return;
		}

		if (m_selBg == null || m_selEffect == null  )
		{
			return;
		}

		//防止重复点击
		if (m_compareIndex == m_selIndex)
		{
			return;
		}
		// Recorded before the panel loop. If a null panel ends the loop early, this tab still
		// counts as applied, and the paging and tile refresh below are skipped.
		m_compareIndex = m_selIndex;

		// Reparenting the highlight sprite and the glow under the clicked button makes them follow
		// it; the local offsets and scale place them relative to that button.
		m_selBg.cachedTransform.parent = go.transform;
		m_selBg.cachedTransform.localPosition = new Vector3(0,-64,0);
		m_selBg.cachedTransform.localScale = new Vector3(61,28,1);

		m_selEffect.cachedTransform.parent = go.transform;
		m_selEffect.cachedTransform.localPosition = new Vector3(2,-36,0);
		m_selEffect.enabled = true;

		// Activates the selected panel and deactivates the other three, changing only the panels
		// whose state differs. A null entry stops the loop where it is.
		for (int i = 0; i < BUJI_ACTIVITY_COUNT; i++)
		{
			if (m_selPanels[i] == null)
			{
				return;
			}
			if (i == m_selIndex)
			{
				if (!m_selPanels[i].activeSelf)
				{
					m_selPanels[i].SetActive(true);//活动界面被激活
				}
			}
			else
			{
				if ( m_selPanels[i].activeSelf)
				{
					 m_selPanels[i].SetActive(false);
				}
			}
		}

		// A tab switch always returns to the first page before the arrows are recalculated.
		m_page = 0;
		TriggerChangeButton();
		updateActState();
		ShowMainBtn();
	}

	/// <summary>
	/// Close path for the close button. It removes the window and takes it out of the UI data
	/// manager's shown panels, without the map-window restore that ClosePanel does.
	/// </summary>
	private void OnTriggerCloseButton(GameObject go)
	{
		IcCommonUIManager.Instance.DeleteWindow("activitypanel");				//删除活动界面窗口消息
		CGameWorld.GetUIDataManager().CloseShowPanel("activitypanel");//切换窗口从委托中删除掉
	}

	/// <summary>
	/// Central entry for opening an activity by number, reached from InitTrigger and onRole. Each
	/// case checks its own gates in order (level limit, weekday or time window, remaining daily
	/// count, plus task state for FUMO) and shows a message on the first one that fails. It then
	/// loads its prefab lazily into a cached field and attaches it, or changes map.
	/// </summary>
	private void OnObjDelegate(int index, GameObject obj)
	{
		// While CGameWorld.CanClick is false, the request is dropped with no message.
		if (!CGameWorld.CanClick)
		{
			return;
		}
		// Numbers outside 0–15 are rejected, which keeps the constant cases and array sizes
		// consistent.
		if ((index < 0) || (index >= All_ACTIVITY_NUM))
		{
			return;
		}
		 int conddition = 0;
         
		switch (index)
		{
			case TILI_ACTIVITY_NUM://领取体力
			 TakeTiLi();
			break;
			// The same pattern repeats in the cases below: compare the role's level with the panel
			// limit from the role manager, format the localized "open at level" text with that
			// limit, and only then load the prefab.
			case TIAOZHAN_ACTIVITY_NUM://挑战
				{
					conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityTiaoZhan);
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_TiaoZhan_Level"),conddition));
						return;
					}
					if (m_lueduoPrefab == null)
					{
						m_lueduoPrefab = (GameObject)Resources.Load("prefab/activity_tiaozhan");
					}
					AddNewChild(m_lueduoPrefab);
				}
				break;
			// Escort goes to a level-banded map rather than opening a panel. Online it saves fight
			// data and asks the server to change map; offline it changes map locally.
			case HUSONG_ACTIVITY_NUM://商队护送
				{
					int roleLevel = CGameWorld.MainRole().GetLevel();
					conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityHuSong);
					if (roleLevel < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HuSong_Level"), conddition));
						return;
					}

					// A remaining daily count of zero or less blocks entry with the no-escort
					// message.
					int num = CGameWorld.MainRole().GetDoEven(9,1);
					if (num <= 0)
					{
						Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoHuSong);
						return;
					}

					// Level bands: 40 and up gives 2122, 30–39 gives 2121, below 30 gives 2003.
					// Example: a level 35 role fails the first test and passes the second, so it
					// gets 2121.
					int mapId = 2003 ;
					if (roleLevel >= 40)
					{
						mapId = 2122;
					}
					else if (roleLevel >= 30)
					{
						mapId = 2121;
					}
					else
					{
						mapId = 2003;
					}

					if (CGameWorld.IsGameOnline())
					{
						IcCommonUIManager.Instance.SaveOldFightData(false);
						CGameWorld.GetSceneManager().ChangeToMapServer(mapId);
					}
					else
					{
						CGameWorld.GetSceneManager().ChangeToMap(mapId,false,false);
					}
				}
				break;
			case JINGJI_ACTIVITY_NUM://竞技场
				{
					conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_JinJiChang_Level"), conddition));
						return;
					}
					if (m_jinJiChangPrefab == null)
					{
						m_jinJiChangPrefab = (GameObject)Resources.Load("prefab/arenapanel");
					}
					AddNewChild(m_jinJiChangPrefab);
				}
				break;
			// The Fumo task has two paths. With an active Fumo task (m_id > 0), a finished task
			// must be awarded first and an unfinished one must be added, and either call returning
			// false aborts. With no active task, the daily count must be positive. The task panel
			// opens only after one of these succeeds.
			case FUMO_ACTIVITY_NUM://副魔征途
				{
					conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Task);
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Task_Level"), conddition));
						return;
					}

					// Indexed by the Fumo main-task type, so m_nowTasks must hold an entry in that
					// slot.
					IcTask task = CGameWorld.GetTaskManager().m_nowTasks[(int)EMainTaskType.EMTT_FuMo];
					if (task.m_id > 0)
					{
						if (task.CheckFinished())
						{
							if (!CGameWorld.GetTaskManager().AwardFuMoTask(task.m_id))
							{
								return;
							}
						}
						else if (!CGameWorld.GetTaskManager().AddFuMoTask(task.m_id))
						{
							return;
						}
					}
					else
					{
						int num = CGameWorld.MainRole().GetDoEven(8,3);
						if (num <= 0)
						{
							Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
							return;
						}
					}
					if (m_fumoPrefab == null)
					{
						m_fumoPrefab = (GameObject)Resources.Load("prefab/taskpanel");
					}
					AddNewChild(m_fumoPrefab);
				}
				break;
			case SHILIAN_ACTIVITY_NUM://勇者试炼
				{
					conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityShiLian);
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ShiLian_Level"), conddition));
						return;
					}
					if (m_shiLianPrefab == null)
					{
						m_shiLianPrefab = (GameObject)Resources.Load("prefab/activity_shilian");
					}
					AddNewChild(m_shiLianPrefab);
				}
				break;
			// Same structure as the escort case, with its own daily count, message and
			// level-banded maps.
			case BAOXIANG_ACTIVITY_NUM://藏宝石窟
				{
					conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityBaoBox);
					int roleLevel = CGameWorld.MainRole().GetLevel();
					if (roleLevel < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_BaoXiang_Level"), conddition));
						return;
					}

					int num = CGameWorld.MainRole().GetDoEven(9,8);
					if (num <= 0)
					{
						IcMessageQueue.PushMessage(Language.Get("TextDayNoBaoXiang"));
						return;
					}

					// Level bands: 40 and up gives 2036, 30–39 gives 2035, below 30 gives 2034.
					int mapId = 2034;
					if (roleLevel >= 40)
					{
						mapId = 2036;
					}
					else if (roleLevel >= 30)
					{
						mapId = 2035;
					}
					else
					{
						mapId = 2034;
					}
							
					if (CGameWorld.IsGameOnline())
					{
						IcCommonUIManager.Instance.SaveOldFightData(false);
						CGameWorld.GetSceneManager().ChangeToMapServer(mapId);
					}
					else
					{
						CGameWorld.GetSceneManager().ChangeToMap(2034,false,false);
					}
				}
				break;
			// First of two hero-trial activities that share the prefab and the panel type. They
			// differ in the allowed weekdays, the daily count they check and the SetBaseInfo
			// argument (0 here, 1 in the next case).
			case WUGONGMAINYI_ACTVITY_NUM://黄金城武功免疫
				{
                    conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian);
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_TieXue_Level"), conddition));
						return;
					}

					// Allowed on Sunday, Monday, Wednesday and Friday (DayOfWeek 0, 1, 3, 5). On
					// any other day it shows the Open_Date_Zhan text and stops.
					DateTime m_datetime = CGameWorld.GetApp().GetServerTime();
					int tag = System.Convert.ToInt32(m_datetime.DayOfWeek);
					if(tag!=0 && tag!=1 && tag!=3 && tag!=5)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Date_Zhan"), conddition));
						return;
					}

					int num = CGameWorld.MainRole().GetDoEven(8,4);
					if (num <= 0)
					{
						IcMessageQueue.PushMessage(Language.Get("EToClientMsg_35"));
						return;
					}

					if (m_mianyiPrefab == null)
					{
						m_mianyiPrefab = (GameObject)Resources.Load("prefab/activity_hero");
					}
					// The attached panel's IcActivityHeroUI is kept in m_shiLianUI, so
					// AddRoleToFightList with Type_ShiLian reaches whichever hero trial was opened
					// last.
					GameObject go = AddNewChild(m_mianyiPrefab);
					if (null != go)
					{
						m_shiLianUI = go.GetComponent<IcActivityHeroUI>();
						if (m_shiLianUI != null)
						{
							m_shiLianUI.SetBaseInfo(0);
						}
					}
				}
				break;
			// Second hero-trial activity: it shares the prefab with the previous case and passes 1
			// to SetBaseInfo.
			case MOFAMIANYI_ACTIVITY_NUM://魔法屋魔法免疫
				{
                    conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian);
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_LieShou_Level"), conddition));
						return;
					}

					// Allowed on Sunday, Tuesday, Thursday and Saturday (DayOfWeek 0, 2, 4, 6), so
					// Sunday is open for both hero trials.
					DateTime m_datetime = CGameWorld.GetApp().GetServerTime();
					int tag = System.Convert.ToInt32(m_datetime.DayOfWeek);
					if(tag!=0 && tag!=2 && tag!=4 && tag!=6)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Date_Gong"), conddition));
						return;
					}

					int num = CGameWorld.MainRole().GetDoEven(8,5);
					if (num <= 0)
					{
						IcMessageQueue.PushMessage(Language.Get("EToClientMsg_35"));
						return;
					}

					if (m_mianyiPrefab == null)
					{
						m_mianyiPrefab = (GameObject)Resources.Load("prefab/activity_hero");
					}
					GameObject go = AddNewChild(m_mianyiPrefab);
					if (null != go)
					{
						m_shiLianUI = go.GetComponent<IcActivityHeroUI>();
						if (m_shiLianUI != null)
						{
							m_shiLianUI.SetBaseInfo(1);
						}
					}
				}
				break;
			// Keeps the panel's IcActivityQiYuanUI so UpdateSelectQiYuan and ReadQiYuan can
			// forward to it.
			case HEROQIYUAN_ACTIVITY_NUM:
				{
					conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroQiYuan);
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HeroQiYuan_Level"), conddition));
						return;
					}

					if (m_qiYuanPrefab == null)
					{
						m_qiYuanPrefab = (GameObject)Resources.Load("prefab/activity_qiyuan");
					}
					m_qiYuanUI = AddNewChild(m_qiYuanPrefab).GetComponent<IcActivityQiYuanUI>();
				}
				break;
			// The gates run in this order: at least 3 servants, the operator activity switch for
			// EChallenge, the level limit, then the IsChallengeTime window. The player sees the
			// message for the first gate that fails.
			case SHISILIANMENG_ACTIVITY_NUM:
				{
                    if (CGameWorld.MainRole().GetServantCount() < 3)
						{
							IcMessageQueue.PushMessage(string.Format(Language.Get("FormatChallengeNeed"), 3));
							return;
						}

                        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EChallenge))
                        {
                            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                            return;
                        }

						conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Challenge);
						if (CGameWorld.MainRole().GetLevel() < conddition)
						{
							IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Challenge_Level"), conddition));
							return;
						}

                        if(!IsChallengeTime())
                        {
                            IcMessageQueue.PushMessage(Language.Get("TextNoChallengeTime"));
                            return;
                        }
                        
						// Attached with AddNewChild, which sets m_pNowParent; GetChallengeUI
						// relies on that to find IcChallengePanel.
						if (m_challengePrefab == null)
						{
							m_challengePrefab = (GameObject)Resources.Load("prefab/challengepanel");
						}
						AddNewChild(m_challengePrefab);
				}
				break;
			case YONGCHUANGLIANYU_ACTIVITY_NUM:
				{
					conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_YongChuangLianYu);
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_YuanZheng_Level"), conddition));
						return;
					}

					if (m_yuanZhengPrefab == null)
					{
						m_yuanZhengPrefab = (GameObject)Resources.Load("prefab/activity_yuanzhen");
					}
					m_yuanZhengUI = AddNewChild(m_yuanZhengPrefab).GetComponent<IcActivityYuanZhengUI>();
				}
				break;
			case TEAM_ACTIVITY_NUM:
				{
					conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Team);
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Team_Level"), conddition));
						return;
					}

					if (m_teamPrefab == null)
					{
						m_teamPrefab = (GameObject)Resources.Load("prefab/activity_team");
					}
					AddNewChild(m_teamPrefab);
				}
				break;
			// Both world-boss entries use a fixed level of 30 instead of a panel lookup, matching
			// the labels written in SetTip. They differ only in the team-battle id passed to
			// IntoTuanZhan (101 here, 100 next).
			case WORLDBOSS01_ACTIVITY_NUM:
				{
					conddition = 30;
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_WorldBoss_Level"), conddition));
						return;
					}
	
					IntoTuanZhan(101);
				}
				break;
			case WORLDBOSS02_ACTIVITY_NUM:
				{
					conddition = 30;
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_GuoZhan_Level"), conddition));
						return;
					}

					IntoTuanZhan(100);
				}
				break;
			// The level is the only gate here; the other checks live inside TriggerShouHuNvShen.
			case SHOUHU_NVSHEN:
				{
					conddition = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ShouHuNvShen);
					if (CGameWorld.MainRole().GetLevel() < conddition)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ShouHuNvShen_Level"), conddition));
						return;
					}

					TriggerShouHuNvShen();
				}
				break;
			default:
				//优惠活动界面
				AddNewChild(obj);
			break;
		}
	}

	/// <summary>
	/// Attaches a prefab under m_activityParent and records the result as m_pNowParent. It returns
	/// null and leaves m_pNowParent unchanged when the parent or the prefab is missing.
	/// </summary>
	private GameObject AddNewChild(GameObject obj)
	{
		if (m_activityParent == null || obj == null)
		{
			return null;
		}
		// Only the most recent child is remembered, so opening any other activity replaces the
		// reference GetChallengeUI reads from.
		m_pNowParent = CUtil.AddChild (m_activityParent, obj);
		return m_pNowParent;
	}

	/// <summary>
	/// Free stamina is claimable in two server-time windows, 12:00–14:00 (request 0) and
	/// 18:00–20:00 (request 1). Outside them the player gets a message. Both ends are inclusive, so
	/// 14:00 itself still counts and 14:01 does not.
	/// </summary>
	private  void TakeTiLi()
	{
		int lefttime = 0;
		if (IsInLimitTime(1200,1400,out lefttime))
		{
			CGameWorld.GetRoleManager().SendGetFreeTiLi(0);
		}
		else if (IsInLimitTime(1800,2000,out lefttime))
		{
			CGameWorld.GetRoleManager().SendGetFreeTiLi(1);
		}
		else
		{
			IcMessageQueue.PushMessage(Language.Get("TextNoGetTiLiTime"));
		}
	}

	//是否可以进入勇者试炼
	public static bool IsChallengeTime()
	{
		// Open from 11:30 to 14:00 and from 20:30 to 23:00 server time, both ends inclusive. Being
		// static, it is also used by updateTiliEffect for the challenge tile glow.
		int lefttime = 0;
		if (IsInLimitTime(1130,1400,out lefttime))
		{
			return true;
		}
		else if (IsInLimitTime(2030,2300,out lefttime))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Looks up the team-battle schedule by id and does nothing when there is none. Inside the
	/// window it closes the panel, sets the world-boss flag and navigates to the NPC; outside it,
	/// it reports the seconds computed by IsInLimitTime as readable time.
	/// </summary>
	private void IntoTuanZhan(int iId)
	{
		stTuanZhanInfo tuanInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(iId);
		if (tuanInfo != null)
		{
			int lefttime = 0;
			if (IsInLimitTime(tuanInfo.iBeginTime,tuanInfo.iEndTime,out lefttime))
			{
				RunToNpc();
				CGameWorld.GetUIDataManager().BActivityWorldBoss = true; 
			}
			else
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("TextLeftTime"), CUtil.GetChineseTime(lefttime, false)));
			}
		}
	}

	/// <summary>
	/// Times are HHMM integers compared with the server clock encoded the same way, so 9:05 becomes
	/// 905. Inside the inclusive range it returns true with leftTime 0; otherwise it returns false
	/// with leftTime in seconds.
	/// </summary>
	private static bool IsInLimitTime(int startTime, int endTime, out int leftTime)
	{
		leftTime = 0;
		DateTime m_datetime = CGameWorld.GetApp().GetServerTime();
		int nowHour = m_datetime.Hour;
		int nowMin = m_datetime.Minute;
		// Compares the packed values directly. This works because minutes stay below 60, so 1159 <
		// 1200 orders the same way as 11:59 before 12:00.
		int nowTime = nowHour * 100 + nowMin;
		if (nowTime >= startTime && nowTime <= endTime)
		{
			return true;
		}
		else if (nowTime <startTime)
		{
			// Before the window, this is the distance to the start. Example: now 1045, start 1200
			// gives (12-10)*3600 + (0-45)*60 = 7200 - 2700 = 4500 seconds.
			leftTime = (startTime/100-nowTime/100) *3600 + (startTime%100 - nowTime%100) * 60;
		}
		else if (nowTime > endTime)
		{
			// After the window, the target is endTime plus 24 hours. Example: end 1400, now 1530
			// gives (38-15)*3600 + (0-30)*60 = 82800 - 1800 = 81000 seconds.
			leftTime = ((endTime+2400)/100-nowTime/100) *3600 + ((endTime+2400)%100 - nowTime%100) * 60;
		}
		return false;
	}

	/// <summary>
	/// Joins the boss fight of type 5 in steps that stop quietly when the boss info or its map
	/// setting is missing. It shows a message when the daily count is below 1, and it stops if
	/// SendAddBigBoss returns false. Only after all of these does it open the team-select panel.
	/// </summary>
	private void TriggerShouHuNvShen()
	{
		int bossType = 5;
		CBigBossBaseInfo bossInfo = CGameWorld.GetSceneManager().FindBigBoss(bossType);
		if (bossInfo == null)
		{
			return;
		}

		int mapType = bossInfo.m_iMapId;
		IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(mapType);
		if (mapSetting == null)
		{
			return;
		}

		if (CGameWorld.MainRole().GetDoEven(9, 3) < 1)
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
			return;
		}

		if (!CGameWorld.GetTeamManager().SendAddBigBoss((short)bossInfo.m_iId))
		{
			return;
		}

		if (m_shouhuNvshenPrefab == null)
		{
			m_shouhuNvshenPrefab = (GameObject)Resources.Load("prefab/activity_shouhu_nvshen");
		}
		// Attached directly with CUtil.AddChild rather than AddNewChild, so m_pNowParent is not
		// updated and GetChallengeUI ignores this panel.
		GameObject go = CUtil.AddChild(m_activityParent, m_shouhuNvshenPrefab);
		IcTeamSelectedUI teamSelect = go.GetComponent<IcTeamSelectedUI>();
		if ( teamSelect != null )
		{
			teamSelect.InitDate(1, bossInfo, true,true);
		}
	}

	/// <summary>
	/// Reports how many entries remain on a map. It returns false with num 0 when the map is null
	/// or when a positive limit has been reached. Otherwise it returns true with num equal to the
	/// limit minus the uses, so a limit of 0 gives zero or a negative number.
	/// </summary>
	private bool IsHasUsedUPTime(IcMapSetting mapsetting, out int num)
	{
		num = 0;
		if (mapsetting == null)
		{
			return false;
		}
		if (mapsetting.limitNum > 0  && CGameWorld.MainRole().GetGuanNum((short)mapsetting.id) >= mapsetting.limitNum)
		{
			num = 0;
			return false;
		}

		num = mapsetting.limitNum - CGameWorld.MainRole().GetGuanNum((short)mapsetting.id);
		return true;
	}

	/// <summary>
	/// Write-only setters that skip assignment when the label is not wired, so SetTip can run with
	/// any tip label left empty in the inspector.
	/// </summary>
	private string ShiLianTip
	{
		set
		{
			if (m_shiLianTip != null)
			{
				m_shiLianTip.text = value;
			}
		}
	}
	
	private string HuSongTip
	{
		set
		{
			if (m_huSongTip != null)
			{
				m_huSongTip.text = value;
			}
		}
	}

	private string BaoXiangTip
	{
		set
		{
			if (m_baoXiangTip != null)
			{
				m_baoXiangTip.text = value;
			}
		}
	}

	/// <summary>
	/// Writes the remaining daily counts and the level-limit labels. Each count label shows the
	/// formatted number when it is positive, and a localized "none left" text otherwise. Labels are
	/// filled only where the inspector slot is set, and the slots are indexed by activity number.
	/// </summary>
	public void SetTip()
	{
		int npcNum;

		// The same GetDoEven pairs are used by OnObjDelegate and updateActState for the matching
		// activities, so the label, the entry check and the glow agree.
		int count = CGameWorld.MainRole().GetDoEven(8,6);
		if (count > 0)
		{
			ShiLianTip = string.Format(Language.Get("FormatDayResetMap"),count);
		}
		else
		{
			ShiLianTip = Language.Get("TextDayDoResetMap");
		}

		count = CGameWorld.MainRole().GetDoEven(9,1);
		if (count > 0)
		{
			HuSongTip = string.Format(Language.Get("FormatDaySurplus"),count);
		}
		else
		{
			HuSongTip = Language.Get("TextDayNoHuSong");
		}

		count = CGameWorld.MainRole().GetDoEven(9,8);
		if (count > 0)
		{
			BaoXiangTip = string.Format(Language.Get("FormatDaySurplus"),count);
		}
		else
		{
			BaoXiangTip = Language.Get("TextDayNoBaoXiang");
		}

		count = CGameWorld.MainRole().GetDoEven(8,3);
		if (m_activityConditions[FUMO_ACTIVITY_NUM] != null)
		{
			if (count > 0)
			{
				m_activityConditions[FUMO_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDaySurplus"),count);
			}
			else
			{
				m_activityConditions[FUMO_ACTIVITY_NUM].text = Language.Get("EToClientMsg_35");
			}
		}

        count = CGameWorld.MainRole().GetDoEven(9, 3);
        if (m_activityConditions[SHOUHU_NVSHEN] != null)
        {
            if (count > 0)
            {
                m_activityConditions[SHOUHU_NVSHEN].text = string.Format(Language.Get("FormatDaySurplus"), count);
            }
            else
            {
                m_activityConditions[SHOUHU_NVSHEN].text = Language.Get("EToClientMsg_35");
            }
        }

		//极限挑战次数
		int curNum = CGameWorld.MainRole().GetSaveAttr(TEAM_ACTIVITY_NUM);
		// Remaining count from saved attribute 12: the value modulo 100 is divided by 10 and
		// subtracted from 3. Example: 125 gives 25 / 10 = 2, so 1 remains. The same formula drives
		// the Qiyuan glow in updateActState.
		npcNum = 3 - ((curNum%100)/SHISILIANMENG_ACTIVITY_NUM);
		if (m_activityConditions[HEROQIYUAN_ACTIVITY_NUM] != null)
		{
			if (npcNum > 0)
			{
				m_activityConditions[HEROQIYUAN_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDaySurplus"),npcNum);
			}
			else
			{
				m_activityConditions[HEROQIYUAN_ACTIVITY_NUM].text = Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum) ;
			}
		}

		count = CGameWorld.MainRole().GetDoEven(8,4);
		if (m_activityConditions[WUGONGMAINYI_ACTVITY_NUM] != null)
		{
			// Weekday wins over the count: on a closed day the label shows the open-date text even
			// if uses remain.
			DateTime m_datetime = CGameWorld.GetApp().GetServerTime();
			int tag = System.Convert.ToInt32(m_datetime.DayOfWeek);
			if(tag!=0 && tag!=1 && tag!=3 && tag!=5)
			{
				m_activityConditions[WUGONGMAINYI_ACTVITY_NUM].text = Language.Get("Open_Date_Zhan");
			}
			else if (count > 0)
			{
				m_activityConditions[WUGONGMAINYI_ACTVITY_NUM].text = string.Format(Language.Get("FormatDaySurplus"),count);
			}
			else
			{
				m_activityConditions[WUGONGMAINYI_ACTVITY_NUM].text = Language.Get("EToClientMsg_35");
			}
		}

		count = CGameWorld.MainRole().GetDoEven(8,5);
		if (m_activityConditions[MOFAMIANYI_ACTIVITY_NUM] != null)
		{
			DateTime m_datetime = CGameWorld.GetApp().GetServerTime();
			int tag = System.Convert.ToInt32(m_datetime.DayOfWeek);
			if(tag!=0 && tag!=2 && tag!=4 && tag!=6)
			{
				m_activityConditions[MOFAMIANYI_ACTIVITY_NUM].text = Language.Get("Open_Date_Gong");
			}
			else if (count > 0)
			{
				m_activityConditions[MOFAMIANYI_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDaySurplus"),count);
			}
			else
			{
				m_activityConditions[MOFAMIANYI_ACTIVITY_NUM].text = Language.Get("EToClientMsg_35");
			}
		}

		// World-boss windows come from the scene manager's team-battle data rather than from the
		// role, so they are filled separately.
		SetWorldBossCondition();

		//各个活动等级限制
		if (m_activityLimitLvls[TIAOZHAN_ACTIVITY_NUM] != null)
		{
			// Every limit label below reads the same GetLevelLimitByPanel value that OnObjDelegate
			// checks, apart from the two world-boss labels, which use the fixed 30.
			m_activityLimitLvls[TIAOZHAN_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityTiaoZhan));
		}

		if (m_activityLimitLvls[JINGJI_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[JINGJI_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang));
		}

		if (m_activityLimitLvls[HUSONG_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[HUSONG_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityHuSong));
		}

		if (m_activityLimitLvls[BAOXIANG_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[BAOXIANG_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityBaoBox));
		}

		if (m_activityLimitLvls[FUMO_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[FUMO_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Task));
		}

		if (m_activityLimitLvls[SHILIAN_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[SHILIAN_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityShiLian));
		}

		if (m_activityLimitLvls[WUGONGMAINYI_ACTVITY_NUM] != null)
		{
			m_activityLimitLvls[WUGONGMAINYI_ACTVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian));
		}

		if (m_activityLimitLvls[MOFAMIANYI_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[MOFAMIANYI_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian));
		}

		if (m_activityLimitLvls[HEROQIYUAN_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[HEROQIYUAN_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroQiYuan));
		}

		if (m_activityLimitLvls[TEAM_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[TEAM_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Team));
		}

        if (m_activityLimitLvls[SHISILIANMENG_ACTIVITY_NUM] != null)
        {
            m_activityLimitLvls[SHISILIANMENG_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Challenge));
        }

		if (m_activityLimitLvls[YONGCHUANGLIANYU_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[YONGCHUANGLIANYU_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_YongChuangLianYu));
		}

		if (m_activityLimitLvls[WORLDBOSS01_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[WORLDBOSS01_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),30);
		}
		if (m_activityLimitLvls[WORLDBOSS02_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[WORLDBOSS02_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),30);
		}

		if (m_activityLimitLvls[SHOUHU_NVSHEN] != null)
		{
			m_activityLimitLvls[SHOUHU_NVSHEN].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ShouHuNvShen));
		}
	}

	/// <summary>
	/// Formats each boss window as hour plus two-digit minute, start and end. Example: iBeginTime
	/// 905 gives 9 and "05". Each label is written only when both the schedule entry and the label
	/// exist.
	/// </summary>
	private void SetWorldBossCondition()
	{
		//设置世界boss等级限制和开启条件
		stTuanZhanInfo bossInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(101);
		if (bossInfo != null && m_activityConditions[WORLDBOSS01_ACTIVITY_NUM] != null)
		{
			m_activityConditions[WORLDBOSS01_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDayOpen"),
			                                                                    bossInfo.iBeginTime/100, string.Format("{0:D2}",bossInfo.iBeginTime%100),
			                                                                    bossInfo.iEndTime/100, string.Format("{0:D2}",bossInfo.iEndTime%100));
		}

		bossInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(100);
		if (bossInfo != null && m_activityConditions[WORLDBOSS02_ACTIVITY_NUM] != null)
		{
			m_activityConditions[WORLDBOSS02_ACTIVITY_NUM].text =  string.Format(Language.Get("FormatDayOpen"),
			                                                                     bossInfo.iBeginTime/100, string.Format("{0:D2}",bossInfo.iBeginTime%100),
			                                                                     bossInfo.iEndTime/100,  string.Format("{0:D2}",bossInfo.iEndTime%100));
		}
	}

	/// <summary>
	/// The arrows only change m_page and repaint. Clamping happens through SetPageButton hiding an
	/// arrow when no page lies beyond it.
	/// </summary>
	private void InitChangeButton()
	{
		if (m_leftButton != null)
		{
			UIEventListener.Get(m_leftButton).onClick = TriggerLeftButton;
		}

		if (m_rightButton != null)
		{
			UIEventListener.Get(m_rightButton).onClick = TriggerRightButton;
		}
	}

	private void TriggerLeftButton(GameObject go)
	{
		m_page--;
		TriggerChangeButton();
	}

	private void TriggerRightButton(GameObject go)
	{
		m_page++;
		TriggerChangeButton();
	}

	private void TriggerChangeButton()
	{
		if ((m_selIndex < 0) || (m_selIndex >= BUJI_ACTIVITY_COUNT))
		{
			return;
		}
		SetPageButton();
	}

	/// <summary>
	/// A page argument takes effect only when it is greater than 0; the default -1 and 0 both keep
	/// the current m_page. Only tabs 0 and 1 page; for tabs 2 and 3 the tiles and arrows are left
	/// as they were.
	/// </summary>
	private void SetPageButton(int page = -1)
	{
		if (page > 0)
		{
			m_page = page;
		}

		int num = 0;
		switch(m_selIndex)
		{
		case 0:
			// num is the exclusive end of the visible slice, capped at the tile count. Example:
			// page 0 gives min(4, (0+1)*4) = 4, so tiles 0–3 are shown.
			num = BUJI_ACTIVITY_COUNT > (m_page + 1) * MAX_COUNT_PAGE? (m_page + 1) * MAX_COUNT_PAGE:BUJI_ACTIVITY_COUNT;
			for (int i = 0;i < BUJI_ACTIVITY_COUNT;i++)
			{
				if (m_buJiActivitys[i] != null)
				{
					if (i < m_page * MAX_COUNT_PAGE || i >= num)
					{
						m_buJiActivitys[i].SetActive(false);
					}
					else
					{
						m_buJiActivitys[i].SetActive(true);
					}
				}
			}
			// Left appears after page 0; right appears only while more tiles exist past this page.
			// With 4 tiles and 4 per page both arrows stay hidden.
			bool isShowLeft = (m_page > 0? true:false);
			bool isShowRight = (BUJI_ACTIVITY_COUNT > (m_page + 1) * MAX_COUNT_PAGE? true:false);
			if (m_leftButton != null)
			{
				m_leftButton.SetActive(isShowLeft);
			}
			if (m_rightButton != null)
			{
				m_rightButton.SetActive(isShowRight);
			}
			break;
		case 1:
			num = FUMO_ACTIVITY_COUNT > (m_page + 1) * MAX_COUNT_PAGE? (m_page + 1) * MAX_COUNT_PAGE:FUMO_ACTIVITY_COUNT;
			for (int i = 0;i < FUMO_ACTIVITY_COUNT;i++)
			{
				if (m_fuMoActivitys[i] != null)
				{
					if (i < m_page || i >= num)
					{
						m_fuMoActivitys[i].SetActive(false);
					}
					else
					{
						m_fuMoActivitys[i].SetActive(true);
					}
				}
			}
			isShowLeft = (m_page > 0? true:false);
			isShowRight = (FUMO_ACTIVITY_COUNT > (m_page + 1) * MAX_COUNT_PAGE? true:false);
			if (m_leftButton != null)
			{
				m_leftButton.SetActive(isShowLeft);
			}
			if (m_rightButton != null)
			{
				m_rightButton.SetActive(isShowRight);
			}
			break;
		default:
			break;
		}
	}
	//切换标签时，图标变换
	public void updateActState()
	{
		// Runs every frame from Update and after each tab switch. For each tile it greys the
		// "activityBG" sprite through SetSpritesAtlas while the role is below that activity's
		// level limit, and shows "effectBG" when the activity can be entered now, by level,
		// remaining count, weekday or cooldown. Every tile array must reach the highest index used
		// here.
		int level = CGameWorld.MainRole().GetLevel();

		GameObject tex;
		GameObject bgeffect;
		//挑战活动
		tex = m_buJiActivitys[1].transform.FindChild("activityBG").gameObject;
		// The second argument is true while the role is still below the limit, which selects the
		// locked look.
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityTiaoZhan)));
		bgeffect = m_buJiActivitys[1].transform.FindChild("effectBG").gameObject;
		if (level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityTiaoZhan))
		{
			if (bgeffect)
			{
				bgeffect.SetActive(true);
			}
		}
		else
		{
			bgeffect.SetActive(false);
		}
		
		//商队护送
		tex = m_buJiActivitys[3].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityHuSong)));
		bgeffect = m_buJiActivitys[3].transform.FindChild("effectBG").gameObject;
		int dalynum = CGameWorld.MainRole().GetDoEven(9,1);
		if (dalynum > 0 && level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityHuSong))
		{
			if (bgeffect)
			{
				bgeffect.SetActive(true);
			}
		}
		else
		{
			bgeffect.SetActive(false);
		}

		//每日寻宝功能
		tex = m_buJiActivitys[2].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityBaoBox)));
		bgeffect = m_buJiActivitys[2].transform.FindChild("effectBG").gameObject;
		dalynum = CGameWorld.MainRole().GetDoEven(9,8);
		if (dalynum > 0 && level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityBaoBox))
		{
			if (bgeffect)
			{
				bgeffect.SetActive(true);
			}
		}
		else
		{
			bgeffect.SetActive(false);
		}

		//勇者试炼
		tex = m_fuMoActivitys[1].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityShiLian)));
		bgeffect = m_fuMoActivitys[1].transform.FindChild("effectBG").gameObject;
		dalynum = CGameWorld.MainRole().GetDoEven(8,3);
		if (dalynum > 0 && level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityShiLian))
		{
			if (bgeffect)
			{
				bgeffect.SetActive(true);
			}
		}
		else
		{
			bgeffect.SetActive(false);
		}

		//守护女神
		tex = m_fuMoActivitys[2].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ShouHuNvShen)));
		bgeffect = m_fuMoActivitys[2].transform.FindChild("effectBG").gameObject;
		dalynum = CGameWorld.MainRole().GetDoEven(8,3);
		if (dalynum > 0 && level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ShouHuNvShen))
		{
			if (bgeffect)
			{
				bgeffect.SetActive(true);
			}
		}
		else
		{
			bgeffect.SetActive(false);
		}
		
		//副魔征途
		tex = m_fuMoActivitys[0].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Task)));
		bgeffect = m_fuMoActivitys[0].transform.FindChild("effectBG").gameObject;
		dalynum = CGameWorld.MainRole().GetDoEven(8,6);
		if (dalynum > 0 && level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Task))
		{
			if (bgeffect)
			{
				bgeffect.SetActive(true);
			}
		}
		else
		{
			bgeffect.SetActive(false);
		}

		//永创恋域
		tex = m_fuMoActivitys[3].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_YongChuangLianYu)));
		bgeffect = m_fuMoActivitys[3].transform.FindChild("effectBG").gameObject;
		if (level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_YongChuangLianYu))
		{
			if (bgeffect)
			{
				bgeffect.SetActive(true);
			}
		}
		else
		{
			bgeffect.SetActive(false);
		}

		//黄金城免疫
		tex = m_shiLianActivitys[1].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian)));
		bgeffect = m_shiLianActivitys[1].transform.FindChild("effectBG").gameObject;
		dalynum = CGameWorld.MainRole().GetDoEven(8,4);
		// Hero-trial glows also check the weekday, so on a closed day the glow stays off even with
		// uses left.
		if (bgeffect != null)
		{
			DateTime m_datetime = CGameWorld.GetApp().GetServerTime();
			int tag = System.Convert.ToInt32(m_datetime.DayOfWeek);
			if(tag!=0 && tag!=1 && tag!=3 && tag!=5)
			{
				bgeffect.SetActive(false);
			}
			else if (dalynum > 0 && level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian))
			{
				bgeffect.SetActive(true);
			}
			else
			{
				bgeffect.SetActive(false);
			}
		}

		//魔法屋免疫
		tex = m_shiLianActivitys[2].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian)));
		bgeffect = m_shiLianActivitys[2].transform.FindChild("effectBG").gameObject;
		dalynum = CGameWorld.MainRole().GetDoEven(8,5);
		if (bgeffect != null)
		{
			DateTime m_datetime = CGameWorld.GetApp().GetServerTime();
			int tag = System.Convert.ToInt32(m_datetime.DayOfWeek);
			if(tag!=0 && tag!=2 && tag!=4 && tag!=6)
			{
				bgeffect.SetActive(false);
			}
			else
			{
				bgeffect.SetActive(dalynum > 0 && level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian));
			}
		}
		
		//英雄奇缘(极限挑战)
		tex = m_shiLianActivitys[0].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroQiYuan)));
		bgeffect = m_shiLianActivitys[0].transform.FindChild("effectBG").gameObject;
		// Same remaining-count formula as in SetTip. Here the glow also needs the Qiyuan timer to
		// be finished (GetPlayerDownTime at most 0).
		int curNum = CGameWorld.MainRole().GetSaveAttr(TEAM_ACTIVITY_NUM);
		int npcNum = 3 - ((curNum%100)/SHISILIANMENG_ACTIVITY_NUM);
		if (npcNum > 0 && level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroQiYuan) 
				&& CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_QiYuan) <= 0)
		{
			if (bgeffect)
			{
				bgeffect.SetActive(true);
			}
		}
		else
		{
			bgeffect.SetActive(false);
		}

        //十四连盟
        tex = m_shiLianActivitys[3].transform.FindChild("activityBG").gameObject;
        // Only the lock look is set here; this tile's glow is driven from updateTiliEffect,
        // because it depends on IsChallengeTime.
        CGameWorld.GetUIDataManager().SetSpritesAtlas(tex, (level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Challenge)));

		//竞技场
		tex = m_tuanZhanActivitys[0].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang)));
		bgeffect = m_tuanZhanActivitys[0].transform.FindChild("effectBG").gameObject;
		if (bgeffect)
		{
			bgeffect.SetActive((level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang) 
			                    && CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Pvp) <= 0));
		}

		//团队挑战
		tex = m_tuanZhanActivitys[1].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Team)));
		bgeffect = m_tuanZhanActivitys[1].transform.FindChild("effectBG").gameObject;
		if (bgeffect)
		{
			bgeffect.SetActive(level >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Team));
		}

		//世界boss
		tex = m_tuanZhanActivitys[2].transform.FindChild("activityBG").gameObject;
		// The two world-boss tiles get only their lock look here, with the fixed level of 30;
		// their glow is time-based and set in updateTiliEffect.
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < 30));

		//国战
		tex = m_tuanZhanActivitys[3].transform.FindChild("activityBG").gameObject;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(tex,(level < 30));
	}

	private void ShowMainBtn()
	{
	}

	/// <summary>
	/// Refreshes the rune information in the child challenge UI, if present, then ends the wait
	/// state.
	/// </summary>
	public void CompoundPanel()
	{
		IcActivityTiaoZhanUI tiaozhanUI = this.GetComponentInChildren<IcActivityTiaoZhanUI>();
		if (tiaozhanUI != null)
		{
			tiaozhanUI.UpdateFuWenInfo();
		}
		CloseWait();
	}

	/// <summary>
	/// Adds the guide effect prefab under one tile of the first tab. Index 0 uses tile 0, index 3
	/// uses tile 2 and index 4 uses tile 3, with the last SetEffect argument 2, 2 and 3. Other
	/// indexes do nothing, and nothing happens at all while m_effectPrefab is unset.
	/// </summary>
	public void SetEffect(int index)
	{
		if (m_effectPrefab == null)
		{
			return;
		}
		switch(index)
		{
		case 0:
			//领取体力
			if (m_buJiActivitys[0] != null)
			{
				GameObject go = CUtil.AddChild(m_buJiActivitys[0], m_effectPrefab);

				IcSelectedIdentificationUI temp = go.GetComponent<IcSelectedIdentificationUI>();
				temp.SetEffect(m_width, m_height, 2);
			}
			break;
			//商队护送
		case 3:
			if (m_buJiActivitys[2] != null)
			{
				GameObject go = CUtil.AddChild(m_buJiActivitys[2], m_effectPrefab);
				
				IcSelectedIdentificationUI temp = go.GetComponent<IcSelectedIdentificationUI>();
				temp.SetEffect(m_width, m_height, 2);
			}
			break;
		case 4:
			if (m_buJiActivitys[3] != null)
			{
				GameObject go = CUtil.AddChild(m_buJiActivitys[3], m_effectPrefab);
				
				IcSelectedIdentificationUI temp = go.GetComponent<IcSelectedIdentificationUI>();
				temp.SetEffect(m_width, m_height, 3);
			}
			break;
		default:
			break;
		}
	}

	public void QuickShiLian(int low)
	{
		//试炼指引
		IcTrialMain trialMain = this.GetComponentInChildren<IcTrialMain>();
		// Forwards to the trial panel only when one is attached below this object.
		if (trialMain != null)
		{
			trialMain.SetQuickShiLianEffect(low);
		}
	}

	/// <summary>
	/// Closes the activity window first, then sets the team-battle flag and starts navigation
	/// toward NPC 2028 when the position table has it. When the NPC is missing, the window is
	/// already closed and no navigation starts.
	/// </summary>
	private void RunToNpc()
	{
		ClosePanel();
		
		CGameWorld.GetUIDataManager().BActivityTuanZhan = true;
		
		//去对应的NPC面前，打开团战界面
		NpcPosInfoData allNpcPos = CGameWorld.GetRoleManager().GetTaskNpcPos();
		if (allNpcPos != null)
		{ 
			NPCPOSINFO npcPosInfo;
			const System.Int32 queenNpcId = 2028;      //女王窑邰尔见布图 
			if (allNpcPos.Get(queenNpcId, out npcPosInfo))
			{
				IcNavigationSystem.SetTarget(npcPosInfo);
			}
		}
	}

	/// <summary>
	/// Time-based tips refresh only when the regulator fires, while level and count based tile
	/// states are repainted every frame.
	/// </summary>
	void Update()
	{
		if( m_unloadUnusedBossHP != null && m_unloadUnusedBossHP.IsReady() )
		{
			SetTipN();
		}
		updateActState ();
	}

	/// <summary>
	/// Refreshes the category red dots and the time-window glows in one pass. It runs once from
	/// Start and then on each regulator tick.
	/// </summary>
	private void SetTipN()
	{
		SetBuJiTip();
		
		SetFumoTip();
		
		SetHeroTip();
		
		SetJinjiTip();

        updateTiliEffect();
	}

    /// <summary>
    /// Glows that depend on the server clock. The stamina tile glows inside a claim window unless
    /// that window's save state already shows it claimed. The challenge tile follows
    /// IsChallengeTime and the level limit. The two world-boss tiles follow their team-battle
    /// windows, together with attribute 22 being at least 30.
    /// </summary>
    private void updateTiliEffect()
    {
        int lefttime = 0;
        bool isShow = false;

        GameObject bgeffect = m_buJiActivitys[0].transform.FindChild("effectBG").gameObject;
        // Uses the same windows as TakeTiLi, so the glow appears exactly when a claim request
        // would be sent.
        if (IsInLimitTime(1200, 1400, out lefttime))
        {
            if (!CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_Tili))
            {
                bgeffect = m_buJiActivitys[0].transform.FindChild("effectBG").gameObject;
                if (null != bgeffect)
                {
                    bgeffect.SetActive(true);
                    isShow = true;
                }
            }
        }
        else if (IsInLimitTime(1800, 2000, out lefttime))
        {
            // The evening window checks a different save state from the midday one, so each
            // window's claim is tracked separately.
            if (!CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_VipJiang))
            {
                bgeffect = m_buJiActivitys[0].transform.FindChild("effectBG").gameObject;
                if (null != bgeffect)
                {
                    bgeffect.SetActive(true);
                    isShow = true;
                }
            }
        }
        if (null != bgeffect && !isShow)
        {
            bgeffect.SetActive(false);
        }

        // The challenge glow is reassigned every call, so it turns off as soon as the window
        // closes.
        bgeffect = m_shiLianActivitys[3].transform.FindChild("effectBG").gameObject;
        if (null != bgeffect)
        {
            bgeffect.SetActive(IsChallengeTime() && (CGameWorld.MainRole().GetLevel() >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Challenge)));
        }

        //世界boss
        stTuanZhanInfo bossInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(101);
        int nowLevel = CGameWorld.MainRole().GetAttr(22);
        if (bossInfo != null)
        {
            bgeffect = m_tuanZhanActivitys[2].transform.FindChild("effectBG").gameObject;
            if (bgeffect)
            {
                bgeffect.SetActive(IsInLimitTime(bossInfo.iBeginTime, bossInfo.iEndTime, out lefttime) && nowLevel >= 30);
            }
        }
        else
        {
            bgeffect.SetActive(false);
        }

        //国战
        bossInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(100);
        if (bossInfo != null)
        {
            bgeffect = m_tuanZhanActivitys[3].transform.FindChild("effectBG").gameObject;
            if (bgeffect)
            {
                bgeffect.SetActive(IsInLimitTime(bossInfo.iBeginTime, bossInfo.iEndTime, out lefttime) && nowLevel >= 30);
            }
        }
        else
        {
            bgeffect.SetActive(false);
        }
    }

	/// <summary>
	/// The category tip for the first tab controls the two tile tips: they are updated only when
	/// that category sprite is wired.
	/// </summary>
	private void SetBuJiTip()
	{
		if (m_activityClassifyTips[0] != null)
		{
			m_activityClassifyTips[0].enabled = CGameWorld.GetUIDataManager().IsContainBuJiTip();
			if (m_activityTips[0] != null)
			{
				m_activityTips[0].enabled = CGameWorld.GetUIDataManager().IsContainBuChongTiLi();
			}
			if (m_activityTips[1] != null)
			{
				m_activityTips[1].enabled = CGameWorld.GetUIDataManager().IsContainCanHeCheng();
			}
		}
	}

	private void SetFumoTip()
	{
	}

	private void SetHeroTip()
	{
		if (m_activityClassifyTips[2] != null)
		{
		}
	}

	/// <summary>
	/// The category red dot for the fourth tab follows the UI data manager's arena tip flag.
	/// </summary>
	private void SetJinjiTip()
	{
		if (m_activityClassifyTips[3] != null)
		{
			bool enabled = CGameWorld.GetUIDataManager().IsContainJinjiTip();
			m_activityClassifyTips[3].enabled = enabled;
		}
	}

	/// <summary>
	/// These forwards reach whichever Yuanzheng panel OnObjDelegate attached last; they do nothing
	/// when none has been opened.
	/// </summary>
	public void UpdateYuanZhengInfo()
	{
		if (null != m_yuanZhengUI)
		{
			m_yuanZhengUI.UpdateLvlInfo();
		}
	}

	/// <summary>
	/// Sends a chosen role to the matching open panel by selection type. Other types are ignored,
	/// as is any panel that has not been opened.
	/// </summary>
	public void AddRoleToFightList(IcRole pRole, ESelectMecenaryType iType)
	{
		if (iType == ESelectMecenaryType.Type_YuanZheng)
		{
			if (null != m_yuanZhengUI)
			{
				m_yuanZhengUI.AddRoleToFightList(pRole);
			}
		}
		else if (iType == ESelectMecenaryType.Type_ShiLian)
		{
			if (null != m_shiLianUI)
			{
				m_shiLianUI.AddRoleToFightList(pRole);
			}
		}
	}

	public void ShowYuanZhengSelect()
	{
		if (null != m_yuanZhengUI)
		{
			m_yuanZhengUI.ShowYuanZhengSelect();
		}
	}

	public void UpdateSelectQiYuan()
	{
		if (null != m_qiYuanUI)
		{
			m_qiYuanUI.UpdateSelectedRole();
		}
	}

	/// <summary>
	/// Reads the reply to a Qiyuan request. A status byte comes first, and only on OK are the
	/// servant id and times read, so the read order must match the packet layout.
	/// </summary>
	public void ReadQiYuan(CG_CmdPacket pPacket)
	{
		EToClientMsg iRtn = (EToClientMsg)pPacket.ReadSByte();
		if (iRtn != EToClientMsg.eToClientMsg_OK)
		{
			Language.ShowToClientMsg(iRtn);
			return;
		}
		// Both values are read as signed bytes, which limits them to -128..127.
		int servantId = pPacket.ReadSByte();
		int times = pPacket.ReadSByte();
		
		if (null != m_qiYuanUI)
		{
			m_qiYuanUI.QiYuanReturn(servantId,times);
		}
	}

	/// <summary>
	/// Returns null until some panel has been attached. On first success it caches the
	/// IcChallengePanel from m_pNowParent, which can be null if that child has no such component,
	/// and returns that cache from then on.
	/// </summary>
	public IcChallengePanel GetChallengeUI()
	{
		if (null == m_pNowParent)
         {
             return null;
         }

		 if (null == m_pChallenge)
		 {
			 m_pChallenge = m_pNowParent.GetComponent<IcChallengePanel>();
		 }
		return m_pChallenge;
	}

	/// <summary>
	/// Closes the challenge panel only when GetChallengeUI finds one.
	/// </summary>
	public void CloseChallenge()
	{
		if (null != GetChallengeUI())
		{
			GetChallengeUI().ClosePanel();
		}
	}
}

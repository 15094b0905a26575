/*
 * Drives the main-city HUD. It registers itself with IcCommonUIManager in Start, wires click
 * handlers onto the daily-task toggle, the side dynamic buttons and the new-equipment popup, and
 * refreshes them on timers. OnEnable runs OnCityHandleEnable, which hides the schedule panel,
 * requests a mail check, refreshes the friend and team buttons and recomputes the red-dot tips.
 * Update adds up frame time and, once more than a second has passed, re-sends the mail check,
 * advances the new-item popup queue, shows the chapter-box button and refreshes the next-guide
 * label; separately, whenever the regulator built in InitGradeGuild reports ready, it handles
 * pending level-up guides and recomputes the tips. Each tip follows one pattern: a game-data query
 * yields a bool that a write-only property copies into a UISprite's enabled flag, skipping
 * unassigned sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcCityHandleUI : MonoBehaviour
{
    /// <summary>
    /// Seconds gathered by Update since the last one-second refresh; it is reset to zero rather
    /// than reduced by one, so the part of a frame beyond the second is dropped.
    /// </summary>
    private float m_iTime = 0f; // 计数

    #region ---------------- 对上方IcDailyTaskUI的操作 ------------------

    [SerializeField]
    private GameObject m_dialyObj; // 显示日程的物件
    /// <summary>
    /// Write-only switch for the schedule panel; with no panel assigned, the value is ignored.
    /// </summary>
    private bool DialyObjEnable
    {
        set
        {
            if (m_dialyObj != null)
            {
                m_dialyObj.SetActive(value);
            }
        }
    }

    [SerializeField]
    private IcRichText m_dialyName; // 日程文本
    /// <summary>
    /// Task cached from slot 1 of the task manager's current tasks by GetDailyTask;
    /// TriggerDailyTask and GoToNPC do nothing while it is null.
    /// </summary>
    private IcTask m_dailyTask; // 日常任务

    [SerializeField]
    private GameObject m_dailyTaskBg; // 任务按钮容器
    [SerializeField]
    private UISprite m_dailyTaskIcon; // 任务按钮
    /// <summary>
    /// Starts true and is flipped before each layout is chosen, so the first click takes the branch
    /// with the "select" sprite and the background at x = -270.
    /// </summary>
    private bool ClickDailyButton = true;

    public void InitDailyTask()
    {
        // Only hides the schedule panel; fetching and showing the task are left to GetDailyTask
        // and SetDailyTask.
        DialyObjEnable = false;
    }
    /// <summary>
    /// Refreshes the cache from index 1 of m_pNowDoTask and reports whether a task was there; a
    /// null entry clears the cache so an old task is not kept.
    /// </summary>
    private bool GetDailyTask()
    {
        IcTask task = CGameWorld.GetTaskManager().m_pNowDoTask[1];
        if (task != null)
        {
            m_dailyTask = task;
            return true;
        }
        else
        {
            m_dailyTask = null;
            return false;
        }
    }
    /// <summary>
    /// Reads return an empty string when no label is assigned; writes are then ignored.
    /// </summary>
    private string DialyName
    {
        get
        {
            if (m_dialyName != null)
            {
                return m_dialyName.text;
            }
            return string.Empty;
        }
        set
        {
            if (m_dialyName != null)
            {
                m_dialyName.text = value;
            }
        }
    }
    private void SetDailyTask()
    {
        if (m_dailyTask != null)
        {
            // The task name is placed between the markers "#u02" and "/u"; a task named X becomes
            // "#u02X/u".
            DialyName = string.Format("#u02{0}/u", m_dailyTask.GetName());
        }
    }
    /// <summary>
    /// Setting a value starts a 0.2-second NGUI TweenPosition on the background toward that local
    /// position instead of placing it at once.
    /// </summary>
    private Vector3 DailyTaskBgPosition
    {
        set
        {
            if (null != m_dailyTaskBg)
            {
                TweenPosition.Begin(m_dailyTaskBg, 0.2f, value);
            }
        }
    }
    private Vector3 DailyTaskIconPos
    {
        set
        {
            if (null != m_dailyTaskIcon)
            {
                TweenPosition.Begin(m_dailyTaskIcon.gameObject, 0.2f, value);
            }
        }
    }
    /// <summary>
    /// Assigns the onClick delegate rather than adding to it, so calling this again does not stack
    /// handlers.
    /// </summary>
    private void InitDailyButton()
    {
        if (m_dailyTaskIcon != null)
        {
            UIEventListener.Get(m_dailyTaskIcon.gameObject).onClick = TriggerDailyButton;
        }
    }
    /// <summary>
    /// Both layouts keep the background at y = 46 and the icon at y = -28; only x changes, with the
    /// background at 0 or -270 and the icon at -35 or 0.
    /// </summary>
    private void TriggerDailyButton(GameObject go)
    {
        ClickDailyButton = !ClickDailyButton;
        if (ClickDailyButton)
        {
            m_dailyTaskIcon.spriteName = "city_icon_mission_default";
            DailyTaskBgPosition = new Vector3(0, 46, 0);
            DailyTaskIconPos = new Vector3(-35, -28, 0);
        }
        else
        {
            m_dailyTaskIcon.spriteName = "city_icon_mission_select";
            DailyTaskBgPosition = new Vector3(-270, 46, 0);
            DailyTaskIconPos = new Vector3(0, -28, 0);
        }
    }
    /// <summary>
    /// Claims the reward when the cached task reports itself finished, otherwise sends the add
    /// request with the same id; with no cached task it does nothing.
    /// </summary>
    private void TriggerDailyTask()
    {
        if (m_dailyTask == null)
        {
            return;
        }
        if (m_dailyTask.CheckFinished())
        {
            CGameWorld.GetTaskManager().AwardFuMoTask(m_dailyTask.m_id);
        }
        else
        {
            CGameWorld.GetTaskManager().AddFuMoTask(m_dailyTask.m_id);
        }
    }
    /// <summary>
    /// Acts only when the text is non-empty, a task is cached and the text contains the task name
    /// as a substring; it then saves fight data with false and switches to the task's m_mapId on
    /// the server.
    /// </summary>
    private void GoToNPC(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            if (m_dailyTask == null)
            {
                return;
            }
            if (str.Contains(m_dailyTask.GetName()))
            {
                IcCommonUIManager.Instance.SaveOldFightData(false);
                CGameWorld.GetSceneManager().ChangeToMapServer(m_dailyTask.m_mapId);
            }
        }
    }
    #endregion

    #region ---------------- 对右侧门IcDynamicButtonsUI的操作 ------------------

    /// <summary>
    /// Indexed by the *_DYNAMIC_BUTTON constants 0 to 3; slots may be left unassigned in the
    /// inspector.
    /// </summary>
    [SerializeField]
    private GameObject[] m_dynamicButtons = new GameObject[4];

    private const int FRIEND_DYNAMIC_BUTTON = 0;
    private const int TEAM_DYNAMIC_BUTTON = 1;
    private const int MAIL_DYNAMIC_BUTTON = 2;
    private const int BOX_DYNAMIC_BUTTON = 3;
    private const int CITY_DYNAMIC_BUTTON = 4;

    private void TriggerMailEvent(GameObject go)
    {
        CGameWorld.GetMailDataManage().ShowMail();
    }
    public void ShowMailButton(bool isShow)
    {
        if (m_dynamicButtons[MAIL_DYNAMIC_BUTTON] != null)
        {
            m_dynamicButtons[MAIL_DYNAMIC_BUTTON].SetActive(isShow);
        }
    }
    /// <summary>
    /// Each assigned button gets its click handler and starts hidden; the update methods,
    /// ShowMailButton and UpdateChapterBox later reveal them as data appears.
    /// </summary>
    private void InitDynamicButtons()
    {
        if (m_dynamicButtons[FRIEND_DYNAMIC_BUTTON] != null)
        {
            UIEventListener.Get(m_dynamicButtons[FRIEND_DYNAMIC_BUTTON]).onClick = TriggerFriendButton;
            m_dynamicButtons[FRIEND_DYNAMIC_BUTTON].SetActive(false);
        }
        if (m_dynamicButtons[TEAM_DYNAMIC_BUTTON] != null)
        {
            UIEventListener.Get(m_dynamicButtons[TEAM_DYNAMIC_BUTTON]).onClick = TriggerTeamButton;
            m_dynamicButtons[TEAM_DYNAMIC_BUTTON].SetActive(false);
        }
        if (m_dynamicButtons[MAIL_DYNAMIC_BUTTON] != null)
        {
            UIEventListener.Get(m_dynamicButtons[MAIL_DYNAMIC_BUTTON]).onClick = TriggerMailEvent;
            m_dynamicButtons[MAIL_DYNAMIC_BUTTON].SetActive(false);
        }
        if (m_dynamicButtons[BOX_DYNAMIC_BUTTON] != null)
        {
            UIEventListener.Get(m_dynamicButtons[BOX_DYNAMIC_BUTTON]).onClick = TriggerBoxEvent;
            m_dynamicButtons[BOX_DYNAMIC_BUTTON].SetActive(false);
        }
    }
    /// <summary>
    /// Only the friend and team buttons are refreshed here; mail visibility comes from
    /// ShowMailButton and the box button from UpdateChapterBox.
    /// </summary>
    private void UpdateDynamicButton()
    {
        UpdateFriendButton();
        UpdateTeamButton();
    }
    /// <summary>
    /// Checks friend messages of type 5, the same type TriggerFriendButton reads with
    /// GetFriendTopMsg(5), so the button and its handler stay consistent.
    /// </summary>
    private bool IsHasFriend()
    {
        return CGameWorld.GetSocialityData().IsFriendMsgByType(5);
    }
    /// <summary>
    /// Besides the result, stores the invitation in the shared field data, which TriggerTeamButton
    /// later passes to the invite panel. When no IcTeamInvit exists, data keeps its previous value
    /// although false is returned.
    /// </summary>
    private bool IsHasTeam()
    {
        IcTeamInvit teamInvit = CGameWorld.GetTeamInvit();
        if (teamInvit != null)
        {
            data = teamInvit.GetInvitData();
            if (data != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Consumes a pending post-fight choice holding a window name. It acts only once the main-city
    /// map is loaded, but the choice is cleared in every case, so a choice made while the map is
    /// not ready is dropped, not retried.
    /// </summary>
    public void HandleEventFromFightScence()
    {
        if (!string.IsNullOrEmpty(IcCommonUIManager.Instance.FightDeadChoose))
        {
            if (CGameWorld.GetMap().IsMainCityMap() && CGameWorld.GetMap().IsLoaded())
            {
                if (IcCommonUIManager.Instance.FightDeadChoose == EWindowName.worldmapui.ToString())
                {
                    //清掉旧的任务目标，以免影响客户端的寻路判断
                    IcCommonUIManager.Instance.TaskMapId = 0;
                    // Opens the world map; the goto target becomes EMD_DiffMap unless it is
                    // already EMD_MiJingAward, which is kept.
                    IcCommonUIManager.Instance.OpenWorldMap(IcCommonUIManager.Instance.FightDeadChoose);
                    if (IcCommonUIManager.Instance.gotoTarget != EMaterialDefault.EMD_MiJingAward)
                    {
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_DiffMap;
                    }
                }
                else
                {
                    // For any other window name, the map-type window is switched off first and the
                    // named window is then shown with EWT_None.
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow(IcCommonUIManager.Instance.FightDeadChoose, EWindowOpenType.EWT_None, false);
                }
            }

            IcCommonUIManager.Instance.FightDeadChoose = string.Empty;
        }
    }
    /// <summary>
    /// Uses the invitation captured by the last IsHasTeam call. The panel is activated before the
    /// IcTeamInviteUI lookup, so it shows even if that component is missing.
    /// </summary>
    private void TriggerTeamButton(GameObject go)
    {
        if (data != null)
        {
            m_invitPanel.SetActive(true);
            IcTeamInviteUI teamInviteUI = m_invitPanel.GetComponent<IcTeamInviteUI>();
            if (teamInviteUI != null)
            {
                // Passes the team index with the invitation and no friend message;
                // TriggerFriendButton calls the same method with the friend index and the reverse
                // pair of arguments.
                teamInviteUI.HandleDynamicEvent(TEAM_DYNAMIC_BUTTON, data, null);
            }
        }
    }

    #region ---------------- FriendButton  -------------------
    /// <summary>
    /// Copies the result of IsHasFriend straight into the button's active state; with no button
    /// assigned, nothing happens.
    /// </summary>
    public void UpdateFriendButton()
    {
        if (m_dynamicButtons[FRIEND_DYNAMIC_BUTTON] != null)
        {
            if (IsHasFriend())
            {
                m_dynamicButtons[FRIEND_DYNAMIC_BUTTON].SetActive(true);
            }
            else
            {
                m_dynamicButtons[FRIEND_DYNAMIC_BUTTON].SetActive(false);
            }
        }
    }
    #region -------------- TeamButton ------------------
    public void UpdateTeamButton()
    {
        if (m_dynamicButtons[TEAM_DYNAMIC_BUTTON] != null)
        {
            if (IsHasTeam())
            {
                m_dynamicButtons[TEAM_DYNAMIC_BUTTON].SetActive(true);
            }
            else
            {
                m_dynamicButtons[TEAM_DYNAMIC_BUTTON].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Gives the separate m_friendButton the same handler as the friend dynamic button.
    /// </summary>
    private void InitFriendButtons()
    {
        if (m_friendButton != null)
        {
            UIEventListener.Get(m_friendButton).onClick = TriggerFriendButton;
        }
    }
    /// <summary>
    /// Takes the top friend message of type 5; when none is returned, the panel stays closed.
    /// </summary>
    private void TriggerFriendButton(GameObject go)
    {
        strFriendMsg friendMsg = CGameWorld.GetSocialityData().GetFriendTopMsg(5);
        if (friendMsg != null)
        {
            m_invitPanel.SetActive(true);
            IcTeamInviteUI teamInviteUI = m_invitPanel.GetComponent<IcTeamInviteUI>();
            if (teamInviteUI != null)
            {
                teamInviteUI.HandleDynamicEvent(FRIEND_DYNAMIC_BUTTON, null, friendMsg);
            }
        }
    }
    private void ShowFriendButton()
    {

    }
    #endregion
    #endregion
    #endregion
    #region ---------------- 对左侧门IcCityHandUI的操作 ------------------

    #region ---------------- 对左侧中间部分IcCartoonListUI的操作 ------------------

    [SerializeField]
    private GameObject m_invitPanel;
    /// <summary>
    /// Invitation shared across frames: written by IsHasTeam and read by TriggerTeamButton.
    /// </summary>
    private IcInvitData data;

    #endregion

    #region ---------------- 对左侧底部IcCityHandUI_3的操作 ------------------

    [SerializeField]
    private GameObject m_friendButton; // 邀请按钮

    #endregion

    #region ---------------- 对左侧底部30 ICCityIconState的操作 ------------------
    private IcRegulator m_chengjiuReg;
    [SerializeField]
    private UISprite m_chengJiuTip; // 成就菜单提示

    [SerializeField]
    private UISprite m_roleTip; // 提示升星
    [SerializeField]
    private UISprite m_strengthTip; // 提示强化
    [SerializeField]
    private UISprite m_equipStrengthTip;
    [SerializeField]
    private UISprite m_shengwuStrengthTip;
    [SerializeField]
    private UISprite m_backTip; // 提示背包
    [SerializeField]
    private UISprite m_operateTip; // 提示经脉
    private IcDynamicMenu m_shrinkMenu;
    [SerializeField]
    private UISprite m_junXianTip; // 提示军衔
    [SerializeField]
    private UISprite m_huoyueTip; // 活跃度
    [SerializeField]
    private UISprite m_fuLiTip;//福利
    [SerializeField]
    private UISprite m_activityTip;
    [SerializeField]
    private UISprite m_chouJiangTip;//抽奖
    [SerializeField]
    private UISprite m_heroGetTip;//英雄礼包
    [SerializeField]
    private UISprite m_opActivityTip;//运营活动
    [SerializeField]
    private UISprite m_qiRiActivityTip;//七日活动可领取｜进行中
    [SerializeField]
    private UISprite m_guildTip;//军团申请提示
    [SerializeField]
    private UISprite m_jinJiTip;//竞技场可以领取奖励提示
    /// <summary>
    /// Every tip is recomputed from current game data on each call. The whole refresh is skipped
    /// while there is no main role, because most of the setters call MainRole() without checking
    /// it. UpdateOnlineTime is also run here, so the online timer refreshes at the same rate as the
    /// tips.
    /// </summary>
    private void SetGameTip()
    {
        if (CGameWorld.MainRole() == null)
        {
            return;
        }
        SetRoleTip();
        SetStrengthTip();
        SetBackTip();
        SetOperateTip();
        SetJunXianTip();
        SetHuoYueTip();
        SetActivityTip();
        SetChouJiangTip();
        UpdateOnlineTime();
        SetHeroGetTip();
        SetFuLiTip();
        SetOpActivityTip();
        SetQiRiTip();
        SetGuildTip();
        SetJinjiTip();
        SetChengJiuTip();
    }

    // 成就
    private bool ChengJiuTip
    {
        set
        {
            if (m_chengJiuTip != null)
            {
                m_chengJiuTip.enabled = value;
            }
        }
    }
    private void SetChengJiuTip()
    {
        if (CGameWorld.GetChengJiuData().IsHasFinishedChengJiu())
        {
            ChengJiuTip = true;
        }
        else
        {
            ChengJiuTip = false;
        }
    }

    // 角色
    private bool RoleTip
    {
        set
        {
            if (m_roleTip != null)
            {
                m_roleTip.enabled = value;
            }
        }
    }
    /// <summary>
    /// The role dot is lit when any servant can gain a star or advance, or when the role manager
    /// reports a new JunXian skill.
    /// </summary>
    private void SetRoleTip()
    {
        if (IsCanShengXing() || CGameWorld.GetRoleManager().IsContainNewJunXianSkill())
        {
            RoleTip = true;
        }
        else
        {
            RoleTip = false;
        }
    }
    /// <summary>
    /// Returns true at once when the main role's saved attribute at index 2 is 10 or more.
    /// Otherwise it scans the list from GetServantRoleList(true) and stops at the first servant
    /// that can gain a star or advance; a value of 9 with no such servant gives false.
    /// </summary>
    private bool IsCanShengXing()
    {
        int iLvlId = CGameWorld.MainRole().GetSaveAttr(2);

        if (iLvlId >= 10)
        {
            return true;
        }

        List<IcRole> servants = CGameWorld.MainRole().GetServantRoleList(true);
        for (int i = 0; i < servants.Count; i++)
        {
            if (servants[i].IsCanLvlUpStar() || servants[i].IsCanAdvance())
            {
                return true;
            }
        }
        return false;
    }
    // 强化
    private bool StrengthTip
    {
        set
        {
            if (m_strengthTip != null)
            {
                m_strengthTip.enabled = value;
            }
        }
    }
    private bool EquipStrengthTip
    {
        set
        {
            if (m_equipStrengthTip != null)
            {
                m_equipStrengthTip.enabled = value;
            }
        }
    }
    private bool ShengwuStrengthTip
    {
        set
        {
            if (m_shengwuStrengthTip != null)
            {
                m_shengwuStrengthTip.enabled = value;
            }
        }
    }
    /// <summary>
    /// One check drives both the strength and the equipment-strength sprites.
    /// </summary>
    public void SetStrengthTip()
    {
        bool tip = IsCanStrength();
        StrengthTip = tip;
        EquipStrengthTip = tip;
    }
    /// <summary>
    /// Checks formation slots 0 to 2 through GetZhenServant; empty slots are skipped, and the first
    /// servant able to strengthen ends the search.
    /// </summary>
    private bool IsCanStrength()
    {
        for (int i = 0; i < 3; i++)
        {
            IcRole role = CGameWorld.MainRole().GetZhenServant(i);
            if (role != null)
            {
                if (role.IsCanStrength())
                {
                    return true;
                }
            }
        }
        return false;
    }

    // 背包
    private bool BackTip
    {
        set
        {
            if (m_backTip != null)
            {
                m_backTip.enabled = value;
            }
        }
    }
    /// <summary>
    /// The backpack dot follows whether debris can be combined.
    /// </summary>
    public void SetBackTip()
    {
        BackTip = CGameWorld.GetDebrisManage().IsHasDebrisHeCheng();
    }
    private bool OperateTip
    {
        set
        {
            if (m_operateTip != null)
            {
                m_operateTip.enabled = value;
            }
        }
    }
    /// <summary>
    /// While the shrink menu exists and reports IsClick, the dot is switched on when any of the six
    /// checks holds; when the menu is missing or not clicked, the dot is switched off.
    /// </summary>
    public void SetOperateTip()
    {
        if (ShrinkMenu != null && ShrinkMenu.IsClick)
        {
            if (IcCommonUIManager.Instance.IsCanSkill()
                || IcCommonUIManager.Instance.IsCanAdvance()
                || IcCommonUIManager.Instance.StrengthTip
                || CGameWorld.GetDebrisManage().IsHasDebrisHeCheng()
                || CGameWorld.GetUIDataManager().IsContainActivityTip()
                || CGameWorld.GetUIDataManager().IsContainChouJiangTip()
                )
            {
                OperateTip = true;
            }
        }
        else
        {
            OperateTip = false;
        }
    }
    /// <summary>
    /// Finds the first IcDynamicMenu among this object's children on first use and caches it; the
    /// search repeats on each access until one is found.
    /// </summary>
    private IcDynamicMenu ShrinkMenu
    {
        get
        {
            if (m_shrinkMenu == null)
            {
                m_shrinkMenu = gameObject.GetComponentInChildren<IcDynamicMenu>();
            }
            return m_shrinkMenu;
        }
    }
    // 军衔
    private bool JunXianTip
    {
        set
        {
            if (m_junXianTip != null)
            {
                m_junXianTip.enabled = value;
            }
        }
    }
    private void SetJunXianTip()
    {
    }
    private bool HuoYueTip
    {
        set
        {
            if (m_huoyueTip != null)
            {
                m_huoyueTip.enabled = value;
            }
        }
    }
    /// <summary>
    /// 设置日常的红点提示
    /// </summary>
    public void SetHuoYueTip(bool force = false)
    {
        HuoYueTip = CGameWorld.MainRole().IsContainDailyTip();
    }
    // 福利
    private bool FuLiTip
    {
        set
        {
            if (m_fuLiTip != null)
            {
                m_fuLiTip.enabled = value;
            }
        }
    }
    /// <summary>
    /// Both conditions must hold: the role has the monthly VIP and the month-card award can be
    /// collected now.
    /// </summary>
    private void SetFuLiTip()
    {
        bool tip = CGameWorld.MainRole().IsVIPMonth() && CGameWorld.MainRole().CanGetMonthCardAward();
        FuLiTip = tip;
    }

    //活动
    private bool ActivityTip
    {
        set
        {
            if (m_activityTip != null)
            {
                m_activityTip.enabled = value;
            }
        }
    }
    private void SetActivityTip()
    {
        ActivityTip = CGameWorld.GetUIDataManager().IsContainActivityTip();
    }

    //抽奖
    private bool ChouJiangTip
    {
        set
        {
            if (m_chouJiangTip != null)
            {
                m_chouJiangTip.enabled = value;
            }
        }
    }
    private void SetChouJiangTip()
    {
        ChouJiangTip = CGameWorld.GetUIDataManager().IsContainChouJiangTip();
    }
    private bool HeroGetTip
    {
        set
        {
            if (m_heroGetTip != null)
            {
                m_heroGetTip.enabled = value;
            }
        }
    }
    /// <summary>
    /// Lit only while the main role reports the EHuoDongState_7_LiBao_0_Can state.
    /// </summary>
    private void SetHeroGetTip()
    {
        HeroGetTip = CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can);
    }
    private bool OpActivityTip
    {
        set
        {
            if (m_opActivityTip != null)
            {
                m_opActivityTip.enabled = value;
            }
        }
    }
    /// <summary>
    /// Lit in either of two cases: an online gift is ready and the OnlineGift activity exists, or
    /// at least one free fortune-wheel spin remains and the FortuneWheel activity exists. With no
    /// ready gift and zero free spins, the dot stays off.
    /// </summary>
    private void SetOpActivityTip()
    {
        OpActivityTip = (IcOpActivityData.HasOnlineGift() && IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift))
            || (CGameWorld.MainRole().GetFreeFortuneWheelChance() > 0 && IcOpActivityData.HasActivity(eOperatingActivity.FortuneWheel));
    }
    private bool QiRiActivityTip
    {
        set
        {
            if (m_qiRiActivityTip != null)
            {
                m_qiRiActivityTip.enabled = value;
            }
        }
    }
    private void SetQiRiTip()
    {
        QiRiActivityTip = CGameWorld.MainRole().IsHave7DayActivity();
    }
    private bool GuildTip
    {
        set
        {
            if (m_guildTip != null)
            {
                m_guildTip.enabled = value;
            }
        }
    }
    /// <summary>
    /// Only a role whose m_iGuildZhiWei equals 3 can see the guild-request dot; any other value
    /// forces it off.
    /// </summary>
    private void SetGuildTip()
    {
        if (CGameWorld.MainRole().m_iGuildZhiWei == 3)
        {
            GuildTip = CGameWorld.GetUIDataManager().IsHasGuildRequestMsg;
        }
        else
        {
            GuildTip = false;
        }
    }
    private bool JinjiTip
    {
        set
        {
            if (m_jinJiTip != null)
            {
                m_jinJiTip.enabled = value;
            }
        }
    }
    private void SetJinjiTip()
    {
        JinjiTip = CGameWorld.GetUIDataManager().IsContainJingjiChangTip();
    }
    #endregion
    #endregion

    #region ---------------- 对等级提升式引导IcGradeGuildII_01的操作 ------------------

    /// <summary>
    /// Interval in seconds given to the IcRegulator in InitGradeGuild; Update runs SetGradeGuild
    /// and SetGameTip whenever that regulator reports ready.
    /// </summary>
    private const float m_gradeGuildTime = 1f;
    private IcRegulator m_unloadUnusedGuild;
    [SerializeField]
    private IcGradeGuildUI m_guildUI;
    private void InitGradeGuild()
    {
        m_unloadUnusedGuild = new IcRegulator(m_gradeGuildTime);
    }
    /// <summary>
    /// Runs only when the data manager's BLvlUp flag is set, and clears the flag first. An early
    /// return (app not initialised, no map, not in the main city, or level not above CurrentLvl)
    /// therefore drops that level-up notice instead of retrying. CurrentLvl only advances at the
    /// end of the full path.
    /// </summary>
    private void SetGradeGuild()
    {
        LorviVanDataManager uiDataManager = CGameWorld.GetUIDataManager();

        if (uiDataManager == null)
        {
            return;
        }

        if (uiDataManager.BLvlUp)
        {
            uiDataManager.BLvlUp = false;
            if (!CGameWorld.GetApp().init)
            {
                return;
            }
            if (CGameWorld.GetMap() == null)
            {
                return;
            }
            if (!CGameWorld.GetMap().IsMainCityMap())
            {
                return;
            }
            int curLvl = CGameWorld.GetUIDataManager().RoleLvl;
            // For example, RoleLvl 12 with CurrentLvl 12 returns here and leaves CurrentLvl
            // untouched.
            if (curLvl <= uiDataManager.CurrentLvl)
            {
                return;
            }
            if (!IcNewGuideManagerUI.Instance.IsInNewGuild)
            {
                if (gameObject.GetComponentInChildren<IcDynamicMenu>() != null)
                {
                    gameObject.GetComponentInChildren<IcDynamicMenu>().SetAddButtonEffect(curLvl);
                }
            }
            IcGradeGuild gradeGuild = null;
            // Walks down from the new level to one above the last handled level and keeps the
            // first guide found, which is the highest one crossed. From CurrentLvl 10 to RoleLvl
            // 13 it checks 13, 12 and 11, so a guide defined only at 11 is still picked.
            for (int i = curLvl; i >= uiDataManager.CurrentLvl + 1; i--)
            {
                gradeGuild = CGameWorld.GetRoleManager().GetGuildByLvl(i);
                if (gradeGuild != null)
                {
                    break;
                }
            }
            if (!IcNewGuideManagerUI.Instance.IsInNewGuild)
            {
                if (gradeGuild != null)
                {
                    // When a button guide exists for the new level, the guide's panel is handled
                    // after a delay by ShowEffectButton; otherwise the grade guide UI opens at
                    // once. Both paths set FightDeadChooseEnable to true.
                    IcButtonGuide uiButton = CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(curLvl);
                    if (uiButton != null)
                    {
                        StartCoroutine(ShowEffectButton(gradeGuild));
                    }
                    else
                    {
                        if (m_guildUI != null)
                        {
                            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
                            m_guildUI.gameObject.SetActive(true);
                            m_guildUI.IntoNewPanel(gradeGuild);
                        }
                    }
                }
            }
            // Recorded even when an active new-player guide kept the panels from showing, so
            // guides for these levels are not offered again.
            uiDataManager.CurrentLvl = curLvl;
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the 1.5-second delay stretches when Time.timeScale is
    /// lowered.
    /// </summary>
    private IEnumerator ShowEffectButton(IcGradeGuild pGuide)
    {
        yield return new WaitForSeconds(1.5f);
        CGameWorld.GetUIDataManager().HandleGradeGuide(null, pGuide.iPanel);
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
    }
    #endregion

    [SerializeField]
    private UILabel cardinalLine;

    /// <summary>
    /// Shows, through the localized "CardinalLine" format, the level and name of the first list
    /// entry whose iLvl is above the main role's level. When the level is at or past the last
    /// entry's iLvl, the label's parent is hidden instead. With levels [5, 10, 20]: level 12 shows
    /// 20, and level 25 hides the label on the first pass. An empty list changes nothing.
    /// </summary>
    void CardinalLineTips()
    {
        List<IcGradeGuild> all = CGameWorld.GetRoleManager().m_oAllGradeGuild;
        int lv = CGameWorld.MainRole().GetLevel();
        for (int i = 0; i < all.Count; i++)
        {
            if (lv < all[i].iLvl)
            {
                //文本
                cardinalLine.text = string.Format(Language.Get("CardinalLine"), all[i].iLvl, all[i].GetName());
                break;
            }

            if (lv >= all[all.Count - 1].iLvl)
            {
                //满级隐藏
                NGUITools.SetActive(cardinalLine.gameObject.transform.parent.gameObject, false);
                break;
            }
        }
    }
    #region -------------- 对新物品清单的操作，在左侧30状态 IcCityHandUI_3的操作 ------------------

    [SerializeField]
    private GameObject m_newItemObj;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_newItem;
    [SerializeField]
    private UILabel m_lableName;

    private CIsObject m_newObject;
    private IcRole m_newRole;

    /// <summary>
    /// The popup starts hidden, with ClickUseNewItem as its click handler.
    /// </summary>
    private void InitNewItemObj()
    {
        UIEventListener.Get(m_newItemObj).onClick = ClickUseNewItem;
        m_newItemObj.SetActive(false);
    }
    /// <summary>
    /// Works through IcCommonUIManager.m_newItemList one item at a time. While the popup is
    /// showing, it only checks that the item is still in the backpack and closes the popup if it is
    /// gone. While hidden, it takes the front item and looks in formation slots 0 to 2 for a
    /// servant whose metier can use it and for whom IcHeroEquipManage.Compare against the item
    /// equipped in that part returns a negative value. Items with no such servant are discarded,
    /// and the method calls itself for the next one, so one call can drain several entries.
    /// </summary>
    public void UpdateCheckNewItem()
    {
        if (m_newItemObj.activeSelf)
        {
            if (null != m_newItemObj)
            {
                if (CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_newObject.m_oId) == null)
                {
                    m_newItemObj.SetActive(false);
                    m_newObject = null;
                    m_newRole = null;
                }
            }
            return;
        }

        if (IcCommonUIManager.Instance.m_newItemList.Count < 1)
        {
            return;
        }

        m_newObject = IcCommonUIManager.Instance.m_newItemList[0];
        IcCommonUIManager.Instance.m_newItemList.RemoveAt(0);
        m_newRole = null;

        CIsItem crtItem = m_newObject.QueryItem();

        for (int i = 0; i < 3; i++)
        {
            IcRole role = CGameWorld.MainRole().GetZhenServant(i);
            if (role == null)
            {
                continue;
            }
            if (crtItem.CanUseByMetier(role))
            {
                if (IcHeroEquipManage.Compare(m_newObject, role.GetEquipBox().FindPetItemByPort(crtItem.m_ePart)) < 0)
                {
                    m_newRole = role;
                    break;
                }
            }
        }
        if (m_newObject != null && m_newRole != null)
        {
            // The slot is rebuilt each time: old children are deleted, a fresh copy of the
            // template is added, and it shows the item with IsEnable false.
            CUtil.DeleteAllChildren(m_newItem);
            IcSlot slot1 = CUtil.AddChild(m_newItem, m_templateSlot).GetComponent<IcSlot>();
            if (null != slot1)
            {
                slot1.ServedObj = m_newObject;
                slot1.IsEnable = false;
            }
            m_lableName.text = m_newObject.QualityName;
            m_newItemObj.SetActive(true);
        }
        else
        {
            UpdateCheckNewItem();
        }
    }
    /// <summary>
    /// Plays a click sound, then equips only if the item is still in the backpack. GivePetItemNum
    /// is reset, GivePetItem is called with true and, if that returns true, again with false. A
    /// green "attribute: +value" line, built from the item's m_iRoleAttr1 and data attribute 2,
    /// then goes to the text effect manager. The popup closes and is cleared whether or not
    /// equipping happened.
    /// </summary>
    private void ClickUseNewItem(GameObject go)
    {
        if (m_newObject == null || m_newRole == null)
        {
            return;
        }
        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("mapnode"), 1f, false, eAudioType.SoundUI);
        if (CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_newObject.m_oId) != null)
        {
            CGameWorld.MainRole().GivePetItemNum = 0;
            if (m_newRole.GivePetItem(m_newObject, true))
            {
                m_newRole.GivePetItem(m_newObject, false);

                List<string> lst = new List<string>();
                string str = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(m_newObject.QueryItem().m_iRoleAttr1), m_newObject.QueryData().GetAttr(2));
                lst.Add(IcColorDB.GetColorFormatStr(Color.green, str));
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(lst);
                }
            }
        }
        m_newItemObj.SetActive(false);
        m_newObject = null;
        m_newRole = null;
    }
    #endregion

    #region -------------- 对宝箱按钮的操作，在左侧30状态 IcCityHandUI_3的操作 ------------------
    /// <summary>
    /// Shows the box button as soon as the main role has a ChapterBox; it is never hidden here,
    /// only in TriggerBoxEvent when clicked.
    /// </summary>
    private void UpdateChapterBox()
    {
        if (CGameWorld.MainRole().ChapterBox == null)
        {
            return;
        }
        if (m_dynamicButtons[BOX_DYNAMIC_BUTTON].activeSelf)
        {
            return;
        }

        m_dynamicButtons[BOX_DYNAMIC_BUTTON].SetActive(true);
    }
    /// <summary>
    /// The button hides before the null check, so a click with no chapter box still hides it.
    /// Otherwise the goto target is set to EMD_ChapterBox and the world map opens.
    /// </summary>
    private void TriggerBoxEvent(GameObject go)
    {
        m_dynamicButtons[BOX_DYNAMIC_BUTTON].SetActive(false);
        stMapNodeTrace mapTrace = CGameWorld.MainRole().ChapterBox;
        if (mapTrace == null)
        {
            return;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChapterBox;
        IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
    }
    #endregion

    #region -------------- 对在线时间提示的操作，在左侧30状态 IcCityHandUI_2的操作 ------------------
    [SerializeField]
    private UISprite m_onlineTip;
    [SerializeField]
    private UILabel m_onlineTime;

    private bool OnlineTip
    {
        set
        {
            if (m_onlineTip != null)
            {
                m_onlineTip.enabled = value;
            }
        }
    }
    /// <summary>
    /// When the OnlineGift activity exists and a gift is ready, the dot lights and the timer shows
    /// zero. Otherwise the remaining time is iNeedTime of the gift at onlineGiftIndex minus the
    /// seconds since onlineGiftGetTime, with both values clamped at zero. For example, iNeedTime
    /// 600, server time 1000 and get time 700 give 300 seconds, formatted by CUtil.GetFromTimeNum.
    /// A missing gift or no remaining time leaves "00:00:00".
    /// </summary>
    private void UpdateOnlineTime()
    {
        bool canget = IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift) && IcOpActivityData.HasOnlineGift();
        OnlineTip = canget;
        if (canget)
        {
            m_onlineTime.text = "00:00:00";
            return;
        }

        string str = null;
        stOnlineGift gift = CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);
        str = "00:00:00";
        if (gift != null)
        {
            int dtime = (CGameWorld.GetApp().serverTime) - IcOpActivityData.onlineGiftGetTime;
            dtime = Mathf.Max(0, dtime);
            int time = gift.iNeedTime - dtime;
            time = Mathf.Max(0, time);
            if (time > 0)
            {
                str = CUtil.GetFromTimeNum(time, false);
            }
        }

        m_onlineTime.text = str;
    }

    #endregion

    #region ---------------- 对战后返回页有关FUNCTION 的操作 ------------------

    /// <summary>
    /// 进入地宫重置的默认关卡
    /// </summary>
    public void enterDungeonAgain()
    {
        // A positive last_map_id is looked up and entered. The id is reset to -1 afterwards in
        // every case, so each stored request runs at most once.
        if (IcCommonUIManager.Instance.last_map_id > 0)
        {
            IcMapSetting mapSet = CGameWorld.GetSceneManager().GetMapSetting(IcCommonUIManager.Instance.last_map_id);
            if (mapSet != null)
            {
                IcMapInfoUI.ChangeToMap(mapSet);
            }
        }
        IcCommonUIManager.Instance.last_map_id = -1;
    }

    #endregion
    /// <summary>
    /// Run by OnEnable each time the HUD is shown, and also public; the panel is hidden first, then
    /// the mail check, button refresh and tip refresh follow.
    /// </summary>
    public void OnCityHandleEnable()
    {
        InitDailyTask();
        CGameWorld.GetMailDataManage().SendCheckHaveMail();
        UpdateDynamicButton();
        SetGameTip();
    }
    /// <summary>
    /// Unity calls OnEnable before Start, so the first OnCityHandleEnable runs before click
    /// handlers, the grade-guide regulator and the new-item popup are set up; until then, the guide
    /// part of Update stays idle.
    /// </summary>
    void Start()
    {
        InitDailyButton();
        InitDynamicButtons();
        InitGradeGuild();
        InitNewItemObj();
        m_chengjiuReg = new IcRegulator(5);

        // Registers this instance as the manager's city HUD; OnDestroy clears it again.
        IcCommonUIManager.Instance.CityHandUIManage = this;
    }
    void OnDestroy()
    {
        IcCommonUIManager.Instance.CityHandUIManage = null;
    }
    void OnEnable()
    {
        OnCityHandleEnable();
    }

    /// <summary>
    /// Two separate cadences run here: a fixed one-second block driven by m_iTime, and the
    /// regulator-driven guide and tip refresh.
    /// </summary>
    void Update()
    {
        m_iTime += Time.deltaTime;
        if (m_iTime > 1f)
        {
            m_iTime = 0f;
            CGameWorld.GetMailDataManage().SendCheckHaveMail();

            //统一在这里做界面刷新的心跳包
            UpdateCheckNewItem();
            
            UpdateChapterBox();

            CardinalLineTips();
        }

        #region -------------- 对下方IcCityHandleUI的操作 ------------------
        // The null check covers frames before Start has created the regulator.
        if (m_unloadUnusedGuild != null)
        {
            if (m_unloadUnusedGuild.IsReady())
            {
                SetGradeGuild();
                SetGameTip();
            }
        }
        #endregion
    }
}

public struct CityUIRoleInfo
{
    public int level;
    public int currentTili;
    public int currentNaili;
    public int vipLevel;
    public int zhanli;
    public int exp;
    /// <summary>
    /// Fills every field with one value, -1 by default. For a struct, a bare new CityUIRoleInfo()
    /// uses the implicit parameterless constructor and leaves every field at zero, so an argument
    /// must be given to get -1.
    /// </summary>
    public CityUIRoleInfo(int initValue = -1)
    {
        level = initValue;
        currentTili = initValue;
        currentNaili = initValue;
        vipLevel = initValue;
        zhanli = initValue;
        exp = initValue;
    }
}

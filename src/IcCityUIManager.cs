/*
 * Runs the city main-screen HUD. Each frame it refreshes the tracked-task line, the chat-tip state
 * and the daily-activity counter. Every half second it also refreshes the hero panel and
 * experience bar, through the IcRegulator created in Start. Role values are cached in m_info, so
 * level, the two saved attributes, VIP level and combat power are only rewritten when they change.
 * m_taskId holds the last task shown; OnEnable resets it so the task line is redrawn. Click
 * handlers on the hero icon, activity label, add button and task toggle open or move windows
 * through IcCommonUIManager.
 */
using System.Text;
using System.Collections.Generic;

using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class IcCityUIManager : MonoBehaviour
{
    /// <summary>
    /// Number of divider sprites SetExpSpace places. It bounds the loop over m_spaceSprites, so the
    /// serialized array must hold at least this many entries.
    /// </summary>
    const int SPACE_NUM = 9;
    float m_scaleW, m_ScaleH;

	//角色信息上次的状态
	private CityUIRoleInfo m_info;

    Vector3 m_rolePosition;
    int m_serverX;
    int m_serverZ;

    public GameObject m_taskParent = null;
    public GameObject m_taskPrefab = null;

    [SerializeField]
    private UILabel m_taskName;
    [SerializeField]
    private UILabel m_taskKill;
    [SerializeField]
    private IcRichText m_taskTarget;
    /// <summary>
    /// Task taken from slot 0 of the task manager's now-doing list on the latest UpdateTaskShow
    /// call.
    /// </summary>
    IcTask pNowTask = null;

    /// <summary>
    /// Name or state text last shown for the tracked task. TriggerNormalTask only acts when it is
    /// non-empty. It keeps its previous value whenever no branch in UpdateTaskShow assigns it.
    /// </summary>
    string roleText = "";
    //活跃
    [SerializeField]
    private IcRichText huoyuelbl;

    //任务
    [SerializeField]
    private GameObject m_roleSelectedPanel;
    [SerializeField]
    private GameObject m_taskZuiZong;
    [SerializeField]
    private UISprite m_taskIcon;

    //聊天
    bool m_privateChatTip = false;
    [SerializeField]
    private UISprite m_chatTip;
    [SerializeField]
    private IcMessageQueue m_chatQueue;

    //英雄的相关信息
    [SerializeField]
    private UILabel m_heroName;
    [SerializeField]
    private UILabel m_heroLevel;
    [SerializeField]
    private UISprite m_heroIcon;

    [SerializeField]
    private UISlider m_TiLiSlider;
    [SerializeField]
    private UILabel m_TiLiValue;

    [SerializeField]
    private UISlider m_nailiSlider;
    [SerializeField]
    private UILabel m_nailiValue;

    [SerializeField]
    private IcScreenText m_vipLvl;

    [SerializeField]
    private UILabel m_roleFight;

    [SerializeField]
    private IcMoneyInfoUI m_moneyInfo = null;

    IcRole m_fightRole = null;
    IcPlayer m_mainRole = null;

    //刷新频率
    IcRegulator m_refreshRoleInfoTime;

    [SerializeField]
    private GameObject m_addButton;

    [SerializeField]
    private GameObject m_addTiliNaili;

    //经验条
    [SerializeField]
    private UISlider m_expSlider;
    [SerializeField]
    private UILabel m_expNums;
	[SerializeField]
	private UISprite m_expBackbg;

    /// <summary>
    /// Divider sprites over the experience bar. SetExpSpace spaces them evenly along the bar.
    /// </summary>
    [SerializeField]
    private UISprite[] m_spaceSprites = new UISprite[9];
    private StringBuilder sb = new StringBuilder(16);
	/// <summary>
	/// 记录当前显示的任务id，用于主界面任务的显示
	/// </summary>
    private int m_taskId = -1;
    //任务按钮是否点击
    bool isClickTaskButton = true;
    // Use this for initialization
    void Start()
    {
        //角色信息
        InitBaseInfo();
        // Binds the add button so a click activates m_addTiliNaili.
        InitAddButton();
        // Divider positions are computed once here from the UI camera and root at start-up. They
        // are not recalculated later.
        SetExpSpace();
        InitHuoyueLink();
    }

    /// <summary>
    /// Runs every frame. The task and chat checks compare against cached state and skip redundant
    /// writes. The activity counter is recomputed and its collider resized on every frame.
    /// </summary>
    void Update()
    {
        UpdateTaskShow();
        //聊天信息
        SetChatTip();
		// Only does work when the half-second regulator is ready; see InitBaseInfo.
		UpdateInfo ();
        updateHuoyueProgress();
    }



    /// <summary>
    /// Replaces all children of m_taskParent with one new instance of m_taskPrefab. It hands that
    /// instance the task, asks it to render its text, then moves it to the parent's origin.
    /// </summary>
    void CreateTaskList(IcTask task)
    {
        if (m_taskParent == null && m_taskPrefab == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_taskParent);
        GameObject go = CUtil.AddChild(m_taskParent, m_taskPrefab);
        IcTaskUIText taskInfo = go.GetComponent<IcTaskUIText>();
        if (taskInfo != null)
        {
            taskInfo.m_oTask = task;
            taskInfo.SetText();
        }
        go.transform.localPosition = new Vector3(0, 0, 0);
    }


    /// <summary>
    /// Resetting the shown task id on every enable makes UpdateTaskShow redraw the task line on the
    /// next frame, even if the same task is still current.
    /// </summary>
    void OnEnable()
    {
        OnCityUiEnable();
    }

    #region 任务

    /// <summary>
    /// This setter and the ones like it write to their widget only when it is assigned, so an
    /// unwired widget is skipped.
    /// </summary>
    string TaskName
    {
        set
        {
            if (null != m_taskName)
            {
                m_taskName.text = value;
            }
        }
    }
    string TaskKillText
    {
        set
        {
            if (null != m_taskKill)
            {
                m_taskKill.text = value;
            }
            
        }
    }

    string TaskTargetText
    {
        set
        {
            if (null != m_taskTarget)
            {
                m_taskTarget.text = value;
            }
        }
    }


    public void OnCityUiEnable()
    {
        m_taskId = -1;
    }

    /// <summary>
    /// Redraws the task line only when the current task differs from m_taskId or the common UI
    /// reports a role level-up. It clears that flag, so each level-up causes a single redraw.
    /// </summary>
    public void UpdateTaskShow()
    {
        // Only slot 0 of the now-doing list is considered. A null there leaves the display
        // untouched.
        pNowTask = CGameWorld.GetTaskManager().m_pNowDoTask[0];
		//角色升级时，需要刷新一次任务显示状态
        if (pNowTask != null && (pNowTask.m_id != m_taskId || IcCommonUIManager.Instance.IsRoleLevelUp))
        {
            IcCommonUIManager.Instance.IsRoleLevelUp = false;
            // Recorded before the level check, so an under-levelled task is not re-evaluated every
            // frame. Only a new task or a level-up triggers the next check.
            m_taskId = pNowTask.m_id;
            IcRoleInfo taskRole = null;
            int level = CGameWorld.MainRole().GetLevel();
            // Example: at role level 8 with a task level of 10, the FormatNewMainTask text is
            // formatted with 10. It then returns without changing roleText.
            if (level < pNowTask.m_level)
            {
                TaskTargetText = string.Format(Language.Get("FormatNewMainTask"), pNowTask.m_level);  
                return;
            }


            // Three cases choose the text. A task not yet taken shows its start NPC's name. A
            // taken and finished task shows its end NPC's name. A taken, unfinished task of type
            // 604 shows the task's own state text. Any other task reuses the previous roleText.
            if (!CGameWorld.GetTaskManager().IsNowTask(pNowTask.m_id))
            {
                taskRole = CGameWorld.GetRoleManager().FindCreatureTP(pNowTask.m_startNpc);
                if (taskRole != null)
                {
                    roleText = taskRole.GetName();
                }
            }
            else if (pNowTask.CheckFinished())
            {
                taskRole = CGameWorld.GetRoleManager().FindCreatureTP(pNowTask.m_endNpc);
                if (taskRole != null)
                {
                    roleText = taskRole.GetName();
                }
            }
            else if (pNowTask.IsType(604))
            {
                roleText = pNowTask.GetTaskState();
            }
            // The same prefix goes before the activity label text in updateHuoyueProgress.
            TaskTargetText = "#u2" + roleText;
        }
    }

    /// <summary>
    /// Pathfinding to the NPC only starts after UpdateTaskShow has set a target name. After that it
    /// calls the new-guide manager's HandleGuild.
    /// </summary>
    private void TriggerNormalTask()
    {
        if (!string.IsNullOrEmpty(roleText))
        {
            CGameWorld.GetTaskManager().GoToNpc();
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    private void GoToNPC(string str)
    {

    }

    /// <summary>
    /// Hides the current map window before opening the role info panel.
    /// </summary>
    private void ClickHeroIconEvent()
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("roleinfopanel");
    }

    /// <summary>
    /// 活跃关联处理
    /// </summary>
    private void InitHuoyueLink()
    {
        // Uses += and so adds to existing handlers. Each extra call registers OnClickHuoyue once
        // more.
        UIEventListener.Get(huoyuelbl.gameObject).onClick += OnClickHuoyue;
    }

    /// <summary>
    /// Sets gotoTarget to the daily-active entry, hides the current map window, then opens the
    /// activity window.
    /// </summary>
    void OnClickHuoyue(GameObject go)
    {
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_DAILYACTIVE;
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("opActivity");
    }

    /// <summary>
    /// 更新今日活跃
    /// </summary>
    void updateHuoyueProgress()
    {
        if (huoyuelbl != null)
        {
            // Counts entries whose type reports complete. Example: 3 done out of 7 entries shows
            // the progress prefix followed by 3/7.
            List<stHuoYueInfo> listItem = CGameWorld.GetHuoYueData().GetHuoYueList();
            int finish = 0;
            for (int i=0; i<listItem.Count; i++)
            {
                if (CGameWorld.GetHuoYueData().IsComplete((int)listItem[i].m_eType)) finish++;
            }
            huoyuelbl.text = "#u2" + Language.Get("TextHuoyueProgress") + finish + "/" + listItem.Count;
            // 调整触发区
            BoxCollider boxc = huoyuelbl.gameObject.GetComponent<BoxCollider>();
            // The click area is resized to the label's current size. Its centre is moved half a
            // width to the right, so the box spans from the label's origin to its right end.
            boxc.size = new Vector3(huoyuelbl.size.x, huoyuelbl.size.y, 1);
            boxc.center = new Vector3(huoyuelbl.size.x / 2, 0, 0);
        }
    }

    /// <summary>
    /// In EFT_MaoXian guide mode with a new function id other than 18, the world map opens with
    /// task map 1501 and the map-difficulty goto target. In every other case it opens without them.
    /// </summary>
    void ShowTempMapSelection()
    {
        if (CGameWorld.GetUIDataManager().FunctionGuideType == EFunctionGuideType.EFT_MaoXian)
        {
            if (CGameWorld.GetUIDataManager().INewFunctionId == 18)
            {
                // 世界地图
                IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
            }
            else
            {
                IcCommonUIManager.Instance.TaskMapId = 1501;
                IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MapDIffMode;
            }
        }
        else
        {
            IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
        }
    }

    public void RoleFunSelect()
    {
        if (null != m_roleSelectedPanel)
        {
            CUtil.AddChild(IcCommonUIManager.Instance.gameObject, m_roleSelectedPanel);
        }
    }

    /// <summary>
    /// Tweens the tracking panel to the given position over 0.2 seconds instead of moving it at
    /// once.
    /// </summary>
    Vector3 TaskZuiZongPosition
    {
        set
        {
            if (null != m_taskZuiZong)
            {
                TweenPosition.Begin(m_taskZuiZong, 0.2f, value);
            }
        }
    }

    string TaskIcon
    {
        set
        {
            if (null != m_taskIcon)
            {
                m_taskIcon.spriteName = value;
            }
        }
    }

    Vector3 TaskIconPos
    {
        set
        {
            if (null != m_taskIcon)
            {
                TweenPosition.Begin(m_taskIcon.gameObject, 0.2f, value);
            }
        }
    }

    /// <summary>
    /// Each click flips the tracking panel between shown (x 35) and slid aside (x -300) and swaps
    /// the icon to match. Clicks are ignored while the new-player guide is active.
    /// </summary>
    void IsShowTaskButton(GameObject go)
    {
        if (IcNewGuideManagerUI.Instance != null && IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            return;
        }
        isClickTaskButton = !isClickTaskButton;

        if (isClickTaskButton)
        {
            TaskIcon = "city_icon_mission_default";
            TaskZuiZongPosition = new Vector3(35, 46, 0);
        }
        else
        {
            TaskIcon = "city_icon_mission_select";
            TaskZuiZongPosition = new Vector3(-300, 46, 0);
        }


    }

    #endregion

    #region 聊天部分

    /// <summary>
    /// Passes the common chat-tip flag to the sprite only when it changed since the last frame.
    /// This way IcToolsTwinkling.Init runs once per change, not every frame.
    /// </summary>
    void SetChatTip()
    {
        if (m_privateChatTip != IcCommonUIManager.Instance.ChatTip)
        {
            m_privateChatTip = IcCommonUIManager.Instance.ChatTip;
            ChatTip = m_privateChatTip;
        }
    }

    /// <summary>
    /// Enables or disables the tip sprite and passes the same flag to its IcToolsTwinkling
    /// component, if it has one.
    /// </summary>
    public bool ChatTip
    {
        set
        {
            if (null != m_chatTip)
            {
                m_chatTip.enabled = value;
                IcToolsTwinkling toolsTwinkling = m_chatTip.GetComponent<IcToolsTwinkling>();
                if (null != toolsTwinkling)
                {
                    toolsTwinkling.Init(value);
                }
            }
        }
    }

    public IcMessageQueue GetChatQueue()
    {
        return m_chatQueue;
    }

    #endregion

    #region 显示活动角色的相关信息

    string HeroNameText
    {
        set
        {
            if (null != m_heroName)
            {
                m_heroName.text = value;
            }
        }
    }
    string HeroLevelText
    {
        set
        {
            if (null != m_heroLevel)
            {
                m_heroLevel.text = value;
            }
            
        }
    }
    string HeroIconSpriteName
    {
        set
        {
            if (null != m_heroIcon)
            {
                m_heroIcon.spriteName = value;
            }
        }
    }

    float TiLiSliderNum
    {
        set
        {
            if (null != m_TiLiSlider)
            {
                m_TiLiSlider.sliderValue = value;
            }
        }
    }
    string TiLiValue
    {
        set
        {
            if (null != m_TiLiValue)
            {
                m_TiLiValue.text = value;   
            }
        }
    }

    float NaiLiSlider
    {
        set
        {
            if (null != m_nailiSlider)
            {
                m_nailiSlider.sliderValue = value;
            }
        }
    }
    string NaiLiValue
    {
        set
        {
            if (null != m_nailiValue)
            {
                m_nailiValue.text = value;
            }
        }
    }

    string RoleFight
    {
        set
        {
            if (m_roleFight != null)
            {
                m_roleFight.text = value;
            }
        }
    }
    /// <summary>
    /// Fetches the fight role and main role on each call. It returns early unless both exist and
    /// the fight role is a player. Level, the two saved attributes, VIP level and combat power are
    /// written only when they differ from m_info. The name and money are written on every call.
    /// </summary>
    public void UpdateHeroInfo()
    {
        m_fightRole = CGameWorld.FightRole();
        m_mainRole = CGameWorld.MainRole();
		if (m_fightRole == null || m_mainRole == null) 
		{
			return;
		}
		if (m_fightRole.GetPlayerType () != ERoleType.EROLE_PLAYER)
		{
			return;
		}

        //名称
        HeroNameText = m_fightRole.GetName();

		// Attribute 22 is read as the level. A change also refreshes the hero icon, whose sprite
		// name is the role's type id.
		int level = m_fightRole.GetAttr(22);
        if (level != m_info.level)
        {
            HeroLevelText = level.ToString();
            HeroIconSpriteName = m_fightRole.GetTypeId().ToString();
            //同步一下m_info.level
            m_info.level = level;
        }

        // Saved attribute 1 is shown against a fixed maximum of 100. Example: 45 gives slider 0.45
        // and text 45/100.
        int value = m_mainRole.GetSaveAttr(1);
        if (value != m_info.currentTili)
        {
            TiLiSliderNum = value / 100.0f;
            TiLiValue = string.Format("{0}/{1}", value, 100);
            m_info.currentTili = value;
        }

        // Saved attribute 17 is shown against a fixed maximum of 30. Example: 12 gives slider 0.4
        // and text 12/30.
        value = m_mainRole.GetSaveAttr(17);
        if (m_info.currentNaili != value)
        {
            NaiLiSlider = value / 30.0f;
            NaiLiValue = string.Format("{0}/{1}", value, 30);
            m_info.currentNaili = value;
        }

        if (m_vipLvl != null)
        {
            int vipLevel = m_mainRole.GetVipLv();
            if (m_info.vipLevel != vipLevel)
            {
                m_vipLvl.pivot = UIWidget.Pivot.Left;
                // Concatenation turns the int 11 into text. For VIP level 3 the content becomes
                // 11_0_0_3.
                m_vipLvl.content = 11 + "_0_0_" + m_mainRole.GetVipLv();
                m_info.vipLevel = vipLevel;
            }
        }

        if (m_moneyInfo != null)
        {
            m_moneyInfo.UpdateMoney();
        }

        int roleFight = m_mainRole.GetAllZhanLi();
        if (roleFight != m_info.zhanli)
        {
            RoleFight = roleFight.ToString();
            m_info.zhanli = roleFight;
        }
    }
    #endregion


    public void InitBaseInfo()
    {
        // Replacing m_info discards the cached values, so the next refresh compares against a
        // fresh CityUIRoleInfo.
        m_refreshRoleInfoTime = new IcRegulator(0.5f); m_info = new CityUIRoleInfo();
    }

	public void UpdateInfo()
	{
		// Until InitBaseInfo has created the regulator, neither the hero panel nor the experience
		// bar is refreshed.
		if (m_refreshRoleInfoTime != null && m_refreshRoleInfoTime.IsReady()) 
		{
			UpdateHeroInfo();
            UpdateExp();
		}
	}

    private void InitAddButton()
    {
        if(m_addButton!=null)
        {
            // Plain assignment replaces any earlier click handler on the button.
            UIEventListener.Get(m_addButton).onClick = TriggerAddButton;
        }
    }

    private void TriggerAddButton(GameObject go)
    {
        if(m_addTiliNaili!=null)
        {
            m_addTiliNaili.SetActive(true);
        }
    }

    /// <summary>
    /// Refreshes the add panel's contents only while that panel is active.
    /// </summary>
    public void UpdateAddTiliNaiLi()
    {
        if(m_addTiliNaili.active)
        {
            m_addTiliNaili.GetComponent<IcAddTiLiUI>().UpdateInfo();
        }
    }

    private float ExpSlider
    {
        set 
        { 
            if(m_expSlider!=null)
            {
                m_expSlider.sliderValue = value;
            }
        }
    }

    /// <summary>
    /// The fill is current experience divided by the experience required for the current level.
    /// Example: 250 of 1000 gives 0.25 and text 250/1000. A requirement of 0 skips the update to
    /// avoid dividing by zero, so the bar keeps its old value.
    /// </summary>
    private void UpdateExp()
    {
        m_fightRole = CGameWorld.FightRole();
        if (m_fightRole == null)
        {
            return;
        }
        int level = m_fightRole.GetAttr(22);
        int exp = m_fightRole.GetAttr(23);
        if (CGameWorld.GetRoleManager().GetLevelExe(level) != 0)
        {
            ExpSlider = exp * 1.0f / CGameWorld.GetRoleManager().GetLevelExe(level);
            m_expNums.text = string.Format("{0}/{1}", exp, CGameWorld.GetRoleManager().GetLevelExe(level));
        }
    }

	/// <summary>
	/// Places divider i at (i+1) tenths of the computed width. With a width of 1000 the nine
	/// dividers land at 100, 200 and so on up to 900. Nothing is placed when the bar background is
	/// unassigned.
	/// </summary>
	private void SetExpSpace()
	{
		if (m_expBackbg == null) {
            return;
		}

		float spaceUnitWidth = GetScreenWidth () / 10;

		for (int i = 0; i < SPACE_NUM; i++) {
			if(m_spaceSprites[i] != null)
			{
				m_spaceSprites[i].cachedTransform.localPosition = new Vector3((i + 1) * spaceUnitWidth, 0, 0);
			}
		}
	}
	
	/// <summary>
	/// Starts from the UI camera's pixel width. When the UIRoot adjusts pixel size, the width is
	/// rescaled to the root's active height, then multiplied by the camera's orthographic size.
	/// Example: 1920x1080 with active height 640 gives a scale of about 0.593 and a width of about
	/// 1138 before the orthographic factor.
	/// </summary>
	float GetScreenWidth()
	{
		UnityEngine.Rect pixelRect =  CGameWorld.GetCameraManager().uiCamera.pixelRect;
		float pixelSizeAdjustment = CGameWorld.GetUIManager().GetComponent<UIRoot>().pixelSizeAdjustment;
		float width = pixelRect.width;
		float height = pixelRect.height;
		
		if ( pixelSizeAdjustment != 1 && height > 1 )
		{
			float scale = CGameWorld.GetUIManager().GetComponent<UIRoot>().activeHeight / height;
			width *= scale;
			height *= scale;
		}
		width *= CGameWorld.GetCameraManager().uiCamera.orthographicSize;
		
		return width;
	}
}

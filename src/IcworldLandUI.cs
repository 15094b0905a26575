/*
 * Drives a world-map panel for one land: it lays out that land's levels for the selected mode,
 * shows star progress toward three boxes, swaps in MiJing entries, and lets the player step
 * between lands and between pages of levels. Callers enter through OpenLandByDir, which stores the
 * land id, task map id, page and mode, then routes through the easy or hard handler to
 * TriggerModeEvent and SetModeEvent, which rebuilds boxes, MiJing, arrows, level widgets and
 * connecting dots. m_landId, m_selMode, m_group and m_isAssbundle are the state shared by these
 * steps, and data comes from IcWorldMap.instance and CGameWorld.MainRole(). Start must run first
 * to wire click listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcworldLandUI : MonoBehaviour
{    
    /// <summary>
    /// Equals the number of ButtonType values before MAX_BT_NUM; it sizes m_allButtons and bounds
    /// the listener loops in InitButtons and OnDestroy.
    /// </summary>
    private const int MAX_BUTTON_NUM = 5;             // ButtonType 的最大数值

    private const string MODLE_SELECT_ICON = "icon_008";        // 模式选中的背景icon.
    private const string MODE_UNSELECT_ICON = "icon_007";        // 模式未选中的背景icon.

    private const int RATE = 3;

    private const string OPEN_BAOXIANG = "baoxiang_004";

    /// <summary>
    /// Box indices: they index m_unOpenBaoXiang, m_baoxiangIcons and m_baoxiangEffects, and are the
    /// box type passed to SetBaoXiangData, IsGetChapterBox and GetBaoXiangStarNum.
    /// </summary>
    private const int TONG_BAOXIANG_INDEX = 0;
    private const int YIN_BAOXIANG_INDEX = 1;
    private const int JIN_BAOXIANG_INDEX = 2;
    private const int MAX_BAOXIANG_INDEX = 3;

    /// <summary>
    /// Mode values double as indices into m_modeBg, and decide which half of a land's trace list
    /// SetModeEvent reads: normal uses the first half, hard the second.
    /// </summary>
    private const int MAP_NORMAL_MODE = 0;
    private const int MAP_HARD_MODE = 1;
    private const int MAX_MAP_MODE = 2;

    /// <summary>
    /// Level widgets per page; slot i on page m_group maps to level offset m_group * 10 + i.
    /// </summary>
    private const int Max_LEVEL_NUM = 10;
    /// <summary>
    /// Divisor for dot placement: with j = 0 and 1, (j * 2 + 1) / 6 gives lerp fractions 1/6 and
    /// 3/6.
    /// </summary>
    private const int Max_Point_Num = 6;
    private const string Point_Name = "icon_032";

    // 5种Index 对应于 ButtonType:
    [SerializeField]
    GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    /// <summary>
    /// Parent whose children DestroyEffect deletes whenever a mode or box is clicked.
    /// </summary>
    [SerializeField]
    GameObject m_effectParent;
    /// <summary>
    /// Page arrows that change m_group; these differ from the BT_LeftButton/BT_RightButton entries
    /// of m_allButtons, which change the land.
    /// </summary>
    [SerializeField]
    GameObject m_leftButton;
    [SerializeField]
    GameObject m_rightButton;

    /// <summary>
    /// Current mode, read by the land arrows, box layout and level layout; set by OpenLandByDir and
    /// the easy/hard handlers.
    /// </summary>
    private int m_selMode = MAP_NORMAL_MODE;

    [SerializeField]
    UIButton m_tongBox;       // 铜宝箱
    [SerializeField]
    UIButton m_yinBox;       // 银宝箱
    [SerializeField]
    UIButton m_jinBox;       // 金宝箱

    // lable
    [SerializeField]
    UILabel m_landName;		//地图名字

    [SerializeField]
    IcTreasureAwardUI m_treasureAwardUI;      // 宝箱领奖 弹出窗口 
    [SerializeField]
    UILabel m_schedule;		// 进度值
    [SerializeField]
    UISprite m_scheduleRate_tong;	// 进度值 -- 铜
    [SerializeField]
    UISprite m_scheduleRate_ying;	// 进度值 -- 银
    [SerializeField]
    UISprite m_scheduleRate_jing;	// 进度值 -- 金
    [SerializeField]
    UILabel m_tongNum;
    [SerializeField]
    UILabel m_yinNum;
    [SerializeField]
    UILabel m_jinNum;

    /// <summary>
    /// One background per mode; TriggerModeEvent gives the selected one MODLE_SELECT_ICON and the
    /// other MODE_UNSELECT_ICON.
    /// </summary>
    [SerializeField]
    UISprite[] m_modeBg = new UISprite[MAX_MAP_MODE];     // 副本模式背景标志

    /// <summary>
    /// Sprite name per box index, shown while that box has not been claimed.
    /// </summary>
    [SerializeField]
    string[] m_unOpenBaoXiang = new string[MAX_BAOXIANG_INDEX];
    [SerializeField]
    UISprite[] m_baoxiangIcons = new UISprite[MAX_BAOXIANG_INDEX];
    [SerializeField]
    GameObject[] m_baoxiangEffects = new GameObject[MAX_BAOXIANG_INDEX];

    private int m_landId;                                        // 地图id
    /// <summary>
    /// When true, SetModeEvent shows only levels that already have stars or match the land's new
    /// map id.
    /// </summary>
    private bool m_isAssbundle = false;     // 是否从接任务打开并选中 副本
    /// <summary>
    /// Page index within the land; OpenLandByDir sets it and the page arrows step it by one.
    /// </summary>
    private int m_group = 0;                        // 副本分页

    // 任务地图id (服务器指定)
    private int m_taskMapId = 0;

    /// <summary>
    /// Ten reusable level widgets; SetModeEvent fills them again for every page and mode.
    /// </summary>
    [SerializeField]
    IcWorldLevelUI[] m_levels = new IcWorldLevelUI[Max_LEVEL_NUM];

    /// <summary>
    /// Holds the dot sprites from CreateSprite; SetModeEvent deletes its children before drawing
    /// new dots.
    /// </summary>
    [SerializeField]
    GameObject m_dotParent;
    [SerializeField]
    UIAtlas m_mapUIAtlas;

    [SerializeField]
    UITexture m_mapBg;

    //===============================================
    private const int MIJING_01 = 0;
    /// <summary>
    /// MiJing indices; SetMiJing also passes them to IsGetChapterBox as box indices, so MiJing 0
    /// follows box 0 and MiJing 1 follows box 1.
    /// </summary>
    private const int MIJING_02 = 1;
    private const int MAX_MIJING_NUM = 2;
    [SerializeField]
    GameObject[] m_miJing = new GameObject[MAX_MIJING_NUM];
    [SerializeField]
    IcMiJingUI m_miJingUI;

    /// <summary>
    /// 按钮类型
    /// </summary>
    enum ButtonType : int
    {
        /// <summary>
        /// Values match indices into m_allButtons and the index UIEventListener hands to
        /// TriggerButtonEvent, so serialized order must follow this enum.
        /// </summary>
        BT_EasyButton = 0,
        BT_HardButton,
        BT_CloseButton,
        BT_LeftButton,
        BT_RightButton,
        MAX_BT_NUM
    };

    //--------------------------------------------------------------------------	
    #region API	
    //--------------------------------------------------------------------------
    void Start()
    {
        // Wires mode, close and land buttons plus page arrows, then the boxes, then MiJing; all
        // three assume serialized references are set before Start.
        InitButtons();

        // 宝箱
        InitBaoXiangButtons();

        // 特殊 关卡--可选 怪物
        InitMiJingButton();
    }

    public void OnDestroy()
    {
        // Removes the same index-keyed handlers InitButtons added; the page, box and MiJing
        // handlers are assigned with "=" and are not removed here.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
    }

    public void DestroyEffect()
    {
        if (m_effectParent != null)
        {
            // Deletes every child of the effect parent, leaving the parent in place.
            CUtil.DeleteAllChildren(m_effectParent);
        }
    }

    //--------------------------------------------------------------------------	
    #endregion	
    //--------------------------------------------------------------------------

    //--------------------------------------------------------------------------
    #region --地图层级关卡切换
    //--------------------------------------------------------------------------
    private void InitButtons()
    {
        // Page arrows use plain assignment, replacing any earlier onClick handler, while
        // m_allButtons use "+=" on onClickIndex.
        if (m_leftButton != null)
        {
            UIEventListener.Get(m_leftButton).onClick = OnTriggerLeftButton;
        }

        if (m_rightButton != null)
        {
            UIEventListener.Get(m_rightButton).onClick = OnTriggerRightButton;
        }

        // 易、难
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
    }

    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        // The listener index becomes the button type; indices at or past MAX_BT_NUM fall to the
        // default case and do nothing.
        ButtonType type = (ButtonType)iIndex;

        switch (type)
        {
            case ButtonType.BT_EasyButton:
                OnTriggerEasyButton(m_allButtons[iIndex]);
                break;
            case ButtonType.BT_HardButton:
                OnTriggerHardButton(m_allButtons[iIndex]);
                break;
            case ButtonType.BT_CloseButton:
                OnTriggerCloseButton(null);
                break;
            case ButtonType.BT_LeftButton:
                // Land ids run down to 1; from land 5, for example, this tries land 4 and moves
                // only if the land and the current mode are both openable.
                if (m_landId <= 1)
                {
                    return;
                }

                int lefttLandId = m_landId;
                lefttLandId--;

                if (IcWorldMap.instance.IsCanOpenLand(lefttLandId) &&
                    IcWorldMap.instance.IsCanOpenMode(lefttLandId, m_selMode))
                {
                    m_landId = lefttLandId;
                    // Reopens with task map id 0 and page 0, keeping the current m_isAssbundle and
                    // mode.
                    OpenLandByDir(m_landId, m_isAssbundle, 0, 0, m_selMode);
                    SetLeftRightButton();
                }
                break;
            case ButtonType.BT_RightButton:
                // Land 12 is the upper end for stepping right; the check mirrors the left case
                // with id + 1.
                if (m_landId >= 12)
                {
                    return;
                }

                int rightLandId = m_landId;
                rightLandId++;

                if (IcWorldMap.instance.IsCanOpenLand(rightLandId) &&
                    IcWorldMap.instance.IsCanOpenMode(rightLandId, m_selMode))
                {
                    m_landId = rightLandId;
                    OpenLandByDir(m_landId, m_isAssbundle, 0, 0, m_selMode);
                    SetLeftRightButton();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows each land arrow only when its neighbour passes the same checks as a click would; both
    /// arrows must exist or neither is touched.
    /// </summary>
    void SetLeftRightButton()
    {
        GameObject leftBtn = m_allButtons[(int)ButtonType.BT_LeftButton];
        GameObject rightBtn = m_allButtons[(int)ButtonType.BT_RightButton];

        if (leftBtn == null || rightBtn == null)
        {
            return;
        }

        leftBtn.SetActive(IsShowLeftMuButton());
        rightBtn.SetActive(IsShowRightMuButton());
    }

    /// <summary>
    /// Uses the same bound and the same two IcWorldMap checks as the BT_LeftButton case, so the
    /// arrow's visibility matches whether a click would move.
    /// </summary>
    bool IsShowLeftMuButton()
    {
        if (m_landId <= 1)
        {
            return false;
        }

        //判断该地图是否开启
        //服务器判断是否可以开启下一个地图
        //根据地图的解锁等级判断，是否可以打开
        //是显示
        int nextLandId = m_landId;
        nextLandId--;

        if (IcWorldMap.instance.IsCanOpenLand(nextLandId) &&
            IcWorldMap.instance.IsCanOpenMode(nextLandId, m_selMode))
        {
            return true;
        }

        return false;
    }

    bool IsShowRightMuButton()
    {
        if (m_landId >= 12)
        {
            return false;
        }

        //判断该地图是否开启
        //服务器判断是否可以开启下一个地图
        //根据地图的解锁等级判断，是否可以打开
        //是显示
        int nextLandId = m_landId;
        nextLandId++;

        if (IcWorldMap.instance.IsCanOpenLand(nextLandId) &&
            IcWorldMap.instance.IsCanOpenMode(nextLandId, m_selMode))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the mode before the open check, so m_selMode becomes normal even when the panel is not
    /// redrawn.
    /// </summary>
    void OnTriggerEasyButton(GameObject go)
    {
        m_selMode = MAP_NORMAL_MODE;

        if (IcWorldMap.instance.IsCanOpenMode(m_landId, m_selMode))
        {
            TriggerModeEvent(go);
        }
        // Clears effects whether or not the mode opened.
        DestroyEffect();
    }

    /// <summary>
    /// Unlike the easy handler, the mode changes only when hard is openable; otherwise a message is
    /// queued and m_selMode keeps its old value.
    /// </summary>
    void OnTriggerHardButton(GameObject go)
    {
        int id = MAP_HARD_MODE;

        if (IcWorldMap.instance.IsCanOpenMode(m_landId, id))
        {
            m_selMode = MAP_HARD_MODE;
            TriggerModeEvent(go);
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextOpenByNomalGuan"));
        }

        DestroyEffect();
    }

    /// <summary>
    /// Guard keeps the m_modeBg index in range; after highlighting, SetModeEvent redraws the land
    /// for the new mode.
    /// </summary>
    void TriggerModeEvent(GameObject go)
    {
        if (m_selMode < MAP_NORMAL_MODE || m_selMode > MAP_HARD_MODE)
        {
            return;
        }

        for (int i = 0; i < MAX_MAP_MODE; ++i)
        {
            if (m_modeBg[i] != null)
            {
                m_modeBg[i].spriteName = (i == m_selMode) ? MODLE_SELECT_ICON : MODE_UNSELECT_ICON;
            }
        }

        SetModeEvent();
    }

    /// <summary>
    /// Sends the requested mode through the click handlers so their openability checks, highlight
    /// and redraw apply; the guard reads m_selMode, which OpenLandByDir has already set.
    /// </summary>
    void SetSelEffect(int mode)
    {
        if (m_selMode < MAP_NORMAL_MODE || m_selMode > MAP_HARD_MODE)
        {
            return;
        }

        if (mode == MAP_NORMAL_MODE)
        {
            if (m_allButtons[(int)ButtonType.BT_EasyButton] != null)
            {
                OnTriggerEasyButton(m_allButtons[(int)ButtonType.BT_EasyButton]);
            }
        }
        else
        {
            if (m_allButtons[(int)ButtonType.BT_HardButton] != null)
            {
                OnTriggerHardButton(m_allButtons[(int)ButtonType.BT_HardButton]);
            }
        }
    }

    /// <summary>
    /// With ECT_Map, the world map window is deleted and the attribute panel or the map-type window
    /// is shown again; otherwise the world map is reopened if closed and only this panel is hidden.
    /// </summary>
    void OnTriggerCloseButton(GameObject go)
    {
        // 已经进去了一个游戏，主界面就已经关闭了，这时要再显示出来
        ECloseType type = CGameWorld.GetUIDataManager().closeType;
        switch (type)
        {
            case ECloseType.ECT_Map:    // 进入关卡前，关闭地图
                IcCommonUIManager.Instance.DeleteWindow("worldmapui");

                IcWorldMap.instance.Close();

                if (CGameWorld.GetUIManager().IsHasWindow("attributepanel"))
                {
                    IcCommonUIManager.Instance.SetWindow("attributepanel", true);
                    if (IcCommonUIManager.Instance.AttributePanelManage != null)
                    {
                        IcCommonUIManager.Instance.AttributePanelManage.RefreshPlayerInfo();
                    }
                }
                else
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                }
                break;

            default:
                if (IcWorldMap.instance.isOpen == false)
                {
                    IcWorldMap.instance.Open();
                    IcCommonUIManager.Instance.FightDeadChoose = null;
                    IcCommonUIManager.Instance.FightLandId = 0;
                }

                gameObject.SetActive(false);
                break;
        }

        // Resets the close type on both paths, then asks the world map UI for its star animation;
        // WorldMapUIManage is used without a null check.
        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;

        IcWorldMapUI manager = IcCommonUIManager.Instance.WorldMapUIManage;
        manager.showStarAnimation();
    }

    /// <summary>
    /// m_group is not clamped here; the arrow visibility from SetMapNumEffect decides when it can
    /// move, and SetModeEvent's level loop returns if it is negative.
    /// </summary>
    void OnTriggerLeftButton(GameObject go)
    {
        m_group--;
        SetMapNumEffect();
        SetModeEvent();
    }

    void OnTriggerRightButton(GameObject go)
    {
        m_group++;
        SetMapNumEffect();
        SetModeEvent();
    }
    //--------------------------------------------------------------------------
    #endregion
    //--------------------------------------------------------------------------

    //--------------------------------------------------------------------------
    #region --显示地图界面
    //--------------------------------------------------------------------------
    string LandName
    {
        set
        {
            if (m_landName != null)
            {
                // Keeps only the text after the last '[' or ']': "[ab]Name" gives "Name", and a
                // name with no bracket stays whole because the index is -1.
                int nIndex = value.LastIndexOfAny(new[] { '[', ']' });
                string strMapName = value.Remove(0, nIndex + 1);

                m_landName.text = string.Format("{0}", strMapName);
            }
        }
    }
    //--------------------------------------------------------------------------
    #endregion
    //--------------------------------------------------------------------------

    //--------------------------------------------------------------------------
    #region   --显示宝箱信息
    //--------------------------------------------------------------------------
    void InitBaoXiangButtons()
    {
        //铜宝箱
        UIEventListener.Get(m_tongBox.gameObject).onClick = OnTriggerTongBox;
        //银宝箱
        UIEventListener.Get(m_yinBox.gameObject).onClick = OnTriggerYinBox;
        //金宝箱
        UIEventListener.Get(m_jinBox.gameObject).onClick = OnTriggerJinBox;
    }

    void OnTriggerTongBox(GameObject go)
    {
        OnTriggerBox(TONG_BAOXIANG_INDEX);
    }

    void OnTriggerYinBox(GameObject go)
    {
        OnTriggerBox(YIN_BAOXIANG_INDEX);
    }

    void OnTriggerJinBox(GameObject go)
    {
        OnTriggerBox(JIN_BAOXIANG_INDEX);
    }

    void OnTriggerBox(int index)
    {
        // Needs at least one empty bag slot; otherwise a full-bag message is shown and the award
        // popup does not open.
        if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                // 背包已满
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(
                    Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag),
                    "worldmapui",
                    EMaterialDefault.EMD_Back);//宝箱延迟显示
            }
            return;
        }

        // 选中的地图id
        if (m_treasureAwardUI != null)
        {
            m_treasureAwardUI.gameObject.SetActive(true);

            // 设置宝箱数据(地图id, 宝箱类型)
            m_treasureAwardUI.SetBaoXiangData(m_landId, index);
        }

        DestroyEffect();
    }

    string Schedule
    {
        set
        {
            if (m_schedule != null)
            {
                m_schedule.text = value;
            }
        }
    }

    string TongNum
    {
        set
        {
            if (m_tongNum != null)
            {
                m_tongNum.text = value;
            }
        }
    }

    string YinNum
    {
        set
        {
            if (m_yinNum != null)
            {
                m_yinNum.text = value;
            }
        }
    }

    string JinNum
    {
        set
        {
            if (m_jinNum != null)
            {
                m_jinNum.text = value;
            }
        }
    }

    void SetBaoXiangInfo()
    {

        // Without a trace list for the land, none of the box labels, icons or bars are updated.
        if (!IcWorldMap.instance.nodeTrace.ContainsKey(m_landId))
        {
            return;
        }

        // Stars for the box thresholds come from IcWorldMap, while the progress bars below use
        // this class's own GetFinishedStar.
        int finished = IcWorldMap.instance.GetFinishedStar(m_landId);

        //设置宝箱图标
        for (int i = 0; i < MAX_BAOXIANG_INDEX; ++i)
        {
            if (m_baoxiangIcons[i] != null && m_baoxiangEffects[i] != null)
            {
                // A claimed box shows OPEN_BAOXIANG with no effect; an unclaimed one shows its
                // closed sprite and lights its effect only once finished reaches that box's star
                // count.
                if (IcWorldMap.instance.IsGetChapterBox(m_landId, i))
                {
                    m_baoxiangIcons[i].spriteName = OPEN_BAOXIANG;
                    m_baoxiangEffects[i].SetActive(false);
                }
                else
                {
                    if (finished >= IcWorldMap.instance.GetBaoXiangStarNum(m_landId, i))
                    {
                        m_baoxiangEffects[i].SetActive(true);
                    }
                    else
                    {
                        m_baoxiangEffects[i].SetActive(false);
                    }

                    m_baoxiangIcons[i].spriteName = m_unOpenBaoXiang[i];
                }
            }
        }

        List<int> traceList = IcWorldMap.instance.nodeTrace[m_landId];

        // Three stars per trace entry; the three labels are one third, two thirds and all of the
        // total, so 8 entries give 24 stars and labels 8, 16 and 24.
        int totalStar = traceList.Count * 3;
        int tongNum = totalStar / 3;

        TongNum = tongNum.ToString();
        YinNum = (tongNum * 2).ToString();
        JinNum = totalStar.ToString();
        Schedule = string.Format("{0}/{1}", GetFinishedStar(), totalStar);

        int finishedStar = GetFinishedStar();

        // All bars start visible and full; each branch below then fills the current segment and
        // hides the ones above it.
        m_scheduleRate_ying.gameObject.SetActive(true);
        m_scheduleRate_tong.gameObject.SetActive(true);
        m_scheduleRate_jing.gameObject.SetActive(true);

        m_scheduleRate_tong.fillAmount = 1.0f;
        m_scheduleRate_ying.fillAmount = 1.0f;
        m_scheduleRate_jing.fillAmount = 1.0f;

        // With 24 total and 8 per segment: 5 stars fill bronze to 5/8; 11 stars give a full first
        // bar and the second at (11 - 8) / 8 = 0.375; 20 stars give the third at (20 - 16) / 8 =
        // 0.5.
        if (finishedStar <= tongNum)
        {
            // 铜
            if (m_scheduleRate_tong != null && totalStar != 0)
            {
                // An empty trace list makes tongNum 0 and lands here with 0 stars; the totalStar
                // check skips the division and the bar stays full.
                m_scheduleRate_tong.fillAmount = finishedStar / (float)tongNum;
            }

            m_scheduleRate_ying.gameObject.SetActive(false);
            m_scheduleRate_jing.gameObject.SetActive(false);
        }

        if (finishedStar > tongNum && finishedStar <= tongNum * 2)
        {
            // 银
            if (m_scheduleRate_ying != null && totalStar != 0)
            {
                m_scheduleRate_ying.fillAmount = (finishedStar - tongNum) / (float)tongNum;
            }

            // 金
            m_scheduleRate_jing.gameObject.SetActive(false);
        }

        if (finishedStar > tongNum * 2 && finishedStar <= totalStar)
        {
            // 金
            if (m_scheduleRate_jing != null && totalStar != 0)
            {
                m_scheduleRate_jing.fillAmount = (finishedStar - tongNum * 2) / (float)(totalStar - tongNum * 2);
            }
        }
    }

    /// <summary>
    /// Sums MainRole's per-level stars over every id in the land's trace list; it indexes nodeTrace
    /// without a ContainsKey check.
    /// </summary>
    int GetFinishedStar()
    {
        List<int> traceList = IcWorldMap.instance.nodeTrace[m_landId];
        int finished = 0;
        for (int i = 0; i < traceList.Count; ++i)
        {
            finished += CGameWorld.MainRole().GetGuanStar((short)traceList[i]);
        }

        return finished;
    }

    public void OpenLandByMode(int landId, int mode = MAP_NORMAL_MODE)
    {
        if (mode < MAP_NORMAL_MODE || mode > MAP_HARD_MODE)
        {
            return;
        }

        List<int> traceList = IcWorldMap.instance.nodeTrace[landId];
    }

    /// <summary>
    /// Rejects modes outside normal/hard before touching state, then stores all arguments so later
    /// redraws use them.
    /// </summary>
    public void OpenLandByDir(int landId, bool isAssbundle = false, int taskMapId = 0, int gp = 0, int mode = MAP_NORMAL_MODE)
    {
        if (mode < MAP_NORMAL_MODE || mode > MAP_HARD_MODE)
        {
            return;
        }

        m_landId = landId;
        m_taskMapId = taskMapId;
        m_isAssbundle = isAssbundle;
        m_group = gp;
        m_selMode = mode;

        //判断是否切换显示
        SetMapNumEffect();

        // Redraws the land through the mode handlers; if the matching button is unset, nothing is
        // redrawn here.
        SetSelEffect(mode);

        SetMapBg();

        SetLeftRightButton();
    }

    /// <summary>
    /// Both page arrows must exist; IsShowChange hides both, otherwise IsNeedChange is asked once
    /// per direction, false for left and true for right.
    /// </summary>
    void SetMapNumEffect()
    {
        if (m_leftButton == null || m_rightButton == null)
        {
            return;
        }

        //判断是否显示左右切换按钮
        if (!IcWorldMap.instance.IsShowChange(m_landId))
        {
            m_leftButton.SetActive(false);
            m_rightButton.SetActive(false);
            return;
        }

        //副本数大于9，需要显示左右切换按钮
        if (IcWorldMap.instance.IsNeedChange(m_landId, m_group, false))
        {
            m_leftButton.SetActive(true);

        }
        else
        {
            m_leftButton.SetActive(false);
        }

        if (IcWorldMap.instance.IsNeedChange(m_landId, m_group, true))
        {
            m_rightButton.SetActive(true);
        }
        else
        {
            m_rightButton.SetActive(false);
        }
    }

    /// <summary>
    /// Stops silently if the land has no node, before the panel is activated.
    /// </summary>
    private void SetModeEvent()
    {
        CWorldNode node = IcWorldMap.instance.SearchLandData(m_landId);
        if (node == null)
        {
            return;
        }

        // Restores both boxes and hides MiJing first, so SetMiJing starts from the default state;
        // SetMiJing runs after SetBaoXiangInfo so its labels overwrite the box star labels.
        ClearMiJing();

        //宝箱设置
        SetBaoXiangInfo();
        SetMiJing();
        SetLeftRightButton();


        this.gameObject.SetActive(true);

        LandName = node.GetName();

        if (!IcWorldMap.instance.nodeTrace.ContainsKey(m_landId))
        {
            return;
        }

        List<int> traceList = IcWorldMap.instance.nodeTrace[m_landId];
        // Half the trace list per mode: 20 ids give 10 levels, normal level k at index k and hard
        // level k at index k + 10.
        int maxlevel = traceList.Count / MAX_MAP_MODE;

        //添加地图新开启的特效
        int newMapId = IcWorldMap.instance.GetNewMapId(m_landId, m_selMode);

        if (m_dotParent != null)
        {
            CUtil.DeleteAllChildren(m_dotParent);
        }

        for (int i = 0; i < Max_LEVEL_NUM; ++i)
        {
            // Slots past the last level for this page are skipped and left as they were; with 13
            // levels on page 1 only slots 0 to 2 are used.
            if (m_levels[i].gameObject == null || ((m_group * Max_LEVEL_NUM + i) >= maxlevel))
            {
                continue;
            }

            if (m_group < 0)
                return;

            int levelIndex = 0; //itemlist数组下标
            //如果为简单模式的话
            //maxlevel*0+level 如果是0 则maxlevel是1，则i这时是0，levelIndex也是0，第二次i,levelindex为1，为第二关

            if (m_selMode == MAP_NORMAL_MODE)
            {
                // Page 1, slot 2 in normal mode reads index 12.
                levelIndex = m_group * Max_LEVEL_NUM + i;
            }
            else
            {
                // Hard mode adds maxlevel to skip past the normal half.
                levelIndex = m_group * Max_LEVEL_NUM + i + maxlevel;
            }

            //最多10个坐标
            Vector3 pos = IcWorldMap.instance.GetLevelUIPos(m_landId, traceList[levelIndex]);
            if (pos != Vector3.zero)
            {
                m_levels[i].transform.localPosition = pos;
            }

            // The second argument is the 1-based level number across pages, 1 to 10 on page 0 and
            // 11 to 20 on page 1.
            m_levels[i].UpdateInfo(traceList[levelIndex], (m_group * Max_LEVEL_NUM + i + 1));


            if (m_isAssbundle)
            {
                // In this mode a level shows only if it has stars or is the land's new map id for
                // the current mode.
                if (CGameWorld.MainRole().GetGuanStar((short)traceList[levelIndex]) != 0 || newMapId == traceList[levelIndex])
                {
                    m_levels[i].gameObject.SetActive(true);
                    m_levels[i].UpdateInfo(traceList[levelIndex], (m_group * Max_LEVEL_NUM + i + 1));

                    // Slot 0 has no previous slot on the page, so dots are drawn only from slot 1
                    // on, joining each level to the one before it.
                    if ((i % Max_LEVEL_NUM) != 0)
                    {
                        Vector3 currPos = m_levels[i].transform.localPosition;
                        Vector3 prevPos = m_levels[i - 1].transform.localPosition;

                        Vector2 fromPostion = new Vector2(currPos.x, currPos.y);
                        Vector2 toPostion = new Vector2(prevPos.x, prevPos.y);

                        // The reference point comes from CUtil for this pair of positions and 135;
                        // both dot runs start from it.
                        Vector2 refPostion = CUtil.GetIsoscelesTriangleTopPostion(fromPostion, toPostion, 135);

                        //当前小点
                        for (int j = 0; j < 2; j++)
                        {
                            UISprite pSpriteRate = CreateSprite(j, Point_Name);
                            if (pSpriteRate != null)
                            {
                                // Two dots toward the current level at 1/6 and 3/6 of the way from
                                // the reference point; with the run toward the previous level this
                                // makes four dots per pair.
                                pSpriteRate.cachedTransform.localPosition = Vector2.Lerp(refPostion, fromPostion, (float)(j * 2 + 1) / Max_Point_Num);
                            }
                        }

                        //前一个小点
                        for (int j = 0; j < 2; j++)
                        {
                            UISprite pSpriteRate = CreateSprite(j, Point_Name);
                            if (pSpriteRate != null)
                            {
                                pSpriteRate.cachedTransform.localPosition = Vector2.Lerp(refPostion, toPostion, (float)(j * 2 + 1) / Max_Point_Num);
                            }
                        }
                    }
                }
                else
                {
                    m_levels[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // Without the filter every level on the page is shown and joined by dots the same
                // way.
                m_levels[i].gameObject.SetActive(true);
                m_levels[i].UpdateInfo(traceList[levelIndex], (m_group * Max_LEVEL_NUM + i + 1));

                if ((i % Max_LEVEL_NUM) != 0)
                {
                    Vector3 currPos = m_levels[i].transform.localPosition;
                    Vector3 prevPos = m_levels[i - 1].transform.localPosition;

                    Vector2 fromPostion = new Vector2(currPos.x, currPos.y);
                    Vector2 toPostion = new Vector2(prevPos.x, prevPos.y);

                    Vector2 refPostion = CUtil.GetIsoscelesTriangleTopPostion(fromPostion, toPostion, 135);

                    //当前小点
                    for (int j = 0; j < 2; j++)
                    {
                        UISprite pSpriteRate = CreateSprite(j, Point_Name);
                        if (pSpriteRate != null)
                        {
                            pSpriteRate.cachedTransform.localPosition = Vector2.Lerp(refPostion, fromPostion, (float)(j * 2 + 1) / Max_Point_Num);
                        }
                    }

                    //前一个小点
                    for (int j = 0; j < 2; j++)
                    {
                        UISprite pSpriteRate = CreateSprite(j, Point_Name);
                        if (pSpriteRate != null)
                        {
                            pSpriteRate.cachedTransform.localPosition = Vector2.Lerp(refPostion, toPostion, (float)(j * 2 + 1) / Max_Point_Num);
                        }
                    }
                }
            }
            // Both highlight backgrounds are on only for the level whose id equals IcWorldMap's
            // task map id.
            if (traceList[levelIndex] == IcWorldMap.instance.TaskMapId)
            {
                m_levels[i].SelLeftBgEnable = true;
                m_levels[i].SelRightBgEnable = true;
            }
            else
            {
                m_levels[i].SelLeftBgEnable = false;
                m_levels[i].SelRightBgEnable = false;
            }
        }
    }

    /// <summary>
    /// Shows the land name and lock icons without storing m_landId, mode or page; lvl -1 becomes
    /// index 9, so no slot is locked.
    /// </summary>
    public void OpenLandByLvl(int landId, int mode = MAP_NORMAL_MODE, int lvl = -1)
    {
        if (mode < MAP_NORMAL_MODE || mode > MAP_HARD_MODE)
        {
            return;
        }

        // A lvl of 3 locks slots 4 to 9 that fall within the trace list; lvl above 10 leaves the
        // panel unchanged.
        if (lvl > Max_LEVEL_NUM)
        {
            return;
        }

        this.gameObject.SetActive(true);

        CWorldNode node = IcWorldMap.instance.SearchLandData(landId);
        if (node == null)
        {
            return;
        }

        LandName = node.GetName();

        List<int> traceList = IcWorldMap.instance.nodeTrace[landId];
        //设置关卡

        int index = -1;

        if (lvl == -1)
        {
            index = Max_LEVEL_NUM - 1;
        }
        else
        {
            index = lvl;
        }

        for (int i = 0; i < Max_LEVEL_NUM; ++i)
        {
            if (m_levels[i].gameObject == null || (i >= traceList.Count))
            {
                continue;
            }

            if (i > index)
            {
                m_levels[i].SetLockIcon();
            }
        }
    }

    /// <summary>
    /// After the award response, the popup is told of success and the land is redrawn so box states
    /// update.
    /// </summary>
    public void UpdateFromServer()
    {
        if (m_treasureAwardUI != null)
        {
            m_treasureAwardUI.AwardSuccess();
        }

        SetModeEvent();
    }

    //已知点A，B，角度r，求圆心O与倒角的两个交点k,m
    public Vector2 GetPointPostion(Vector2 aPoint, Vector2 bPoint, float fAngle)
    {
        // With A(0,0), B(2,0) and 90 degrees, the midpoint is (1,0), half-length 1, offset 1 / tan
        // 45 = 1, giving (1,1), where AB subtends the given angle.
        Vector2 OrPoint = Vector2.zero;
        Vector2 OmPoint = Vector2.zero;
        Vector2 OkPoint = Vector2.zero;

        //If the angle is 180,return directly.
        OrPoint.x = (aPoint.x + bPoint.x) / 2;
        OrPoint.y = (aPoint.y + bPoint.y) / 2;
        // 180 degrees returns the midpoint; other angles are raised to at least 1 to keep tan of
        // half the angle above zero.
        if (Mathf.Approximately(180.0f, fAngle))
        {
            return OrPoint;
        }

        fAngle = Mathf.Max(1.0f, fAngle);

        float fbrLength = Vector2.Distance(aPoint, OrPoint);
        float fOrLength = fbrLength / Mathf.Tan(fAngle / 2 * Mathf.Deg2Rad);

        //m
        OmPoint.x = OrPoint.x + (aPoint.y - OrPoint.y) * fOrLength / fbrLength;
        OmPoint.y = OrPoint.y + (OrPoint.x - aPoint.x) * fOrLength / fbrLength;
        OkPoint = OmPoint;
        return OkPoint;
    }

    //fLerp 0-1
    Vector3 GetRddionLerpPostion(Vector3 fromPostion, Vector3 toPostion, float fLerp, float fRadion = -2.0f)
    {
        // The arc centre is the midpoint moved by -fRadion in y (2 units up by default); Slerp
        // rotates between the offsets and adds the centre back.
        Vector3 refPostion = fromPostion + toPostion;
        refPostion *= 0.5f;
        refPostion -= new Vector3(0, fRadion, 0);
        return Vector3.Slerp(fromPostion - refPostion, toPostion - refPostion, fLerp) + refPostion;
    }

    /// <summary>
    /// Returns null without an atlas; otherwise the dot is added under m_dotParent, named by index,
    /// drawn at depth 9 and sized to its sprite.
    /// </summary>
    UISprite CreateSprite(int index, string spriteName)
    {
        if (m_mapUIAtlas == null)
        {
            return null;
        }

        UISprite newSprite = NGUITools.AddWidget<UISprite>(m_dotParent.gameObject);

        newSprite.name = index.ToString();

        newSprite.atlas = m_mapUIAtlas;
        newSprite.spriteName = spriteName;
        newSprite.depth = 9;
        newSprite.MakePixelPerfect();

        return newSprite;
    }

    /// <summary>
    /// Loads "ui/mapBg/&lt;icon&gt;" from Resources and applies a fixed scale; a texture that fails
    /// to load leaves mainTexture null.
    /// </summary>
    public void SetMapBg()
    {
        if (m_mapBg == null)
        { 
            return;
        }

        if (!IcWorldMap.instance.nodeTrace.ContainsKey(m_landId))
        { 
            return;
        }

        string iconName = IcWorldMap.instance.mapNodeTrace[m_landId].strMapIcon;
        string bgName = string.Format("ui/mapBg/{0}", iconName);

        Texture2D mapTex = Resources.Load(bgName) as Texture2D;
        m_mapBg.mainTexture = mapTex;

        m_mapBg.cachedTransform.localScale = new Vector3(908.5f, 434.0f, 1.0f);
    }
    //--------------------------------------------------------------------------
    #endregion
    //--------------------------------------------------------------------------

    //--------------------------------------------------------------------------
    #region --特殊关卡可挑战显示
    //--------------------------------------------------------------------------
    void InitMiJingButton()
    {
        // Each MiJing object gets its handler only if it is assigned.
        if (m_miJing[MIJING_01] != null)
        {
            UIEventListener.Get(m_miJing[MIJING_01]).onClick = TriggerMiJing01;
        }

        if (m_miJing[MIJING_02] != null)
        {
            UIEventListener.Get(m_miJing[MIJING_02]).onClick = TriggerMiJing02;
        }
    }

    /// <summary>
    /// Requires the land's summed stars to reach the MiJing star count, else queues a message and
    /// leaves the popup closed.
    /// </summary>
    void TriggerMiJing01(GameObject go)
    {
        int starNum = CMapDefine.GetMiJingStarNum(MIJING_01);
        if (GetFinishedStar() < starNum)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_55"));
            return;
        }

        if (m_miJingUI != null)
        {
            m_miJingUI.gameObject.SetActive(true);

            m_miJingUI.SetBaseInfo(m_landId, MIJING_01);
        }
    }

    void TriggerMiJing02(GameObject go)
    {
        int starNum = CMapDefine.GetMiJingStarNum(MIJING_02);
        if (GetFinishedStar() < starNum)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_55"));
            return;
        }

        if (m_miJingUI != null)
        {
            m_miJingUI.gameObject.SetActive(true);

            m_miJingUI.SetBaseInfo(m_landId, MIJING_02);
        }
    }

    /// <summary>
    /// Any index other than MIJING_01 opens the second MiJing; handlers get a null sender, which
    /// they ignore.
    /// </summary>
    public void ClickMiJingIndex(int iIndex)
    {
        if (iIndex == MIJING_01)
        {
            TriggerMiJing01(null);
        }
        else
        {
            TriggerMiJing02(null);
        }
    }

    /// <summary>
    /// Requires both MiJing objects and both boxes; a claimed box 0 or 1 swaps that box for its
    /// MiJing and sets the label to the MiJing star count.
    /// </summary>
    void SetMiJing()
    {
        if (m_miJing[MIJING_01] == null || m_miJing[MIJING_02] == null)
        {
            return;
        }

        if (m_tongBox == null || m_yinBox == null)
        {
            return;
        }

        int finished = IcWorldMap.instance.GetFinishedStar(m_landId);

        if (IcWorldMap.instance.IsGetChapterBox(m_landId, MIJING_01))
        {
            int starNum = CMapDefine.GetMiJingStarNum(MIJING_01);

            m_miJing[MIJING_01].SetActive(true);
            m_tongBox.gameObject.SetActive(false);
            TongNum = starNum.ToString();
        }

        if (IcWorldMap.instance.IsGetChapterBox(m_landId, MIJING_02))
        {
            int starNum = CMapDefine.GetMiJingStarNum(MIJING_02);

            m_miJing[MIJING_02].SetActive(true);
            m_yinBox.gameObject.SetActive(false);
            YinNum = starNum.ToString();
        }
    }

    /// <summary>
    /// Undoes SetMiJing under the same four reference checks: both boxes shown, both MiJing hidden.
    /// </summary>
    void ClearMiJing()
    {
        if (m_miJing[MIJING_01] == null || m_miJing[MIJING_02] == null)
        {
            return;
        }

        if (m_tongBox == null || m_yinBox == null)
        {
            return;
        }

        m_tongBox.gameObject.SetActive(true);
        m_yinBox.gameObject.SetActive(true);

        m_miJing[MIJING_01].SetActive(false);
        m_miJing[MIJING_02].SetActive(false);
    }
    #endregion
}

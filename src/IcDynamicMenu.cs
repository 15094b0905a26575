/*
 * Drives a city main menu whose buttons are held in three enum-indexed arrays plus a separate
 * system button. Start wires every button's click to a handler that switches on its array index
 * and opens a UI window, and OnDestroy unwires them. Layout follows the role manager's horizontal
 * and vertical button-guide lists: SetInitState and OnEnable spread unlocked buttons leftward from
 * MainPos. When Update sees a newly saved guide id, SetAddButtonEffect slides buttons aside and
 * flies the new one in with timed effect coroutines. The collapsed flag m_isClick is mirrored into
 * the UI data manager's ShrinkMenuEnable, and two one-second timers refresh the gift countdown
 * labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component must sit on the menu's anchor transform, because MainPos and every spread position
/// are computed from this object's localPosition.
/// </summary>
public class IcDynamicMenu : MonoBehaviour
{
    /// <summary>
    /// The maximum button number     最大按钮数目
    /// </summary>
    private const int MAX_BUTTON_NUM = (int) Button_Type.BT_MaxNum;
    /// <summary>
    /// The maximum other button num    其他按钮最大数值
    /// </summary>
    private const int MAX_OBT_BUTTON_NUM = (int) Other_Button_Type.OBT_MAX_NUM;

    /// <summary>
    /// The maximum third button number.    第三层按钮数值
    /// </summary>
    private const int MAX_THR_BUTTON_NUM = (int) Thrid_Button_Type.TBT_MAX_NUM;
    /// <summary>
    /// The horizontal interval.    水平间隔
    /// </summary>
    private const int HORIZONTAL_INTERVAL = 91;
    
    /// <summary>
    /// The vertical interval.      垂直间隔
    /// </summary>
    private const int VERTICAL_INTERVAL = 89;

    /// <summary>
    /// The time interval.  时间间隔
    /// </summary>
    private const float TIME_INTERVAL = 0.05f;

    #region 辅助设置
    /// <summary>
    /// 是否初始化
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// 是否游戏全部初始化完成
    /// </summary>
    private bool isLoginOk = false;
    #endregion

    /// <summary>
    /// The m_covercollider .    遮盖collider
    /// </summary>
    [SerializeField]
    private BoxCollider m_covercollider;

    /// <summary>
    /// The m_main transform.   主transform
    /// </summary>
    private Transform m_mainTransform;

    /// <summary>
    /// The m_system button.    系统按钮
    /// </summary>
    [SerializeField]
    private GameObject m_systemButton;

    /// <summary>
    /// The enumeration of m_all buttons.   所有按钮的枚举
    /// </summary>
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    
    /// <summary>
    /// The enumeration of m_all others buttons.    其他按钮的枚举
    /// </summary>
    [SerializeField]
    private GameObject[] m_allOthersButtons = new GameObject[MAX_OBT_BUTTON_NUM];

    /// <summary>
    /// The enumeration of m_all thrid buttons.     三层按钮的枚举
    /// </summary>
    [SerializeField]
    private GameObject[] m_allThridButtons = new GameObject[MAX_THR_BUTTON_NUM];

    /// <summary>
    /// The m_all button vets.  所有按钮的点位
    /// </summary>
    private Vector3[] m_allButtonVets = new Vector3[MAX_BUTTON_NUM];

    /// <summary>
    /// The m_rotate object.    旋转对象
    /// </summary>
    [SerializeField]
    private GameObject m_rotateObj;

    /// <summary>
    /// The m_dynamic button effect.    动态按钮特效
    /// </summary>
    [SerializeField]
    private GameObject m_dynamicButtonEffect;

    /// <summary>
    /// The m_move effect.      移动特效
    /// </summary>
    [SerializeField]
    private GameObject m_moveEffect;

    /// <summary>
    /// The m_button effect.    按钮特效
    /// </summary>
    private GameObject[] m_buttonEffect = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// The m_button move effect.   按钮移动特效
    /// </summary>
    private GameObject[] m_buttonMoveEffect = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// The m_is click.     是否点击
    /// </summary>
    private bool m_isClick = false;

    /// <summary>
    /// The m_is make click.        是否按下
    /// </summary>
    private bool m_isMakeClick = false;

    /// <summary>
    /// Shown and hidden by TriggerStrengthButton in step with IsMakeClick.
    /// </summary>
    [SerializeField]
    private GameObject m_strengthFortyLvlParent;

    /// <summary>
    /// The countdown text that TickOnlineGift rewrites every second.
    /// </summary>
    [SerializeField]
    private UILabel m_timeOnlineGift;

    /// <summary>
    /// The countdown text that TickHeroGift rewrites every second. If it is null, TickHeroGift
    /// returns early and the hero gift button is never updated by the tick.
    /// </summary>
    [SerializeField]
    private UILabel m_timeHeroGift;

    [SerializeField]
    private UISprite m_buttonBg;

    #region 界面初始化
    /// <summary>
    /// Does nothing until the app reports init, and after the first successful run isInit blocks
    /// any repeat. It seeds the role manager's button guides for the current level before the
    /// layout is built.
    /// </summary>
    public void InitGameData()
    {
        if (CGameWorld.GetApp().init == true && !isInit)
        {
            isInit = true;

            int iCurLvl = CGameWorld.MainRole().GetLevel();
            CGameWorld.GetRoleManager().SetInitButtonGuide(iCurLvl);
            CGameWorld.GetUIDataManager().IsSaveButtonGuide = true;

            // The layout is built on the next frame through a coroutine. StartCoroutine only works
            // while this GameObject is active, so a call on an inactive menu never lays it out.
            StartCoroutine(SetInitStateNextFrame());
        }
    }

    IEnumerator SetInitStateNextFrame()
    {
        // Yielding 0 resumes on the following frame.
        yield return 0;
        SetInitState();
    }
    #endregion

    #region Unity游戏周期调用
    /// <summary>
    /// Performs two independent checks each frame: the one-time login initialisation, and a pending
    /// button unlock.
    /// </summary>
    private void Update()
    {
        if (CGameWorld.GetApp().LoginAllOk == true && !isLoginOk)
        {
            InitGameData();
            isLoginOk = true;
        }

        // A nonzero SaveButtonGUide that is not yet in the guide set is handled once. Resetting it
        // to 0 below stops the same unlock from replaying on the next frame.
        if (CGameWorld.GetUIDataManager().SaveButtonGUide != 0
            && !CGameWorld.GetUIDataManager().IsContainGuideButtonId(CGameWorld.GetUIDataManager().SaveButtonGUide))
        {
            int iCurLvl = CGameWorld.MainRole().GetLevel();
            // At level 1 no unlock animation plays, but the saved id is still cleared.
            if (iCurLvl > 1)
            {
                SetAddButtonEffect(iCurLvl);
            }
            CGameWorld.GetUIDataManager().SaveButtonGUide = 0;
        }
    }

    IEnumerator SetSetButtonNextFrame()
    {
        yield return 0;
    }

    /// <summary>
    /// Clearing ShrinkMenuEnable here means the first SetInitState after Start takes the expanded
    /// branch. OnEnable runs before Start on first activation, so OnEnable still sees the old value
    /// that first time.
    /// </summary>
    private void Start()
    {
        var uiDataManager = CGameWorld.GetUIDataManager();
        uiDataManager.ShrinkMenuEnable = false;

        InitButtons();

        // Both timers fire immediately and then every second. The method names are strings, so
        // renaming TickOnlineGift or TickHeroGift silently breaks these calls and the matching
        // CancelInvoke calls.
        InvokeRepeating("TickOnlineGift", 0, 1.0f);
        InvokeRepeating("TickHeroGift", 0, 1.0f);
    }
    #endregion

    /// <summary>
    /// 设置指引当前位置 若新手引导中 设置CurGouideIndex
    /// </summary>
    private void InitSpriteGuidePos()
    {
        for (int i = 0; i < m_allButtons.Length; ++i)
		{
			// Takes the first IcGuideSpriteUI found on the button or its children. The implicit
			// bool test below also treats a destroyed component as absent.
			IcGuideSpriteUI icGuideSpriteUI = m_allButtons[i].GetComponentInChildren<IcGuideSpriteUI>();
            if (icGuideSpriteUI)
            {
                icGuideSpriteUI.SetNewGuide();
            }
		}
    }
    /// <summary>
    /// 界面管理器回掉函数
    /// </summary>
    /// <param name="args"></param>
    private void CallBack(object[] args)
    {
        // Reaches the same isInit guard as the Update path, so whichever caller comes first does
        // the work.
        InitGameData();
    }

    /// <summary>
    /// 初始化界面状态
    /// </summary>
    private void SetInitState()
    {
        // Running tweens are stopped first; otherwise an in-flight MoveTo would keep overwriting
        // the positions assigned below.
        StopAllItween();

        if (CGameWorld.GetUIDataManager() != null)
        {
            m_isClick = CGameWorld.GetUIDataManager().ShrinkMenuEnable;
            IsMakeClick = m_isClick;
        }
        // Collapsed layout: all horizontal buttons pile onto MainPos, and the system button sits
        // one interval above it. Third-layer slot i is placed (MAX_THR_BUTTON_NUM - i) intervals
        // up, so with two slots TBT_Shop is at +178 and TBT_System at +89, the same height as the
        // system button.
        if (m_isClick)
        {
            int iNum = HoriontalButtonGuide.Count;
            for (int i = 0; i < iNum; ++i)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = MainPos;
            }

            if (m_systemButton != null)
            {
                m_systemButton.transform.localPosition = new Vector3(MainPos.x, VERTICAL_INTERVAL + MainPos.y, MainPos.z);
            }

            for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
            {
                if (m_allThridButtons[i] != null)
                {
                    m_allThridButtons[i].transform.localPosition = new Vector3(MainPos.x, (MAX_THR_BUTTON_NUM - i) * VERTICAL_INTERVAL + MainPos.y, MainPos.z);
                }
            }

            OnCompleteFalseRotate();
        }
        else
        {
            // Expanded layout. OnCompleteTrueRotate runs first, so it records MakePosition before
            // the buttons are moved; the same values are captured again further down, after the
            // move.
            OnCompleteTrueRotate();
            // When online, all main buttons are hidden first, and only those listed in the guide
            // lists are shown again, so buttons not yet unlocked stay hidden. Offline, the
            // Inspector visibility is kept.
            if (CGameWorld.IsGameOnline())
            {
                for (int i = 0; i < MAX_BUTTON_NUM; ++i)
                {
                    m_allButtons[i].SetActive(false);
                }
            }

            int iNum = HoriontalButtonGuide.Count;
            for (int i = 0; i < iNum; ++i)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
                // x = MainPos.x - (iNum - i) * 91, because i < iNum. With three entries, i = 0, 1,
                // 2 land at MainPos.x - 273, -182 and -91, so the first list entry is farthest
                // left.
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3(MainPos.x - Math.Abs(iNum - i)*HORIZONTAL_INTERVAL, MainPos.y, MainPos.z);
            }

            iNum = VerticalButtonGuide.Count;
            for (int i = 0; i < iNum; ++i)
            {
                // Vertical-guide buttons are only made visible; their positions are left as
                // authored.
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
            }

            for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
            {
                if (m_allThridButtons[i] != null)
                {
                    m_allThridButtons[i].SetActive(false);
                    // Hidden third-layer buttons are parked on MainPos, which is where
                    // SetSpreadButtons tweens them toward.
                    m_allThridButtons[i].transform.localPosition = MainPos;
                }
            }

            // Re-captured after the horizontal layout, so MakePosition holds BT_QiangHua's new
            // spot rather than the one recorded in OnCompleteTrueRotate.
            MakePosition = m_allButtons[(int) Button_Type.BT_QiangHua].transform.localPosition;
            MakeCollider = m_allButtons[(int) Button_Type.BT_QiangHua].GetComponent<BoxCollider>();

            // Snapshots every button's laid-out position into m_allButtonVets, which
            // SetAddButtonEffect later uses as each button's starting point.
            for (int i = 0; i < MAX_BUTTON_NUM; ++i)
            {
                if (m_allButtons[i] != null)
                {
                    m_allButtonVets[i] = m_allButtons[i].transform.localPosition;
                }
            }
        }
    }

    /// <summary>
    /// Gets the m_cache main transform.    缓存的主transform
    /// </summary>
    /// <value>The m_cache main transform.</value>
    private Transform CacheMainTrans
    {
        get
        {
            // The Transform is fetched once and reused by every MainPos read.
            if (m_mainTransform == null)
            {
                m_mainTransform = this.transform;
            }
            return m_mainTransform;
        }
    }

    /// <summary>
    /// Gets the main position.     主位置
    /// </summary>
    /// <value>The main position.</value>
    private Vector3 MainPos
    {
        get
        {
            // The menu's anchor point: one HORIZONTAL_INTERVAL to the right of this object's local
            // x, at its local y.
            return new Vector3(CacheMainTrans.localPosition.x + HORIZONTAL_INTERVAL, CacheMainTrans.localPosition.y, CacheMainTrans.localPosition.y);
        }
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                // Each button passes its array index as iIndex, and TriggerButtons casts it back
                // to Button_Type. OnDestroy detaches with the same object and index pair.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
            }
        }

        for (int i = 0; i < MAX_OBT_BUTTON_NUM; ++i)
        {
            if (m_allOthersButtons[i] != null)
            {
                UIEventListener.Get(m_allOthersButtons[i], i).onClickIndex += TriggerOtherButtons;
            }
        }

        GameObject optButton = m_allOthersButtons[(int)Other_Button_Type.OBT_OpActivity];
        if (optButton != null)
        {
            // The op-activity button is shown only while IcOpActivityData holds at least one
            // entry.
            optButton.SetActive(IcOpActivityData.Count() > 0);
        }

        GameObject heroGift = m_allOthersButtons[(int)Other_Button_Type.OBT_HeroGift];
        if (null != heroGift)
        {
            // All four conditions must hold for the button to show: the seven-day UI is open,
            // IsNew7Day is true, the JiHuo state is set, and the LiBao_0 state is not set.
            // TickHeroGift re-evaluates the same conditions every second.
            heroGift.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity) &&
                               CGameWorld.MainRole().IsNew7Day() &&
                               CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo) &&
                               !CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0)
                               );
        }

        GameObject redEnvelope = m_allOthersButtons[(int)Other_Button_Type.OBT_RedEnvelope];
        if (null != redEnvelope)
        {
            // The red envelope button's visibility is set once here, from whether its activity UI
            // is open.
            redEnvelope.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.ERedEnvelope));
        }

      for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
        {
            if (m_allThridButtons[i] != null)
            {
                UIEventListener.Get(m_allThridButtons[i], i).onClickIndex += TriggerThridButton;
            }
        }

            if (m_systemButton != null)
            {
                // The system button uses the plain onClick event with index -1, so it needs a
                // handler without an index parameter.
                UIEventListener.Get(m_systemButton, -1).onClick += TriggerSystemButton;
            }
    }

    private void OnDestroy()
    {
        #region All Buttons
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                // Removes exactly the handlers InitButtons added, using the same objects and
                // indices.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtons;
            }
        }
        #endregion

        #region Others Buttons
        for (int i = 0; i < MAX_OBT_BUTTON_NUM; ++i)
        {
            if (m_allOthersButtons[i] != null)
            {
                UIEventListener.Get(m_allOthersButtons[i], i).onClickIndex -= TriggerOtherButtons;
            }
        }
        #endregion

        #region Thrid Buttons
        for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
        {
            if (m_allThridButtons[i] != null)
            {
                UIEventListener.Get(m_allThridButtons[i], i).onClickIndex -= TriggerThridButton;
            }
        }
        #endregion

        #region System Buttons
        if (m_systemButton != null)
        {
            UIEventListener.Get(m_systemButton, -1).onClick -= TriggerSystemButton;
        }
        #endregion

        // Stops both one-second timers, so neither tick runs against a destroyed component.
        CancelInvoke("TickOnlineGift");
        CancelInvoke("TickHeroGift");
    }

    /// <summary>
    /// Triggers the buttons.   触发按钮
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="iIndex">I index.</param>
    private void TriggerButtons(GameObject go, int iIndex)
    {
        // While CGameWorld.CanLongerClick is false, any press on a main button is ignored.
        if (!CGameWorld.CanLongerClick)
        {
            return;
        }
        var uiManager = IcCommonUIManager.Instance;
        Button_Type bt = (Button_Type)iIndex;
        switch (bt)
        {
            #region 角色
            case Button_Type.BT_JueSe:
                {
                    // Most cases follow the same two steps: close the current map window, then
                    // open the target panel by name. Some cases also advance the new-player guide
                    // through HandleGuild.
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("zhaohuanpanel", EWindowOpenType.EWT_None, false);
                    if (IcNewGuideManagerUI.Instance.IsInNewGuild&& IcNewGuideManagerUI.Instance != null)
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }
                }
                break;
            #endregion
            #region 背包
            case Button_Type.BT_BeiBao:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
                    if (IcNewGuideManagerUI.Instance != null)
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }
                }
                break;
            #endregion
            #region 强化
            case Button_Type.BT_QiangHua:
                {
                    // The panel opens here first. If IsCanStrength finds a lineup servant that can
                    // strengthen, that servant is stored as SelectRole and ShowWindow is called a
                    // second time.
                    uiManager.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false);
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    IcRole pRole;
                    if (IsCanStrength(out pRole))
                    {
                        CGameWorld.GetUIDataManager().SelectRole = pRole;
                        uiManager.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false);
                    }
                    if (IcNewGuideManagerUI.Instance != null)
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }
                }
                break;
            #endregion
            #region 商店
            case Button_Type.BT_Shop:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("shopEurope", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 召唤
            case Button_Type.BT_ZhaoHuan:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("lotterypanel", EWindowOpenType.EWT_None, false);
                    if (IcNewGuideManagerUI.Instance!=null)
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }
                }
                break;
            #endregion
            #region 活动
            case Button_Type.BT_HuoDong:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 社交
            case Button_Type.BT_SheJiao:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("socialitypanel", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 公会
            // The guild button is level-gated: below the panel's required level, a formatted
            // message is queued and the method returns without opening anything.
            case Button_Type.BT_GongHui:
                {
                    int iLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_GongHui);
                    if (CGameWorld.MainRole().GetLevel() < iLvl)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_GongHui_Level"), iLvl));
                        return;
                    }
                    // A guild id below 1 is treated as having no guild and opens guildpanel; any
                    // other id opens myguildpanel.
                    if (CGameWorld.MainRole().m_iGuildId < 1)
                    {
                        uiManager.SetWindow(uiManager.GetMapType(), false);
                        uiManager.ShowWindow("guildpanel", EWindowOpenType.EWT_None, false);
                    }
                    else
                    {
                        uiManager.SetWindow(uiManager.GetMapType(), false);
                        uiManager.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
                    }
                }
                break;
            #endregion
            // BT_MaxNum, or any index outside the enum, does nothing.
            default:
                break;
        }
    }
    #region Others Buttons Callback  
    /// <summary>
    /// Triggers the other buttons.     触发其他按钮
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="iIndex">I index.</param>
    private void TriggerOtherButtons(GameObject go, int iIndex)
    {
        // The index comes from InitButtons' registration, so it maps one-to-one onto
        // m_allOthersButtons slots.
        Other_Button_Type bt = (Other_Button_Type)iIndex;
        var uiManager = IcCommonUIManager.Instance;
        switch (bt)
        {
            #region 活跃
            case Other_Button_Type.OBT_HuoYue:
                {
                    // Uses the same level gate as the guild button, keyed by EMD_HuoYue, and sets
                    // gotoTarget before opening meiriqiandao.
                    int iLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HuoYue);
                    if (CGameWorld.MainRole().GetLevel() < iLvl)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HuoYue_Level"), iLvl));
                        return;
                    }
                    uiManager.gotoTarget = EMaterialDefault.EMD_HuoYue;
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("meiriqiandao", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 精英
            case Other_Button_Type.OBT_JingJi:
                {
                    int iLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);
                    if (CGameWorld.MainRole().GetLevel() < iLvl)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_JinJiChang_Level"), iLvl));
                        return;
                    }
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                    uiManager.gotoTarget = EMaterialDefault.EMD_JinjiChang;
                }
                break;
            #endregion
            #region 排名
            case Other_Button_Type.OBT_PaiMing:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("rankingpanel", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 在线奖励
            case Other_Button_Type.OBT_OnlineGift:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("online", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 轮盘
            // The wheel and op-activity buttons share one handler: gotoTarget is reset to EMD_None
            // so the opActivity panel gets no leftover target.
            case Other_Button_Type.OBT_Zhuanpan:
            case Other_Button_Type.OBT_OpActivity:
                {
                    uiManager.gotoTarget = EMaterialDefault.EMD_None;
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("opActivity", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 活动按钮
            // Also opens opActivity with gotoTarget reset to EMD_None, the same as the case above.
            case Other_Button_Type.OBT_Activity:
            case Other_Button_Type.OBT_HeroGift:
                {
                    uiManager.gotoTarget = EMaterialDefault.EMD_None;
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("opActivity", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 聊天
            case Other_Button_Type.OBT_Chat:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("citychat", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 小助手
            case Other_Button_Type.OBT_XiaoZhuShou:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("aidepanel", EWindowOpenType.EWT_None, false);

                    if (IcNewGuideManagerUI.Instance != null)
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }
                }
                break;
            #endregion
            #region 公告
            case Other_Button_Type.OBT_GongGao:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("announcepanel", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 红包
            case Other_Button_Type.OBT_RedEnvelope:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("redenvelopePanel", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion  
            #region 黑市商店
            case Other_Button_Type.OBT_HeishiShop:
                {
                    // Selects the black-market variant before opening the panel. This case does
                    // not close the map window.
                    CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_01;
                    uiManager.ShowWindow("heishipanel", EWindowOpenType.EWT_None, false);
                    break;
                }
            #endregion 
            #region 月卡
            case Other_Button_Type.OBT_FirstCharge:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("libaoshouchong", EWindowOpenType.EWT_None, false);
                    break;
                }
            #endregion
            #region 开服活动
            case Other_Button_Type.OBT_QiRiActivity:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("QiRiActivity", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion 
            #region 累计消费
            // OBT_MAX_NUM and any unlisted value fall through the switch with no action.
            case Other_Button_Type.OBT_LeijiConsume:
                uiManager.SetWindow(uiManager.GetMapType(), false);
                uiManager.ShowWindow("leijixfpanel", EWindowOpenType.EWT_None, false);
                break;
            #endregion 
        }        
    }
    #endregion
    /// <summary>
    /// Triggers the thrid button.   触发三层 商店
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="iIndex">I index.</param>
    private void TriggerThridButton(GameObject go, int iIndex)
    {
        // The index maps onto Thrid_Button_Type. TBT_System opens the same panel as
        // TriggerSystemButton.
        Thrid_Button_Type bt = (Thrid_Button_Type)iIndex;
        var uiManager = IcCommonUIManager.Instance;
        switch (bt)
        {
            #region 商店
            case Thrid_Button_Type.TBT_Shop:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("shopEurope", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
            #region 系统
            case Thrid_Button_Type.TBT_System:
                {
                    uiManager.SetWindow(uiManager.GetMapType(), false);
                    uiManager.ShowWindow("systempanel", EWindowOpenType.EWT_None, false);
                }
                break;
            #endregion
        }
    }

    /// <summary>
    /// Triggers the system button.  触发系统按钮
    /// </summary>
    /// <param name="go">Go.</param>
    private void TriggerSystemButton(GameObject go)
    {
        // Behaves like the TBT_System third-layer button, but is bound to onClick without an
        // index.
        var uiManager = IcCommonUIManager.Instance;
        uiManager.SetWindow(uiManager.GetMapType(), false);
        uiManager.ShowWindow("systempanel", EWindowOpenType.EWT_None, false);
    }

    /// <summary>
    /// Sets the add button effect.     设置添加按钮特效
    /// </summary>
    /// <param name="ilvl">Ilvl.</param>
    public void SetAddButtonEffect(int ilvl)
    {
        // A null result means this level unlocks no button, and the whole method does nothing.
        IcButtonGuide buttonGuideBaseLvl = CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(ilvl);

        if (buttonGuideBaseLvl != null)
        {
            StopAllItween();

            bool isMove = false;
            Vector3 vMaxPos = Vector3.zero;
            // Returns the guide whose slot the new button takes, or null, and reports through
            // isMove whether the existing row has to shift.
            IcButtonGuide maxButtonGuide = CGameWorld.GetRoleManager().GetMaxGuideIdButtonBaseLvl(ilvl, out isMove);
            if (maxButtonGuide != null)
            {
                // The new button's target is the current position of the button whose slot it
                // takes.
                vMaxPos = m_allButtons[maxButtonGuide.m_iButtonIndex].transform.localPosition;

                if (isMove)
                {
                    int iNum = HoriontalButtonGuide.Count;
                    for (int i = 0; i < iNum; ++i)
                    {
                        // Each row button whose guide id is at most the max id snaps to its stored
                        // resting x, records x - 91 as its new resting spot, and tweens there over
                        // 0.2 s. A button resting at -182 is stored as -273 and slides there.
                        if (HoriontalButtonGuide[i].m_iGuideId <= maxButtonGuide.m_iGuideId)
                        {
                            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = m_allButtonVets[HoriontalButtonGuide[i].m_iButtonIndex];
                            m_allButtonVets[HoriontalButtonGuide[i].m_iButtonIndex] = new Vector3(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition.x - HORIZONTAL_INTERVAL, MainPos.y, MainPos.z);
                            iTween.MoveTo(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash("x", m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition.x - HORIZONTAL_INTERVAL, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear));
                        }
                    }
                }
            }
            else
            {
                StopAllItween();

                if (isMove)
                {
                    // With no max guide and a move, the target is one slot past the row's left
                    // end. With three entries, MainPos.x - 91 * 4 = MainPos.x - 364, one interval
                    // left of the leftmost button at -273.
                    int iTotalLength = HoriontalButtonGuide.Count + 1;
                    vMaxPos = new Vector3(MainPos.x - HORIZONTAL_INTERVAL * iTotalLength, MainPos.y, MainPos.z);
                }
                else
                {
                    // With no max guide and no move, the new button flies back to wherever it
                    // currently sits.
                    vMaxPos = m_allButtons[buttonGuideBaseLvl.m_iButtonIndex].transform.localPosition;
                }
            }

            // The new button's resting position is recorded before its fly-in starts, so a later
            // unlock can read it.
            m_allButtonVets[buttonGuideBaseLvl.m_iButtonIndex] = vMaxPos;

            SetDynamicButton(m_allButtons[buttonGuideBaseLvl.m_iButtonIndex], buttonGuideBaseLvl.m_iButtonIndex, vMaxPos);
            // Records the guide state for the main role's current level after the animation has
            // been scheduled.
            CGameWorld.GetRoleManager().SetCurrentLvlButtonGuide(CGameWorld.MainRole().GetLevel());
        }
    }

    /// <summary>
    /// Stops all itween.   停止所有动画
    /// </summary>
    private void StopAllItween()
    {
        // Only buttons in the two guide lists are stopped; the system and third-layer buttons keep
        // any running tween.
        int iNum = HoriontalButtonGuide.Count;
        for (int i = 0; i < iNum; ++i)
        {
            iTween.Stop(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex]);
        }

        iNum = VerticalButtonGuide.Count;
        for (int i = 0; i < iNum; ++i)
        {
            iTween.Stop(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex]);
        }
    }

    /// <summary>
    /// Sets the dynamic button.    设置动态按钮
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="iIndex">I index.</param>
    /// <param name="v">V.</param>
    private void SetDynamicButton(GameObject go, int iIndex, Vector3 v)
    {
        // MoveButton and the sparkle coroutine run in parallel from this moment. Their waits add
        // up to the timeline traced in MoveButton.
        StartCoroutine(MoveButton(iIndex, v));
        SetButtonBg(true);
        if (m_dynamicButtonEffect != null)
        {
            // The sparkle is made a sibling of the button, so localPosition v puts it at the
            // button's target, in the same space, while the button is still flying.
            m_buttonEffect[iIndex] = CUtil.AddChild(go.transform.parent.gameObject, m_dynamicButtonEffect);
            m_buttonEffect[iIndex].transform.localPosition = v;
            m_buttonEffect[iIndex].transform.localScale = new Vector3(100, 100, 1);
            StartCoroutine(DeleteEffect(m_buttonEffect[iIndex], iIndex, v));
        }
        // During the new-player guide, the flown-in button's guide sprite is refreshed so it
        // points at the new button.
        if (IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            IcGuideSpriteUI icGuideSpriteUI = go.GetComponentInChildren<IcGuideSpriteUI>();
            if (icGuideSpriteUI != null)
            {
                icGuideSpriteUI.SetNewGuide();
            }
        }
    }

    /// <summary>
    /// Moves the button.   移动按钮
    /// </summary>
    /// <param name="iIndex">I index.</param>
    /// <param name="v">V.</param>
    private IEnumerator MoveButton(int iIndex, Vector3 v)
    {
        GameObject moveEffect = null;
        if (m_moveEffect != null)
        {
            // The trail is parented to the button itself, so it follows the flight.
            moveEffect = CUtil.AddChild(m_allButtons[iIndex], m_moveEffect);
            m_buttonMoveEffect[iIndex] = moveEffect;
        }

        m_allButtons[iIndex].SetActive(true);
        var v2 = CGameWorld.GetUIDataManager().GetScreenVector();
        // Only the last main button, BT_MaxNum - 1 (BT_HuoDong), starts from the opposite corner.
        // With a screen vector of (1280, 720), the others start at (-585, 435, -10) and BT_HuoDong
        // at (695, -285, -10).
        if (iIndex != (int)Button_Type.BT_MaxNum - 1)
        {
            m_allButtons[iIndex].transform.localPosition = new Vector3(-v2.x / 2 + 55, v2.y / 2 + 75, -10);
        }
        else
        {
            m_allButtons[iIndex].transform.localPosition = new Vector3(v2.x / 2 + 55, -v2.y / 2 + 75, -10);
        }

        // Timeline from the start: hold at the corner for 1 s, tween to v during 1–2 s, then
        // remove the trail about 1.5 s later, at roughly 3.5 s.
        yield return new WaitForSeconds(1.0f);

        iTween.MoveTo(m_allButtons[iIndex], iTween.Hash("position", v, "time", 1.0f, "islocal", true, "easetype", iTween.EaseType.linear));

        StartCoroutine(DeleteMoveEffect(moveEffect, iIndex));
    }

    /// <summary>
    /// Deletes the effect. 删除特效效果
    /// </summary>
    /// <returns>The effect.</returns>
    /// <param name="effect">Effect.</param>
    private IEnumerator DeleteEffect(GameObject effect, int iIndex, Vector3 v)
    {
        // The wait of 2.01 s ends just after the 1 s hold plus 1 s tween, so the button is
        // reactivated and pinned exactly at v, and the sparkle is removed at about 2.81 s.
        yield return new WaitForSeconds(2.01f);
        m_allButtons[iIndex].SetActive(true);
        m_allButtons[iIndex].transform.localPosition = v;
        yield return new WaitForSeconds(0.8f);
        if (effect != null)
        {
            CUtil.Destroy(effect);
        }

        SetButtonBg(false);
    }

    /// <summary>
    /// Deletes the move effect.    删除移动特效
    /// </summary>
    /// <returns>The move effect.</returns>
    /// <param name="moveEffect">Move effect.</param>
    private IEnumerator DeleteMoveEffect(GameObject moveEffect, int iIndex)
    {
        // The trail is destroyed 1.5 s after the tween starts, through both the local reference
        // and the array slot.
        yield return new WaitForSeconds(1.5f);
        if (moveEffect != null)
        {
            CUtil.Destroy(moveEffect);
            CUtil.Destroy(m_buttonMoveEffect[iIndex]);
        }
    }

    private void OnEnable()
    {
        // Outside the new-player guide, the guide state is reseeded when the level is above 20 or
        // when no guide exists for this level.
        if (CGameWorld.MainRole() != null && !IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            int iCurrentLvl = CGameWorld.MainRole().GetLevel();

            if (iCurrentLvl > 20 || CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(iCurrentLvl) == null)
            {
                CGameWorld.GetRoleManager().SetInitButtonGuide(iCurrentLvl);
            }            
        }
        SetButtonBg(false);

        // Coroutines on this component stop when the GameObject is deactivated, so DeleteEffect or
        // DeleteMoveEffect may never have finished. This loop removes any effects they left
        // behind.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_buttonEffect[i] != null)
            {
                CUtil.Destroy(m_buttonEffect[i]);
            }
            if (m_buttonMoveEffect[i] != null)
            {
                CUtil.Destroy(m_buttonMoveEffect[i]);
            }
        }

        // A collapsed menu is reopened expanded: the flag is cleared first, so the deferred
        // SetInitState takes its expanded branch.
        if (CGameWorld.GetUIDataManager().ShrinkMenuEnable)
        {
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
            StartCoroutine(SetInitStateNextFrame());
        }
        else
        {
            // Repeats SetInitState's expanded placement, but leaves the third-layer buttons,
            // MakePosition and m_allButtonVets unchanged.
            if (CGameWorld.IsGameOnline())
            {
                for (int i = 0; i < MAX_BUTTON_NUM; ++i)
                {
                    m_allButtons[i].SetActive(false);
                }
            }

            int iNum = HoriontalButtonGuide.Count;
            for (int i = 0; i < iNum; ++i)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3(MainPos.x - Math.Abs(iNum - i) * HORIZONTAL_INTERVAL, MainPos.y, MainPos.z);
            }

            iNum = VerticalButtonGuide.Count;
            for (int i = 0; i < iNum; ++i)
            {
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
    }

    private List<IcButtonGuide> HoriontalButtonGuide
    {
        get
        {
            // Read from the role manager on every access rather than cached, so each layout pass
            // uses the current list and count.
            return CGameWorld.GetRoleManager().HorizontalButtonGuides;
        }
    }

    private List<IcButtonGuide> VerticalButtonGuide
    {
        get
        {
            return CGameWorld.GetRoleManager().VerticalButtonGuides;
        }
    }

    /// <summary>
    /// Shrinks the buttons.    收缩按钮
    /// </summary>
    public void shrinkButtons()
    {
        if (!m_isClick)
        {
            if (CGameWorld.MainRole().GetLevel() > 50)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Sets the spread buttons.     设置展开按钮
    /// </summary>
    private void SetSpreadButtons()
    {
        // Tweens each row button to the same x that SetInitState assigns. Each duration is (iNum -
        // i) * 0.05 s for a distance of (iNum - i) * 91, so all buttons move at 91 / 0.05 = 1820
        // units per second.
        int iNum = HoriontalButtonGuide.Count;
        for (int i = 0; i < iNum; ++i)
        {
            if (m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash("x", MainPos.x - Math.Abs(iNum - i) * HORIZONTAL_INTERVAL, "time", Math.Abs(iNum - i) * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }

        iNum = VerticalButtonGuide.Count;

        if (m_systemButton != null)
        {
            // An empty vertical list still gives the system button a 0.05 s tween instead of a
            // zero-length one.
            int iSubNum = iNum == 0 ? 1 : iNum;
            iTween.MoveTo(m_systemButton, iTween.Hash("y", MainPos.y, "time", (iSubNum) * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
        }

        for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
        {
            if (m_allThridButtons[i] != null)
            {
                int iMaxNum = MAX_THR_BUTTON_NUM;
                // Slot i waits i * 0.05 s and then moves for (2 - i) * 0.05 s, so with two slots
                // both reach MainPos.y at 0.10 s.
                iTween.MoveTo(m_allThridButtons[i], iTween.Hash("y", MainPos.y, "time", (iMaxNum - i) * TIME_INTERVAL, "delay", i * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is click.    判断是否点击
    /// </summary>
    /// <value><c>true</c> if this instance is click; otherwise, <c>false</c>.</value>
    public bool IsClick
    {
        get
        {
            // Exposes the collapsed flag; TriggerStrengthButton uses it to ignore presses while
            // the menu is collapsed.
            return m_isClick;
        }
    }

    /// <summary>
    /// Gets or sets the make position.     按下的点位
    /// </summary>
    /// <value>The make position.</value>
    private Vector3 MakePosition
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the make collider.     按下的collider
    /// </summary>
    /// <value>The make collider.</value>
    private BoxCollider MakeCollider
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is make click.    判断是否按下
    /// </summary>
    /// <value><c>true</c> if this instance is make click; otherwise, <c>false</c>.</value>
    private bool IsMakeClick
    {
        get;
        set;
    }

    private void OnStartTrueRotate()
    {
        // Makes every guide-listed button visible without moving any of them.
        for (int i = 0; i < HoriontalButtonGuide.Count; ++i)
        {
            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
        }

        for (int i = 0; i < VerticalButtonGuide.Count; ++i)
        {
            m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
        }
    }

    private void OnCompleteTrueRotate()
    {
        // Enters the expanded state and records BT_QiangHua's current position and BoxCollider.
        m_isClick = false;
        IsMakeClick = m_isClick;

        MakePosition = m_allButtons[(int)Button_Type.BT_QiangHua].transform.localPosition;
        MakeCollider = m_allButtons[(int)Button_Type.BT_QiangHua].GetComponent<BoxCollider>();

        if (CGameWorld.GetUIDataManager() != null)
        {
            // Publishes the flag, so OnEnable and the next SetInitState read expanded.
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = m_isClick;
        }

        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.SetOperateTip();
        }

        #region 终极按钮 
        for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
            {
                if (m_allThridButtons[i] != null)
                {
                    m_allThridButtons[i].SetActive(false);
                }
            }
        #endregion
    }

    private void OnStartFalseRotate()
    {

    }

    /// <summary>
    /// Enters the collapsed state: the flag is set and published, guide buttons are hidden, and the
    /// third-layer buttons and system button are shown.
    /// </summary>
    private void OnCompleteFalseRotate()
    {
        m_isClick = true;
        IsMakeClick = m_isClick;
        if (CGameWorld.GetUIDataManager() != null)
        {
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = m_isClick;
        }

        for (int i = 0; i < HoriontalButtonGuide.Count; ++i)
        {
            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(false);
        }

        for (int i = 0; i < VerticalButtonGuide.Count; ++i)
        {
            m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(false);
        }

        #region 终极按钮
        for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
        {
            if (m_allThridButtons[i] != null)
            {
                m_allThridButtons[i].SetActive(true);
            }
        }
        // Every third-layer button is activated first, then SetThridShop overrides the shop
        // button's visibility, so this order must be kept.
        SetThridShop();
        #endregion

        if (m_systemButton != null)
        {
            m_systemButton.SetActive(true);
        }

        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.SetOperateTip();
        }
    }

    /// <summary>
    /// 是否可强化按钮
    /// </summary>
    /// <returns><c>true</c>, if can strength was ised, <c>false</c> otherwise.</returns>
    /// <param name="pRole">P role.</param>
    private bool IsCanStrength(out IcRole pRole)
    {
        pRole = null;
        // Checks lineup slots 0 to 2 in order and returns the first servant that can strengthen.
        // If slot 0 is empty, slot 1 cannot and slot 2 can, slot 2 is returned. If none qualifies,
        // pRole stays null and the result is false.
        for (int i = 0; i < 3; ++i)
        {
            IcRole pIcRole = CGameWorld.MainRole().GetZhenServant(i);
            if (pIcRole != null)
            {
                if (pIcRole.IsCanStrength())
                {
                    pRole = pIcRole;
                    return true;
                }

            }
        }
        return false;
    }

    /// <summary>
    /// 触发强化按钮
    /// </summary>
    private void TriggerStrengthButton()
    {
        // Ignored while the menu is collapsed.
        if (IsClick)
        {
            return;
        }

        if (m_strengthFortyLvlParent != null)
        {
            // The parent is shown when IsMakeClick was false, and the flag is then flipped, so
            // alternate calls show and hide it.
            m_strengthFortyLvlParent.SetActive(!IsMakeClick);
        }

        IsMakeClick = !IsMakeClick;
    }

    public void SetThridShop()
    {
        if (m_allThridButtons[(int)Thrid_Button_Type.TBT_Shop] != null)
        {
            // Visibility comes straight from the role manager's guide check for the fixed
            // argument.
            bool id = CGameWorld.GetRoleManager().IsButtonGuideShow(7);
            m_allThridButtons[(int)Thrid_Button_Type.TBT_Shop].SetActive(id);
        }
    }

    #region 模块Tick
    /// <summary>
    /// 更新在线礼包时间
    /// </summary>
    private void TickOnlineGift()
    {
        // No main role means nothing to show yet; the timer keeps running and checks again next
        // second.
        if (CGameWorld.MainRole() == null)
            return;

        var optData = CGameWorld.MainRole().GetOpActivity(EOpActivityType.EOA_Online);
        // With no online activity, or once iNextCurDay passes OnlineAward, the button is hidden
        // and this timer stops for the component's lifetime.
        if (optData == null)
        {
            m_allOthersButtons[(int)Other_Button_Type.OBT_OnlineGift].SetActive(false);
            CancelInvoke("TickOnlineGift");
            return;
        }
        if (optData.iNextCurDay > IcConstAuctionIdDay.OnlineAward)
        {
            m_allOthersButtons[(int)Other_Button_Type.OBT_OnlineGift].SetActive(false);
            CancelInvoke("TickOnlineGift");
            return;
        }

        stOnlineGift sg = CGameWorld.MainRole().GetOnlineActivityData();
        if (sg != null)
        {
            // While IsOnlineTime is true, RequestOnline is called on every tick. Otherwise the
            // remaining seconds are written to the label.
            if (sg.IsOnlineTime())
            {
                CAwardList.GetInstance().RequestOnline(sg.GetAwardItem().iItemDefID);
            }
            else
            {
                int iLostSeconds = sg.GetLostSecond();

                if (m_timeOnlineGift != null)
                {
                    m_timeOnlineGift.text = CUtil.GetFromTimeNum(iLostSeconds);
                }
                else
                {
                    Debug.LogWarning("OnlineGift -> GetLostSecond");
                }
            }
        }
        else
        {
            Debug.LogWarning("OnlineGift -> GetOnlineActivityData");
        }
    }

    /// <summary>
    /// 更新英雄轮盘时间
    /// </summary>
    private void TickHeroGift()
    {
        if (null == m_timeHeroGift)
        {
            return;
        }

        // If any of these early checks fails, the method returns without changing the button and
        // keeps ticking, so it can recover when conditions change.
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity))
        {
            return;
        }

        if (!CGameWorld.MainRole().IsNew7Day())
        {
            return;
        }

        if (!CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo))
        {
            return;
        }
        
        GameObject heroGift = m_allOthersButtons[(int) Other_Button_Type.OBT_HeroGift];
        if (null == heroGift)
        {
            return;
        }

        // Once LiBao_0 is set, the button is hidden and the timer is cancelled for good; otherwise
        // the button is made visible.
        if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0))
        {
            if (heroGift.activeSelf)
            {
                heroGift.SetActive(false);
            }
            CancelInvoke("TickHeroGift");
            return;
        }
        else
        {
            if (!heroGift.activeSelf)
            {
                heroGift.SetActive(true);
            }
        }

        // In the _Can state the label is cleared; otherwise it shows the time from
        // CUtil.GetDistanceZeroTime(true).
        if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can))
        {
			m_timeHeroGift.text = string.Empty;
        }
        else
        {
            m_timeHeroGift.text = CUtil.GetFromTimeNum(CUtil.GetDistanceZeroTime(true), false);
        }
    }
    #endregion

    private void SetButtonBg(bool bShow)
    {
    }

    #region 枚举声明
    /// <summary>
    /// The values double as m_allButtons indices and click indices. BT_MaxNum sizes the arrays, and
    /// MoveButton uses BT_MaxNum - 1 to pick the button that starts from the opposite corner, so
    /// inserting a value before the sentinel changes which button that is.
    /// </summary>
    private enum Button_Type
    {
        BT_JueSe = 0,           // 角色
        BT_BeiBao = 1,          // 背包
        BT_QiangHua = 2,        // 强化
        BT_ZhaoHuan = 3,        // 召唤
        BT_SheJiao = 4,         // 社交
        BT_GongHui = 5,         // 公会
        BT_Shop   = 6,          // 商店
        BT_HuoDong = 7,         // 活动
        BT_MaxNum = 8,          // 最大数目
    }

    /// <summary>
    /// The values index m_allOthersButtons and the click indices. Several values share one handler
    /// case in TriggerOtherButtons.
    /// </summary>
    private enum Other_Button_Type
    {
        OBT_HuoYue      = 0,      // 活跃
        OBT_JingJi      = 1,      // 竞技
        OBT_PaiMing     = 2,      // 排名
        OBT_OnlineGift  = 3,      // 在线奖励
        OBT_Zhuanpan    = 4,      // 转盘
        OBT_Chat        = 5,      // 聊天
        OBT_OpActivity  = 6,      // 其他活动
        OBT_Activity = 7,  //活动按钮(最后放一个活动按钮)
        OBT_HeroGift = 8, // 英雄轮盘按钮
        OBT_XiaoZhuShou = 9,// 小助手
        OBT_GongGao     = 10,     // 公告
        OBT_RedEnvelope = 11,    // 红包
        OBT_HeishiShop = 12, // 黑市商店
        OBT_FirstCharge = 13, // 月卡
        OBT_QiRiActivity = 14, //开服活动
        OBT_LeijiConsume = 15, // 累计消费
        OBT_MAX_NUM     = 16,     // 最大按钮数目
    }

    private enum Thrid_Button_Type
    {
        TBT_Shop = 0,    //商店
        TBT_System = 1, // 系统
        /// <summary>
        /// Takes the implicit value 2, which sets the collapsed stacking height and the
        /// SetSpreadButtons delays.
        /// </summary>
        TBT_MAX_NUM,    // 最大按钮数目
    }
    #endregion

}

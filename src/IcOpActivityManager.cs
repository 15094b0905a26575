/*
 * Runs an activity window whose tab buttons each switch to one of up to eight category panels,
 * including an online-gift countdown, a fortune wheel, a limited mall, daily consume and daily
 * charge rewards, a growth plan, and collecting exchange. Awake wires the click handlers and
 * registers the instance with IcCommonUIManager. Start shows only the buttons for activities
 * listed in IcOpActivityData and opens an initial tab. Every tab change goes through
 * m_classifyIndex and OnTriggerClassifyButton, which swap the visible panel, title and tip. Wheel
 * spins start from a server reply and animate in a coroutine that OnSwitch can cut short, and a
 * static dictionary holds per-type open flags shared by all instances.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IcOpActivityManager : MonoBehaviour
{
    /// <summary>
    /// Used both as the number of wheel slots, for wrapping slot distances, and as the number of
    /// full turns a spin makes before landing.
    /// </summary>
    private const int COUNT_PER_CERCLE = 10;
    /// <summary>
    /// Sizes the button, panel and tip arrays and bounds every tab index; each tab's index is also
    /// its slot in those arrays.
    /// </summary>
    private const int CLASSIFY_COUNT = 8;

    private UIEventListener.VoidDelegate[] m_clickEvent;

    /// <summary>
    /// Indexed by eOperatingActivity value, so each activity's enum value must fall below
    /// CLASSIFY_COUNT to have a button.
    /// </summary>
    [SerializeField] private GameObject[] m_classifyButtons = new GameObject[CLASSIFY_COUNT];
    [SerializeField] private GameObject m_closeButton;

    // top row
    [SerializeField] private UISprite m_activityTitle;
    [SerializeField] private UILabel m_remainTime;
    // bottom row
    [SerializeField] private GameObject m_tipGo;
    [SerializeField] private UILabel m_tip;
    [SerializeField] private UISprite m_effect;
    [SerializeField] private UISprite m_selBg;

    // online gift
    [SerializeField] private GameObject m_onlineGifts;
    [SerializeField] private GameObject m_onlineGiftTemplate;
    /// <summary>
    /// Indexed by online-gift index, so entries can be refreshed one at a time by UpdateOnlineGift;
    /// null after ClearOnlineGifts.
    /// </summary>
    private IcOnlineGiftItem[] m_onlineGiftList;

    // fortune wheel
    [SerializeField] private GameObject m_itemRoot;
    [SerializeField] private GameObject m_templateSlot;
    [SerializeField] private GameObject m_startButton;
    [SerializeField] private GameObject m_zhuanpancenter;
    [SerializeField] private GameObject m_chargeButton;
    [SerializeField] private UISprite m_fan;
    [SerializeField] private UILabel m_remainDiamond;
    [SerializeField] private UILabel m_remainChance;
    [SerializeField] private GameObject m_free;
    [SerializeField] private GameObject m_cost;
    [SerializeField] private UILabel m_costDiamond;
    /// <summary>
    /// Diamond cost of one spin when no free chance is left; checked in SendPlayFortune and shown
    /// in m_costDiamond.
    /// </summary>
    [HideInInspector] private int m_diamondPerOnce = 20;
    /// <summary>
    /// Slot the wheel pointer currently rests on; RotateCoroutine measures the next spin from it
    /// and OnSwitch snaps the pointer back to it.
    /// </summary>
    private int m_startIndex = 0;
    /// <summary>
    /// Wheel rewards in slot order, kept from ShowWheelItems so the landing slot index can be
    /// mapped back to its reward.
    /// </summary>
    private List<stYuanZhengShopData> m_itemList = null;
    /// <summary>
    /// True only while RotateCoroutine is animating; OnSwitch does nothing unless it is set.
    /// </summary>
    private bool isPlaying = false;

    // mall quota
    [SerializeField] private GameObject m_mallQuotaParent;
    [SerializeField] private GameObject m_mallQuotaPrefab;
    [SerializeField] private UIGrid m_mallQuotaGrid;
    // data
    [SerializeField] private GameObject m_parent;
    [SerializeField]
    private GameObject m_infoChild;

    [SerializeField]
    private GameObject m_propChild;

    // daily consume
    [SerializeField] private GameObject m_dailyConsumeAwards;
    [SerializeField] private GameObject m_dailyConsumeAwardTemplate;
    [SerializeField] private UILabel m_dailyConsumeAccum;
    private IcDailyConsumeAwardItem[] m_dailyConsumeAwardList;

    // daily charge
    [SerializeField] private GameObject m_dailyChargeAwards;
    [SerializeField] private GameObject m_dailyChargeAwardTemplate0;
    [SerializeField] private GameObject m_dailyChargeAwardTemplate1;
    [SerializeField] private UILabel m_dailyChargeAccum;
    [SerializeField] private UISprite m_tag;
    [SerializeField] private UISprite m_progress;
    [SerializeField] private GameObject m_charge;
    [SerializeField] private GameObject m_growChongZhi;
    private int m_accum = -1;

    /// <summary>
    /// Keyed by day threshold rather than position, so UpdateDailyChargeAward receives a threshold
    /// day; it must be cleared before each rebuild because Dictionary.Add throws on a duplicate
    /// key.
    /// </summary>
    private Dictionary<int, IcDailyChargeAwardItem> m_dailyChargeAwardDict = new Dictionary<int, IcDailyChargeAwardItem>();

    // growth plan
    [SerializeField] private GameObject m_growthPlanAwards;
    [SerializeField] private GameObject m_growthPlanAwardTemplate;
    [SerializeField] private GameObject m_growthPlanAward_Top;
    [SerializeField] private UILabel m_growthPlanAccum;
    private IcGrowthPlanAwardItem[] m_growthPlanAwardList;

    // Concept Buy
    private IcOpActivityConBuy m_pConBuy = null;

    // Collecting Exchange
    [SerializeField]
    private GameObject m_colExchangeParent;
    [SerializeField]
    private GameObject m_colExchangePrefab;

    //operate tip
    [SerializeField]
    private UISprite[] m_opActivityTips = new UISprite[CLASSIFY_COUNT];

    /// <summary>
    /// Created in Start; Update re-evaluates the tab tips each time it reports ready.
    /// </summary>
    private IcRegulator m_regulator = null;

    // activity UI window state
    private static Dictionary<EActivityUIType, int> m_ActivityUI = new Dictionary<EActivityUIType, int>();

    /// <summary>
    /// Currently selected tab; -1 means none, and IsTrigger treats any negative value as no
    /// selection.
    /// </summary>
    private int m_classifyIndex = -1;
    /// <summary>
    /// Last tab OnTriggerClassifyButton actually applied, used to skip redundant panel switches.
    /// </summary>
    private int m_comPareIndex = -1;

    /// <summary>
    /// Panel shown for each tab index; OnTriggerClassifyButton keeps at most one of them active.
    /// </summary>
    [SerializeField] private GameObject[] m_classifyPanel = new GameObject[CLASSIFY_COUNT];

    /// <summary>
    /// Each tab button passes its array position as the click index, so a button's position in
    /// m_classifyButtons is the tab it opens.
    /// </summary>
    void Awake()
    {
        for(int i = 0; i < CLASSIFY_COUNT; i++)
        {
            if (null != m_classifyButtons[i])
                UIEventListener.Get(m_classifyButtons[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(ClickClassifyButton);
        }

        if (m_startButton != null)
            UIEventListener.Get(m_startButton).onClick = OnClickStart;

        if (m_chargeButton != null)
            UIEventListener.Get(m_chargeButton).onClick = OnClickCharge;

        InitDailyChargeButton();
        // The UI manager keeps this reference until OnDestroy clears it, which is how outside code
        // reaches the public Update* methods.
        IcCommonUIManager.Instance.OpActivityManage = this;
    }

    /// <summary>
    /// Takes a raw eOperatingActivity value, applies it once, then the switch may set a fixed panel
    /// index and apply again; since OnTriggerClassifyButton ignores a repeat of the same index, the
    /// second call only changes panels when the index differs.
    /// </summary>
    private void ClickClassifyButton(GameObject go, int iIndex)
    {
        if (iIndex == (int)eOperatingActivity.FortuneWheel)
            CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_ZhuanPan;

        m_classifyIndex = iIndex;
        OnTriggerClassifyButton(go);

        switch ((eOperatingActivity)iIndex)
        {
            // hero hot spot
            case eOperatingActivity.HeroHuoYue: m_classifyIndex = 0; OnTriggerClassifyButton(go); UpdateHeroHuoYue(); break;
            // online gifts
            case eOperatingActivity.OnlineGift: m_classifyIndex = 2; OnTriggerClassifyButton(go); UpdateOnlineGifts(); break;
            // fortune wheel
            case eOperatingActivity.FortuneWheel:
                // The panel index must be set before sendGetWheelDatas, which reads the panel
                // component at m_classifyIndex.
                m_classifyIndex = 1;
                CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_ZhuanPan;
                sendGetWheelDatas();
                UpdateDiamond();
                UpdateChance();
                OnTriggerClassifyButton(go);
                break;
            // level gift bag
            case eOperatingActivity.LevelLibao: m_classifyIndex = 3; OnTriggerClassifyButton(go); UpdateLevelLibao(); break;
            // daily activity
            case eOperatingActivity.MeiriHuoyue: m_classifyIndex = 4; OnTriggerClassifyButton(go); UpdateDailyActive(); break;
            // achievement
            case eOperatingActivity.ChengjiuLibao: m_classifyIndex = 5; OnTriggerClassifyButton(go); UpdateChengjiu(); break;
            // vip gift bag
            case eOperatingActivity.VipLibao: m_classifyIndex = 7; OnTriggerClassifyButton(go); UpdateVipLibao(); break;
            default: break;
        }
    }

    /// <summary>
    /// Unregisters so the UI manager no longer routes updates to a destroyed window.
    /// </summary>
    void OnDestroy()
    {
        IcCommonUIManager.Instance.OpActivityManage = null;
    }

    private void OnClickHeroHuoyue(GameObject go)
    {
        m_classifyIndex = 0;
        OnTriggerClassifyButton(go);
        UpdateHeroHuoYue();
    }

    private void OnClickOnlineGift(GameObject go)
    {
        m_classifyIndex = 2;
        OnTriggerClassifyButton(go);
        UpdateOnlineGifts();
    }

    /// <summary>
    /// Unlike the fortune-wheel case in ClickClassifyButton, this path refreshes the labels but
    /// requests no wheel data from the panel.
    /// </summary>
    private void OnClickFortuneWheel(GameObject go)
    {
        m_classifyIndex = 1;
        CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_ZhuanPan;
        UpdateDiamond();
        UpdateChance();
        OnTriggerClassifyButton(go);
    }

    private void OnClickDailyConsume(GameObject go)
    {
        OnTriggerClassifyButton(go);
        UpdateDailyConsume();
    }

    private void OnClickMallQuota(GameObject go)
    {
        OnTriggerClassifyButton(go);
        CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_XianGou;
        ShowMallQuotaItems();
    }

    private void OnClickNoticeBoard(GameObject go)
    {
        OnTriggerClassifyButton(go);
    }

    /// <summary>
    /// The bottom tip is hidden after OnTriggerClassifyButton, which always turns it on through
    /// SetTip.
    /// </summary>
    private void OnClickDailyCharge(GameObject go)
    {
        OnTriggerClassifyButton(go);

        if (m_tipGo != null)
        {
            m_tipGo.SetActive(false);
        }

        UpdateDailyCharge();
    }

    private void OnClickGrowthPlan(GameObject go)
    {
        OnTriggerClassifyButton(go);

        if (m_tipGo != null)
        {
            m_tipGo.SetActive(false);
        }

        UpdateGrowthPlan();
    }

    private void OnClickOngoingBuy(GameObject go)
    {
        OnTriggerClassifyButton(go);
    }

    private void OnCollectingExchange(GameObject go)
    {
        OnTriggerClassifyButton(go);
        ShowCollExchangeItems();
    }

    /// <summary>
    /// Buttons must be laid out before InitTrigger selects a tab, and the tips are set once here
    /// before the regulator takes over refreshing them in Update.
    /// </summary>
    void Start()
    {
        InitButtons();
        InitTrigger();
        SetOperateTip();

        m_regulator = new IcRegulator(1f);
    }

    /// <summary>
    /// OnSwitch runs last so an interrupted spin still snaps to its result and shows the reward
    /// after the window is closed.
    /// </summary>
    private void OnTriggerCloseButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        OnSwitch();
    }

    /// <summary>
    /// Picks the tab to open from IcCommonUIManager.gotoTarget and resets that target once it has
    /// been used.
    /// </summary>
    private void InitTrigger()
    {
        EMaterialDefault type = IcCommonUIManager.Instance.gotoTarget;
        // initialization
        eOperatingActivity classifyType;
        // With no jump target, the first activity listed in IcOpActivityData opens by default.
        if (type == EMaterialDefault.EMD_None && IcOpActivityData.GetAcivityAt(0, out classifyType))
        {
            int iIndex = (int)classifyType;

            ClickClassifyButton(m_classifyButtons[iIndex], iIndex);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
            return;
        }

        // The target maps to a tab by offset from EMD_ActivityBegin; for example EMD_ActivityBegin
        // + 3 opens button 3. An out-of-range result returns without resetting gotoTarget.
        int classifyIndex = ( int)type - (int)EMaterialDefault.EMD_ActivityBegin;
        if (classifyIndex < 0 || classifyIndex >= m_classifyButtons.Length)
            return;
        ClickClassifyButton(m_classifyButtons[classifyIndex], classifyIndex);

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    /// <summary>
    /// Hides every tab button first so that only activities currently listed become visible.
    /// </summary>
    private void InitButtons()
    {
        for (int i = 0; i < CLASSIFY_COUNT; i++)
        {
            if (null != m_classifyButtons[i])
                m_classifyButtons[i].SetActive(false);
        }

        int iActivityNum = IcOpActivityData.Count();
        if (iActivityNum > 0)
        {
            for (int i = 0; i < iActivityNum; ++i)
            {
                eOperatingActivity temp;
                // Stops at the first position IcOpActivityData cannot return, so later positions
                // are never checked.
                if (!IcOpActivityData.GetAcivityAt(i, out temp))
                    break;

                GameObject button = m_classifyButtons[(int)temp];
                if (button != null)
                {
                    button.SetActive(true);
                    // Visible buttons stack downward 98 units apart in list order; the third
                    // listed activity (i = 2) sits at y = -196.
                    button.transform.localPosition = new Vector3(0, -i * 98, 0);
                }
            }
        }

        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    /// <summary>
    /// Lets other UI code ask whether a given tab is the one currently showing.
    /// </summary>
    public bool IsTrigger(int classifyIndex)
    {
        return m_classifyIndex >= 0 && m_classifyIndex == classifyIndex;
    }

    /// <summary>
    /// Applies m_classifyIndex to the view: countdown timer, wheel interruption, tip, title,
    /// highlight and panel visibility.
    /// </summary>
    private void OnTriggerClassifyButton(GameObject go)
    {
        int iMax = CLASSIFY_COUNT;
        if (m_classifyIndex < 0 || m_classifyIndex >= iMax)
            return;

        // A repeated selection of the same tab returns here, so panels and timers are not reset
        // again.
        if (m_comPareIndex == m_classifyIndex)
            return;
        else
            m_comPareIndex = m_classifyIndex;

        // Tab 2 starts a once-per-second LoopRefresh that fires immediately; other tabs cancel it,
        // but only when m_remainTime is assigned.
        if (m_classifyIndex == 2)
        {
            InvokeRepeating("LoopRefresh", 0, 1);
        }
        else if (m_remainTime != null)
        {
            CancelInvoke("LoopRefresh");
        }

        // 切换界面时停止转盘动画
        if (m_classifyIndex != 1)
            OnSwitch();

        SetTip();

        if (m_activityTitle != null)
        {
            // The title sprite name follows the tab index, so each tab needs a matching
            // opActivity_title sprite in the atlas.
            string atlasName = string.Format("opActivity_title{0}", m_classifyIndex);
            m_activityTitle.spriteName = atlasName;
        }

        if (m_effect != null)
        {
            if (go != null)
            {
                Transform tran = go.transform;
                m_effect.enabled = true;
                // The selection highlight follows the clicked button, offset 1.5 units to the
                // left; a null button hides it instead.
                m_effect.cachedTransform.localPosition = new Vector3(tran.localPosition.x - 1.5f, tran.localPosition.y, 0);
            }
            else
            {
                m_effect.enabled = false;
            }
        }

        // Activates the selected panel and deactivates every other one, calling SetActive only
        // when the state actually changes.
        for (int i = 0; i < iMax; ++i)
        {
            if (i == m_classifyIndex)
            {
                if (m_classifyPanel[i] != null && !m_classifyPanel[i].activeSelf)
                {
                    m_classifyPanel[i].SetActive(true);
                }
            }
            else
            {
                if (m_classifyPanel[i] != null && m_classifyPanel[i].activeSelf)
                    m_classifyPanel[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// A type with no entry, or one stored with 0, counts as closed.
    /// </summary>
    public static bool IsOpenUI(EActivityUIType iType)
    {
        int iNum = 0;
        if (m_ActivityUI.TryGetValue(iType, out iNum))
            return iNum == 0 ? false : true;

        return false;
    }

    public static void ClearActivityUIState()
    {
        m_ActivityUI.Clear();
    }

    /// <summary>
    /// Uses Dictionary.Add, which throws for a type already present, so ClearActivityUIState must
    /// run before states are loaded again.
    /// </summary>
    public static void AddActivityUIState(EActivityUIType iType, int iNum)
    {
        m_ActivityUI.Add(iType, iNum);
    }

    /// <summary>
    /// A missing type leaves TryGetValue with 0, and any value of 0 or below is reported as 1.
    /// </summary>
    public static int GetActivityUIState(EActivityUIType iType)
    {
        int iNum = 1;
        m_ActivityUI.TryGetValue(iType, out iNum);
        iNum = iNum > 0 ? iNum : 1;
        return iNum;
    }

    // Return -1 if no valid reward available, otherwise return the online gift index
    private int GetCurrentOnlineGift()
    {
        int index = IcOpActivityData.onlineGiftIndex;
        stOnlineGift gift = CGameWorld.GetItemManager().GetOnlineGift(index);

        if (gift != null)
        {
            int timeNow = CGameWorld.GetApp().serverTime;
            // The gift is ready once the time since it was last claimed reaches its required time;
            // for example, claimed at 1000, now 1350, needing 300 gives 350 and a ready gift.
            int elapsed = timeNow - IcOpActivityData.onlineGiftGetTime;

            if (elapsed >= gift.iNeedTime)
            {
                return index;
            }
        }

        return -1;
    }

    /// <summary>
    /// Rebuilds the gift list; if a gift is ready it is created first, then the rest follow from
    /// index 0, skipping any index already built.
    /// </summary>
    public void UpdateOnlineGifts()
    {
        ClearOnlineGifts();

        if (null == m_onlineGiftTemplate || null == m_onlineGifts)
        {
            return;
        }

        CItemManager manager = CGameWorld.GetItemManager();
        int count = manager.GetOnlineGiftCount();
        m_onlineGiftList = new IcOnlineGiftItem[count];
        int index = GetCurrentOnlineGift();
        if (index == -1)
        {
            index = 0;
        }
        bool skip = false;

        // Trace with 5 gifts and gift 3 ready: 3 is built, index jumps to 0, then 0, 1 and 2 are
        // built, 3 is skipped as already filled, and 4 ends the list. With no gift ready the order
        // is simply 0 to 4.
        while (index < count)
        {
            if(m_onlineGiftList[index] != null)
            {
                index++;
                continue;
            }

            GameObject go = NGUITools.AddChild(m_onlineGifts, m_onlineGiftTemplate);
            IcOnlineGiftItem item = go.GetComponent<IcOnlineGiftItem>();

            // A template without the item component logs an error and stops here, leaving the list
            // partly filled and the grid not repositioned.
            if (item == null)
            {
                IcLog.LogError("IcOnlineGiftItem component can not be found in the template.");
                return;
            }

            item.UpdateData(index);
            m_onlineGiftList[index] = item;

            if (!skip)
            {
                index = index > 0 ? 0 : ++index;
                skip = true;
            }
            else
            {
                index++;
            }
        }

        UIGrid grid = m_onlineGifts.GetComponent<UIGrid>();

        if (grid != null)
        {
            grid.Reposition();
        }        
    }

    /// <summary>
    /// The range check guards the index, but the entry itself is expected to have been built by
    /// UpdateOnlineGifts.
    /// </summary>
    public void UpdateOnlineGift(int index)
    {
        if (m_onlineGiftList != null)
        {
            if (index >= 0 && index < m_onlineGiftList.Length)
            {
                m_onlineGiftList[index].UpdateOnReceive();
            }
        }
    }

    /// <summary>
    /// Drops the array along with the children so UpdateOnlineGift ignores indexes until the list
    /// is rebuilt.
    /// </summary>
    private void ClearOnlineGifts()
    {
        CUtil.DeleteAllChildren(m_onlineGifts.gameObject);
        m_onlineGiftList = null;
    }

    /// <summary>
    /// Turns the bottom tip back on for every tab change; the daily charge and growth plan handlers
    /// hide it again afterwards.
    /// </summary>
    private void SetTip()
    {
        // set tip
        if (m_tipGo != null)
        {
            m_tipGo.SetActive(true);
        }

        if (m_tip != null)
        {
            // The tip text key follows the tab index, so each tab needs a matching localized
            // OpAct_Tip entry.
            string textID = string.Format("OpAct_Tip{0}", m_classifyIndex);

            m_tip.text = Language.Get(textID);
            // Tabs 1 and 2 place the tip further right, at x = 227 instead of 150.
            if (m_classifyIndex == 1 || m_classifyIndex == 2)
            {
                m_tip.gameObject.transform.localPosition = new Vector3(227, 239, -20);
            }
            else
            {
                m_tip.gameObject.transform.localPosition = new Vector3(150, 239, -20);
            }
        }
    }

    /// <summary>
    /// Public because InvokeRepeating calls it by name, so renaming it breaks the timer started in
    /// OnTriggerClassifyButton.
    /// </summary>
    public void LoopRefresh()
    {
        if (m_classifyIndex == 2)
        {
            if (m_remainTime == null)
                return;

            string text = null;
            stOnlineGift gift = CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);
            // Shows a zero countdown when no gift data exists or the current gift is already due.
            text = string.Format(Language.Get("Format_RemainTime"), "\n[ffffff]00:00:00");

            if (gift != null)
            {
                int timeNow = CGameWorld.GetApp().serverTime;
                int elapsed = timeNow - IcOpActivityData.onlineGiftGetTime;
                elapsed = Mathf.Max(0, elapsed);
                // Both values are clamped, so a server time earlier than the last claim counts as
                // zero elapsed; for example, a need of 600 with 150 elapsed leaves 450 seconds to
                // format.
                int remain = gift.iNeedTime - elapsed;
                remain = Mathf.Max(0, remain);

                if (remain > 0)
                {
                    string timeStr = CUtil.GetFromTimeNum(remain, false);
                    text = string.Format(Language.Get("Format_RemainTime"), "\n[ffffff]" + timeStr);
                }
            }

            m_remainTime.text = text;
        }
    }

    /// <summary>
    /// Asks the wheel panel's shop component to fetch its data; it relies on m_classifyIndex
    /// already pointing at the wheel panel.
    /// </summary>
    private void sendGetWheelDatas()
    {
        IcActivityYuanZhengShopUI itemData = m_classifyPanel[m_classifyIndex].GetComponent<IcActivityYuanZhengShopUI>();
        if (itemData)
        {
            itemData.sendGetDatas();
        }
    }

    /// <summary>
    /// Refreshes the diamond balance and switches the start button between its free and paid looks.
    /// </summary>
    private void UpdateDiamond()
    {
        int diamond = CGameWorld.MainRole().GetVipMoney();

        if (m_remainDiamond != null)
        {
            // The "#,###" format prints 12345 as "12,345" but gives an empty string for zero, so
            // zero and negative balances are written as "0".
            if (diamond > 0)
            {
                m_remainDiamond.text = diamond.ToString("#,###");
            }
            else
            {
                m_remainDiamond.text = "0";
            }
        }

        int chance = CGameWorld.MainRole().GetFreeFortuneWheelChance();

        // One free chance or more shows the free label; otherwise the paid label is shown with the
        // per-spin cost.
        if (chance > 0)
        {
            if (m_free != null)
            {
                m_free.SetActive(true);
            }

            if (m_cost != null)
            {
                m_cost.SetActive(false);
            }
        }
        else
        {
            if (m_free != null)
            {
                m_free.SetActive(false);
            }

            if (m_cost != null)
            {
                m_cost.SetActive(true);

                if (m_costDiamond != null)
                {
                    m_costDiamond.text = m_diamondPerOnce.ToString();
                }
            }
        }
    }

    /// <summary>
    /// The free-chance count is formatted into the localized TodayFreeChance text.
    /// </summary>
    private void UpdateChance()
    {
        int chance = CGameWorld.MainRole().GetFreeFortuneWheelChance();
        string text = string.Format(Language.Get("TodayFreeChance"), chance);

        if (m_remainChance != null)
        {
            m_remainChance.text = text;
        }
    }

    private void OnClickStart(GameObject go)
    {
        SendPlayFortune();
    }

    /// <summary>
    /// Recharge is blocked unless its activity type is open; otherwise any spin is stopped, this
    /// window closes and the shop opens, with gotoTarget set so the shop lands on its EMD_FuLi
    /// page.
    /// </summary>
    private void OnClickCharge(GameObject go)
    {
        if (!IsOpenUI(EActivityUIType.EOpenChongZhi)) { 
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return; 
        }

        OnSwitch();
        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("shopEurope", EWindowOpenType.EWT_LeftUp, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    /// <summary>
    /// The reply starts with a result byte; only on success does a short follow with the landing
    /// slot, which drives a spin of COUNT_PER_CERCLE full turns.
    /// </summary>
    public void OnReceivePlayFortuneResult(CG_CmdPacket pPacket)
    {
        EToClientMsg nRetCode = (EToClientMsg)pPacket.ReadByte();

        if (nRetCode != EToClientMsg.eToClientMsg_OK)
        {
            string text = Language.GetToClientMsg(nRetCode);
            IcMessageQueue.PushMessage(text);
        }
        else
        {
            int index = (int)pPacket.ReadShort();
            StartCoroutine(RotateCoroutine(index, COUNT_PER_CERCLE));
        }

        // Balances refresh on failure as well as success, since a free chance or diamonds may have
        // been spent.
        UpdateDiamond();
        UpdateChance();
    }

    /// <summary>
    /// Lays reward slots on a circle of radius 135 around the start button, starting at -18 degrees
    /// and stepping 36 degrees clockwise, so ten slots close the circle.
    /// </summary>
    public void ShowWheelItems(List<stYuanZhengShopData> dataList)
    {
        if ((null == m_itemRoot) || (null == dataList))
            return;
        m_itemList = dataList;

        CUtil.DeleteAllChildren(m_itemRoot);

        if (null == m_startButton)
            return;

        Vector3 center = m_startButton.transform.localPosition;

        // The first slot sits half a step off vertical; slot 2, at -90 degrees, lands 135 units to
        // the right of the centre.
        Vector3 origin = Vector3.up * 135;
        origin = Quaternion.Euler(0, 0, -18) * origin;

        for (int i = 0; i < dataList.Count; ++i)
        {
            stYuanZhengShopData pData = dataList[i];
            if (null == pData || null == m_templateSlot)
                continue;

            int iType = pData.m_iItemId;
            int num = pData.m_iItemNum;

            GameObject added = CUtil.AddChild(m_itemRoot, m_templateSlot);
            if (null == added)
                continue;

            // Slot position in dataList is the wheel index the server reply refers to, so the list
            // order must match the server's.
            Vector3 rotate = Quaternion.Euler(0, 0, -36 * i) * origin;
            added.transform.localPosition = center + rotate;

            IcSlot slot = added.GetComponent<IcSlot>();
            if (null != slot)
            {
                slot.SetScale(0.7f);
                slot.ShowName(false);
                slot.IsEnable = false;

                // A negative item id is shown as a plain item award; a non-negative id is negated
                // and used as the award type.
                if (iType < 0)
                {
                    iType = (int)EAwardType.EAwardItem;
                }
                else
                {
                    iType = -iType;
                }

                // A slot whose award cannot be displayed is hidden but still keeps its angle, so
                // the other slots stay aligned.
                if (!slot.SetAwardSlot((EAwardType)iType, num, true))
                    added.SetActive(false);

                //  显示特效
                if (pData.m_iBuyNum > 0)
                {
                    slot.ShowEffect = true;
                }
            }
        }
    }

    /// <summary>
    /// The VIP level is checked first, then a free chance or enough diamonds, then a free bag slot,
    /// and only then is the spin request sent.
    /// </summary>
    private void SendPlayFortune()
    {
        int targetLevel = CGameWorld.MainRole().GetFortuneWheelVipLvlLimit();

        if (CGameWorld.MainRole().GetVipLv() < targetLevel)
        {
            string msg = string.Format(Language.Get("ActivityVipLevelLimit"), targetLevel);
            IcMessageQueue.PushMessage(msg);
            return;
        }

        // Diamonds are checked only when no free chance is left; for example, no chance and 15
        // diamonds against a cost of 20 is refused.
        if (CGameWorld.MainRole().GetFreeFortuneWheelChance() < 1 && CGameWorld.MainRole().GetVipMoney() < m_diamondPerOnce)
        {
            string text = string.Format(Language.Get("DiamondLessThan"), m_diamondPerOnce);
            IcMessageQueue.PushMessage(text);
            return;
        }

        // not enough bag space
        if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag),"opActivity", EMaterialDefault.EMD_Back);
            }
            return;
        }

        // After sending, the app waits on the fortune-wheel wait type until
        // OnReceivePlayFortuneResult arrives.
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort((short)eCGCmd.eCGCmd_Client);
                packet.WriteByte((sbyte)C2SCommand.SUB_C_ROULETTTE);
            }
            net.Send(packet);

            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeFortuneWheel, null);
        }
    }

    /// <summary>
    /// Steps the pointer one slot (36 degrees) per frame wait until it has made the requested full
    /// turns plus the distance to the target; a negative round turns the other way.
    /// </summary>
    private IEnumerator RotateCoroutine(int targetIndex, int round)
    {
        if (null == m_startButton || null == m_fan)
            yield break;

        UIButton button = m_startButton.GetComponent<UIButton>();
        if (button != null) button.isEnabled = false;

        Vector3 startPos = m_fan.cachedTransform.localPosition;

        Vector3 btnLocal = m_zhuanpancenter.transform.localPosition;
        Vector3 btnWorld = m_zhuanpancenter.transform.position;
        Vector3 dir = startPos - btnLocal;

        int offset = 0;
        // The distance wraps around the wheel; from slot 7 to slot 2 gives -5, then 5, so 10 turns
        // make 10 × 10 + 5 = 105 steps.
        int interval = round > 0 ? targetIndex - m_startIndex : m_startIndex - targetIndex;
        if (interval < 0) interval += COUNT_PER_CERCLE;
        // Stored before the animation starts so OnSwitch can snap straight to the target if the
        // spin is interrupted.
        m_startIndex = targetIndex;
        int count = Mathf.Abs(round) * COUNT_PER_CERCLE + interval;

        float wait = 0;
        isPlaying = true;

        float angle = round > 0 ? -36.0f : 36.0f;

        while (offset < count)
        {
            m_fan.cachedTransform.RotateAround(btnWorld, Vector3.forward, angle);

            // The first 11 steps speed up from 0.1 to 0.02 seconds, the middle runs at 0.02, and
            // the last 20 slow from 0.02 (20 left) to 0.21 seconds (1 left).
            if (offset < 11)
            {
                wait = 0.1f - 0.008f * offset;
            }
            else if ((count - offset) < 21)
            {
                int remain = count - offset;
                wait = 0.02f + (20 - remain) * 0.01f;
            }
            else
            {
                wait = 0.02f;
            }

            IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("FortuneWheel"), 1, false, eAudioType.SoundUI);

            yield return new WaitForSeconds(wait);
            offset++;
        }

        // The reward popup appears only if the wheel tab is still selected and the landing index
        // maps to a loaded reward.
        if (button != null) button.isEnabled = true;

        // 已经翻译服务器数据为客户端数据
        if (m_classifyIndex == (int)eOperatingActivity.FortuneWheel && m_itemList != null && targetIndex >= 0 && targetIndex < m_itemList.Count)
        {
            stYuanZhengShopData pData = m_itemList[targetIndex];
            if (pData != null)
            {
                IcGetSingerAward getAward = IcGetSingerAward.CreateInstance();
                if (getAward != null)
                {
                    int iType = pData.m_iItemId;
                    if (iType < 0)
                    {
                        iType = (int)EAwardType.EAwardItem;
                    }
                    else
                    {
                        iType = -iType;
                    }

                    getAward.SetAward(0, iType, pData.m_iItemNum);
                    getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);
                    IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("FortuneAward"), 1, false, eAudioType.SoundUI);
                }
            }
        }

        isPlaying = false;
    }

    /// <summary>
    /// Stops an unfinished spin, snaps the pointer to its landing slot and still shows the reward,
    /// so leaving the tab does not hide the result.
    /// </summary>
    private void OnSwitch()
    {
        if (isPlaying)
        {
            // StopAllCoroutines stops every coroutine on this component, not only the spin.
            StopAllCoroutines();

            if (m_startButton != null)
            {
                UIButton button = m_startButton.GetComponent<UIButton>();
                if (button != null) button.isEnabled = true;
            }

            if (m_startButton != null && m_fan != null)
            {
                // Resets the pointer to a fixed base position and the same -18 degree offset as
                // slot 0, then turns it 36 degrees clockwise per slot; for example, slot 3 adds
                // -108 degrees.
                Vector3 startPos = new Vector3(212, 63, 0);
                Vector3 btnLocal = m_zhuanpancenter.transform.localPosition;
                Vector3 btnWorld = m_zhuanpancenter.transform.position;
                Vector3 dir = startPos - btnLocal;

                m_fan.cachedTransform.localPosition = startPos;
                m_fan.cachedTransform.localRotation = Quaternion.Euler(0, 0, -18);
                m_fan.cachedTransform.RotateAround(btnWorld, Vector3.forward, -36 * m_startIndex);

                // 已经翻译服务器数据为客户端数据
                if (m_itemList != null && m_startIndex >= 0 && m_startIndex < m_itemList.Count)
                {
                    stYuanZhengShopData pData = m_itemList[m_startIndex];
                    if (pData != null)
                    {
                        IcGetSingerAward getAward = IcGetSingerAward.CreateInstance();
                        if (getAward != null)
                        {
                            int iType = pData.m_iItemId;
                            if (iType < 0)
                            {
                                iType = (int)EAwardType.EAwardItem;
                            }
                            else
                            {
                                iType = -iType;
                            }

                            getAward.SetAward(0, iType, pData.m_iItemNum);
                            getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);
                            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("FortuneAward"), 1.0f, false, eAudioType.SoundUI);
                        }
                    }
                }
            }

            isPlaying = false;
        }
    }

    /// <summary>
    /// The request packet is the exchange-notify command, an int 0, then the VIP-shop get
    /// operation, in that order.
    /// </summary>
    private void SendGetMallQuotaData()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort((short)eCGCmd.eCGCmd_ExchangeNotify);
                packet.WriteInt((int)0);
                packet.WriteByte((sbyte)e016Type.Op_Get_VipShop);
                net.Send(packet);
            }
        }
    }

    /// <summary>
    /// Rebuilds the limited-mall list from the item manager's current limit-shop data, at 90%
    /// scale.
    /// </summary>
    public void ShowMallQuotaItems()
    {
        if (m_mallQuotaParent == null || m_mallQuotaPrefab == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_mallQuotaParent);

        List<stVipShopData> dataList = CGameWorld.GetItemManager().GetAllLimitShopData();
        for (int i = 0; i < dataList.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_mallQuotaParent, m_mallQuotaPrefab);
            go.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);

            IcActivityYZShopItemUI itemData = go.GetComponent<IcActivityYZShopItemUI>();
            if (itemData != null)
            {
                // Each entry gets its position and this manager, so it can reach the manager's
                // public methods.
                itemData.SetInfo(dataList[i], i, this);
            }
        } 

        if (m_mallQuotaGrid != null)
        {
            m_mallQuotaGrid.Reposition();
        }
    }

    /// <summary>
    /// Opens an item detail view under m_parent for the selected shop entry; ClearinfoParent
    /// removes it again.
    /// </summary>
    public void OnSlotSelectedEvent(object cobj, EHeiShiType type, stVipShopData data)
    {
        if (null == m_parent)
            return;

        CIsItem iSItem = cobj as CIsItem;

        if (null == iSItem)
            return;
        // Non-prop types and servant debris use the prop panel; every other type uses the
        // equipment info panel.
        if (CItemDefine.IsNoPropType(iSItem.m_eType) || iSItem.m_eType == EIsType.EIS_SEVANT_DEBRIS)
        {
            if(m_propChild != null)
            {
                GameObject pInfo = CUtil.AddChild(m_parent, m_propChild);
                IcPropItemUI UI = pInfo.GetComponent<IcPropItemUI>();

                if (UI != null)
                {
                    UI.SetVipInfo(iSItem, 1, type, data);
                }
            }
            
        }
        else
        {
            if(m_infoChild != null)
            {
                GameObject pInfo = CUtil.AddChild(m_parent, m_infoChild);
                IcEquipItemInfoUi UI = pInfo.GetComponent<IcEquipItemInfoUi>();
                if (UI != null)
                {
                    UI.InitVipDebrisData(iSItem, true, false, true, type, data);
                }
            }
        }
    }

    public void ClearinfoParent()
    {
        if (m_parent != null)
        {
            CUtil.DeleteAllChildren(m_parent);
        }
    }

    /// <summary>
    /// Rebuilds the mall list so it reflects the latest limit-shop data.
    /// </summary>
    public void UpdateShop()
    {
        ShowMallQuotaItems();
    }

    /// <summary>
    /// The accumulated total is refreshed before the template check, so it updates even when the
    /// list cannot be built.
    /// </summary>
    public void UpdateDailyConsume()
    {
        ClearDailyConsumeAwards();
        UpdateDailyConsumeAccum();

        if (null == m_dailyConsumeAwardTemplate || null == m_dailyConsumeAwards)
        {
            return;
        }

        CItemManager manager = CGameWorld.GetItemManager();
        int count = manager.GetDayConsumeDataCount();
        m_dailyConsumeAwardList = new IcDailyConsumeAwardItem[count];
        for (int i = 0; i < count; ++i)
        {
            GameObject go = NGUITools.AddChild(m_dailyConsumeAwards, m_dailyConsumeAwardTemplate);
            IcDailyConsumeAwardItem item = go.GetComponent<IcDailyConsumeAwardItem>();

            if (item == null)
            {
                IcLog.LogError("IcDailyConsumeAwardItem component can not be found in the template.");
                return;
            }

            item.UpdateData(i);
            m_dailyConsumeAwardList[i] = item;
        }

        UIGrid grid = m_dailyConsumeAwards.GetComponent<UIGrid>();

        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Refreshes one consume reward by its list index; indexes outside the built list are ignored.
    /// </summary>
    public void UpdateDailyConsumeAward(int index)
    {
        if (m_dailyConsumeAwardList != null)
        {
            if (index >= 0 && index < m_dailyConsumeAwardList.Length)
            {
                m_dailyConsumeAwardList[index].UpdateOnReceive();
            }
        }
    }

    private void ClearDailyConsumeAwards()
    {
        CUtil.DeleteAllChildren(m_dailyConsumeAwards.gameObject);
        m_dailyConsumeAwardList = null;
    }

    public void UpdateDailyConsumeAccum()
    {
        if (m_dailyConsumeAccum == null)
        {
            return;
        }

        int accum = GetTodayAccumConsume();
        m_dailyConsumeAccum.text = string.Format(Language.Get("Format_DailyConsume"), accum);
    }

    // Get accumulated consume for today
    private int GetTodayAccumConsume()
    {
        // Read from a player variable rather than computed on the client.
        return CGameWorld.MainRole().GetPlayerVar( (sbyte)ePropertyString.EPS_TodayConsumeAccumVip);
    }

    /// <summary>
    /// The daily charge button and the growth-plan recharge button share one handler.
    /// </summary>
    private void InitDailyChargeButton()
    {
        if (m_charge != null)
        {
            UIEventListener.Get(m_charge).onClick = new UIEventListener.VoidDelegate(OnClickDailyChargeButton);
        }

        if (m_growChongZhi != null)
        {
            UIEventListener.Get(m_growChongZhi).onClick = new UIEventListener.VoidDelegate(OnClickDailyChargeButton);
        }
    }

    /// <summary>
    /// Same recharge jump as OnClickCharge, except that no wheel spin is stopped first.
    /// </summary>
    private void OnClickDailyChargeButton(GameObject go)
    {
        if (!IsOpenUI(EActivityUIType.EOpenChongZhi)) {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("shopEurope", EWindowOpenType.EWT_LeftUp, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    /// <summary>
    /// Rebuilds the daily charge rewards, one per day threshold, after refreshing the progress bar.
    /// </summary>
    public void UpdateDailyCharge()
    {
        ClearDailyChargeAwards();
        UpdateProgress();

        if (null == m_dailyChargeAwardTemplate0 || null == m_dailyChargeAwardTemplate1 || null == m_dailyChargeAwards)
        {
            return;
        }

        // Each value is the number of charge days a reward needs and serves both as the item's
        // data key and as its dictionary key.
        int[] dayThresholdArray = {0, 1, 2, 4, 6};
        int count = dayThresholdArray.Length;
        for (int i = 0; i < count; ++i)
        {
            // Only the first, zero-day reward uses the separate template.
            GameObject template = (i == 0) ? m_dailyChargeAwardTemplate0 : m_dailyChargeAwardTemplate1;
            GameObject go = NGUITools.AddChild(m_dailyChargeAwards, template);
            IcDailyChargeAwardItem item = go.GetComponent<IcDailyChargeAwardItem>();

            if (item == null)
            {
                IcLog.LogError("IcDailyChargeAwardItem component can not be found in the template.");
                return;
            }

            item.UpdateData(dayThresholdArray[i]);
            m_dailyChargeAwardDict.Add(dayThresholdArray[i], item);
        }

        UIGrid grid = m_dailyChargeAwards.GetComponent<UIGrid>();

        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Takes a day threshold such as 4, not a list position; thresholds that were not built are
    /// ignored.
    /// </summary>
    public void UpdateDailyChargeAward(int index)
    {
        IcDailyChargeAwardItem item;

        if (m_dailyChargeAwardDict.TryGetValue(index, out item))
        {
            item.UpdateOnReceive();
        }              
    }

    /// <summary>
    /// Clearing the dictionary here is what lets UpdateDailyCharge add the same thresholds again.
    /// </summary>
    private void ClearDailyChargeAwards()
    {
        CUtil.DeleteAllChildren(m_dailyChargeAwards.gameObject);
        m_dailyChargeAwardDict.Clear();
    }

    /// <summary>
    /// Fills the bar against a 7-day total and slides the tag 48 units per day; 3 days gives a fill
    /// of about 0.43 and x = -194 + 144 = -50.
    /// </summary>
    private void UpdateProgress()
    {
        int days = CGameWorld.MainRole().GetDailyChargeAccumDay();

        if (m_progress != null)
        {
            float total = 7.0f;
            float ratio = (float)days / total;
            m_progress.fillAmount = ratio;
        }

        if (m_tag != null)
        {
            float startPosX = -194.0f;
            float stride = 48.0f;
            Vector3 pos = m_tag.cachedTransform.localPosition;
            pos.x = startPosX + days * stride;
            m_tag.cachedTransform.localPosition = pos;
        }
    }

    /// <summary>
    /// Builds a header showing the total diamonds needed across all plan entries, then one row per
    /// entry below it.
    /// </summary>
    public void UpdateGrowthPlan()
    {
        ClearGrowthPlanAwards();
        UpdateGrowthPlanAccum();

        if (null == m_growthPlanAwardTemplate || null == m_growthPlanAwards)
        {
            return;
        }

        CItemManager manager = CGameWorld.GetItemManager();
        int count = manager.GetGrowthPlanDataCount();
        m_growthPlanAwardList = new IcGrowthPlanAwardItem[count];

        // Sums the full data list directly from the item manager, while the row count comes from
        // GetGrowthPlanDataCount.
        int total = 0;
        for (int j = 0; j < manager.m_growthPlanDataList.Count; j++)
        {
            total += manager.m_growthPlanDataList[j].iNeedConsumeVipMoney;
        }

        GameObject top = NGUITools.AddChild(m_growthPlanAwards, m_growthPlanAward_Top);
        top.transform.localPosition = new Vector3(0, 0, 0);
        IcGrowthPlanAwardItem Ifop = top.GetComponent<IcGrowthPlanAwardItem>();
        Ifop.SumDiamont(total);

        // Rows start at y = -172 and step down 104 each, so row 0 is at -172, row 1 at -276 and
        // row 2 at -380.
        float posY = -168.0f + (-4.0f);
        for (int i = 0; i < count; ++i)
        {
            GameObject go = NGUITools.AddChild(m_growthPlanAwards, m_growthPlanAwardTemplate);
            go.transform.localPosition = new Vector3(0, posY, 0);
            posY += -104.0f;
            IcGrowthPlanAwardItem item = go.GetComponent<IcGrowthPlanAwardItem>();

            if (item == null)
            {
                IcLog.LogError("IcGrowthPlanAwardItem component can not be found in the template.");
                return;
            }

            item.UpdateData(i);
            m_growthPlanAwardList[i] = item;
        }
    }

    /// <summary>
    /// Refreshes one growth-plan row by index; indexes outside the built list are ignored.
    /// </summary>
    public void UpdateGrowthPlanAward(int index)
    {
        if (m_growthPlanAwardList != null)
        {
            if (index >= 0 && index < m_growthPlanAwardList.Length)
            {
                m_growthPlanAwardList[index].UpdateOnReceive();
            }
        }
    }

    private void ClearGrowthPlanAwards()
    {
        CUtil.DeleteAllChildren(m_growthPlanAwards.gameObject);
        m_growthPlanAwardList = null;
    }

    /// <summary>
    /// Shows a fixed localized tip rather than a computed total.
    /// </summary>
    public void UpdateGrowthPlanAccum()
    {
        if (m_growthPlanAccum == null)
        {
            return;
        }

        m_growthPlanAccum.text = Language.Get("GrowthPlanTip");
    }

    // 更新连续购买物品
    public void UpdateConBuy(int iIndex)
    {
        if (null != m_pConBuy)
        {
            m_pConBuy.UpdateInfo();
        }

        // Looks up the purchase by index with no range check, so iIndex must be valid for
        // m_conBuyItems.
        stConBuyInfo pBuyInfo = CGameWorld.GetItemManager().m_conBuyItems[iIndex];

        // 显示获得奖励界面
        IcGetAward IGetAward = IcGetAward.CreateInstance();
        if (IGetAward != null)
        {
            // The reward popup shows at most four awards, even when the purchase lists more.
            for (int i = 0; i < 4 && i < pBuyInfo.m_awardItems.Count; i++)
            {
                IGetAward.SetAward(i, pBuyInfo.m_awardItems[i].m_iItemId, pBuyInfo.m_awardItems[i].m_iItemNum);
            }
            IGetAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
        }
    }
    /// <summary>
    /// Rebuilds the collecting-exchange rows from the item manager, one row every 130 units going
    /// downward.
    /// </summary>
    public void ShowCollExchangeItems()
    {
        if (m_colExchangeParent == null || m_colExchangePrefab == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_colExchangeParent);

        List<stCollExchangeInfo> dataList = CGameWorld.GetItemManager().m_collExchangeItems;

        int count = dataList.Count;
        for (int i = 0; i < count; ++i)
        {
            GameObject go = CUtil.AddChild(m_colExchangeParent, m_colExchangePrefab);
            if (go != null)
            {
                go.transform.localPosition = new Vector3(0, -i * 130, 0);

                IcOpActivityCollectingItem itemData = go.GetComponent<IcOpActivityCollectingItem>();
                if (itemData != null)
                {
                    itemData.SetInfo(dataList[i]);
                }
            }           
        }
    }

    /// <summary>
    /// The tab panels below are looked up by enum value, so each panel must sit at its activity's
    /// index in m_classifyPanel.
    /// </summary>
    void UpdateLevelLibao()
    {
        IcLevelLibao pLevelLibao = m_classifyPanel[ (int)eOperatingActivity.LevelLibao].GetComponent <IcLevelLibao>();
        if (null != pLevelLibao)
        {
            pLevelLibao.UpdateLvlAward();
        }
    }

    void UpdateDailyActive()
    {
        IcHuoyuePanelMg pDailyActive = m_classifyPanel[ (int)eOperatingActivity.MeiriHuoyue].GetComponent<IcHuoyuePanelMg>();
        if (null != pDailyActive)
        {
            pDailyActive.UpdateHuoYue();
        }
    }

    void UpdateChengjiu()
    {
        IcAchivementMg pAchievement = m_classifyPanel[ (int)eOperatingActivity.ChengjiuLibao].GetComponent< IcAchivementMg>();
        if (null != pAchievement)
        {
            pAchievement.UpdateAchievement();
        }
    }

    void UpdateVipLibao()
    {
        IcViplibaoManager kVipGiftbag = m_classifyPanel[ (int)eOperatingActivity.VipLibao].GetComponent<IcViplibaoManager>();
        if (null != kVipGiftbag)
        {
            kVipGiftbag.UpdateVipLvlPkg();
        }
    }

    /// <summary>
    /// Tab tips are refreshed whenever the regulator reports ready, not every frame.
    /// </summary>
    void Update()
    {
        if (null != m_regulator && m_regulator.IsReady())
        {
            SetOperateTip();
        }
    }

    /// <summary>
    /// Each tab's tip sprite is lit while that activity has something to claim; tabs without an
    /// assigned sprite are skipped.
    /// </summary>
    private void SetOperateTip()
    {
        if (m_opActivityTips[(int)eOperatingActivity.OnlineGift] != null)
        {
            m_opActivityTips[(int)eOperatingActivity.OnlineGift].enabled = IcOpActivityData.HasOnlineGift();
        }

        if(m_opActivityTips[(int)eOperatingActivity.FortuneWheel] != null)
        {
            m_opActivityTips[(int)eOperatingActivity.FortuneWheel].enabled = CGameWorld.MainRole().GetFreeFortuneWheelChance() > 0;
        }

        if (m_opActivityTips[(int)eOperatingActivity.LevelLibao] != null)
        {
            m_opActivityTips[(int)eOperatingActivity.LevelLibao].enabled = CGameWorld.MainRole().IsContainLevelTip();
        }

        if (m_opActivityTips[(int)eOperatingActivity.MeiriHuoyue] != null)
        {
            m_opActivityTips[(int)eOperatingActivity.MeiriHuoyue].enabled = CGameWorld.GetHuoYueData().IsHasNoTakeHuoYue();
        }

        if ( m_opActivityTips[(int)eOperatingActivity.ChengjiuLibao] != null)
        {
            m_opActivityTips[(int)eOperatingActivity.ChengjiuLibao].enabled = CGameWorld.GetChengJiuData().IsHasFinishedChengJiu();
        }
    }

    /// <summary>
    /// Public so code outside the window can refresh the hero activity panel through the registered
    /// manager.
    /// </summary>
    public void UpdateHeroHuoYue()
    {
        IcOpActivityHeroHuoYue heroHuoYue = m_classifyPanel[ (int)eOperatingActivity.HeroHuoYue].GetComponent<IcOpActivityHeroHuoYue>();
        if (null != heroHuoYue)
        {
            heroHuoYue.UpdateInfo();
        }
    }
}

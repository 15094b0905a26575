/*
 * Drives a guild mercenary panel with two tabs: one shows the player's own dispatched mercenaries
 * in a fixed number of slots, and the other lists every guild mercenary. There are also buttons
 * for rules, dispatching and closing. Start wires the click handlers and opens the first tab. Each
 * tab click swaps the button sprites and panel visibility, then rebuilds that tab's children from
 * the guild data manager. The own-tab slot components are kept in an array so that
 * RefreshYongBingList can rewrite them in place, which means that tab must be built first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IcGuildYongBingUI : MonoBehaviour {

    /// <summary>
    /// Values match positions in m_allButtons and the index each button's listener passes to
    /// TriggerButton.
    /// </summary>
    private enum Button_Type
    { 
       BT_MyYongBing = 0,
       BT_ALLYongBing = 1,
       BT_ShuoMing = 2,
       BT_PaiChu = 3,
       BT_Close = 4,
       MAX_BT_NUM = 5,
    }

    private const int MAX_BT_NUM = 5;
    /// <summary>
    /// Only the first two buttons are tabs; m_ButtonSprites and m_selYongBingPanels are indexed by
    /// tab index.
    /// </summary>
    private const int MAX_SELECT_NUM = 2;

    [SerializeField]
    GameObject m_myGuildParent = null;
    [SerializeField]
    GameObject m_myGuildPrefab = null;
    [SerializeField]
    UILabel m_myYongBingNum = null;
    UIGrid m_myYongBingGrid = null;
    /// <summary>
    /// Holds one component per slot, sized by the capacity; an entry is null if the prefab lacks
    /// the component.
    /// </summary>
    IcGuildYongBingMyItemUI[] m_yongBingItemUIs = null;

    /// <summary>
    /// 派出佣兵的parent
    /// </summary>
    [SerializeField]
    GameObject m_selectServantParent = null;
    /// <summary>
    /// 派出佣兵prefab
    /// </summary>
    [SerializeField]
    GameObject m_selectServantPrefab = null;

    [SerializeField]
    GameObject m_allGuildParent = null;
    [SerializeField]
    GameObject m_allGuildPrefab = null;
    UIGrid m_allYongBingGrid = null;
    /// <summary>
    /// 全部Buttons
    /// </summary>
    [SerializeField]
    GameObject[] m_allButtons = new GameObject[MAX_BT_NUM];
    [SerializeField]
    UISprite[] m_ButtonSprites = new UISprite[MAX_SELECT_NUM];
    [SerializeField]
    GameObject[] m_selYongBingPanels = new GameObject[MAX_SELECT_NUM];

	// Use this for initialization
	void Start () {
        InitButtons();
        // Selecting tab 0 here also builds the own list, so m_yongBingItemUIs exists before any
        // refresh.
        int null_index = (int)Button_Type.BT_MyYongBing;
        TriggerButton(m_allButtons[null_index], null_index);
	}

    void InitButtons()
    { 
        for(int i = 0; i < MAX_BT_NUM; ++i)
        {
            if(m_allButtons[i] != null)
            {
                // The listener carries index i, so each click reports the button's position, which
                // TriggerButton casts to Button_Type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButton;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BT_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                // Removes the handlers added in InitButtons so the listeners stop calling into
                // this destroyed component.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButton;
            }
        }
    }

    void TriggerButton(GameObject go, int iIndex)
    { 
        // An index outside 0 to 4 falls through to the default branch and closes the panel.
        Button_Type type = (Button_Type)iIndex;
        switch (type)
        { 
            case Button_Type.BT_MyYongBing:
                SetButtonEffect(iIndex);
                break;
            case Button_Type.BT_ALLYongBing:
                SetButtonEffect(iIndex);
                break;
            case Button_Type.BT_ShuoMing:
                // 显示规则界面
                IcRuleCheck rule = IcRuleCheck.CreateInstance();
                // ruleType is set only when the rule panel instance was created.
                if (rule != null)
                {
                    CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_Mecenary;
                }                
                break;
            case Button_Type.BT_PaiChu:
                SelYongBingList();
                break;
            // Close and any unknown index destroy this panel, then turn off the guild panel
            // manager's mask if that manager exists.
            case Button_Type.BT_Close:
            default:
                CUtil.Destroy(this.gameObject);
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
                }
                break;
        }
    }

    void SetButtonEffect(int iIndex)
    { 
        // Only the two tab indices, 0 and 1, go on.
        if(iIndex < 0 || iIndex >= MAX_SELECT_NUM)
        {
            return;
        }

        for (int i = 0; i < 2; ++i )
        {
            // A missing sprite or panel at either index stops everything, rebuild included; with
            // index 1's sprite null, clicking tab 0 styles tab 0 and then returns.
            if (m_ButtonSprites[i] == null || m_selYongBingPanels[i] == null)
            {
                return;
            }

            if (i == iIndex)
            {
                // The chosen tab gets "button_002" and a visible panel, the other gets
                // "button_002_2" and a hidden one; MakePixelPerfect resizes each to its new
                // sprite.
                m_ButtonSprites[i].spriteName = "button_002";
                m_ButtonSprites[i].MakePixelPerfect();
                m_selYongBingPanels[i].SetActive(true);
            }
            else
            {
                m_ButtonSprites[i].spriteName = "button_002_2";
                m_ButtonSprites[i].MakePixelPerfect();
                m_selYongBingPanels[i].SetActive(false);
            }
        }

        if (iIndex == 0)
        {
            InitMyYongBingInfo();
        }
        else
        {
            InitAllYongBingInfo();
        }
    }

    /// <summary>
    /// Write-only; fills the label template with the given count and the capacity from GetDoEven(8,
    /// 0), for example 2 and 3.
    /// </summary>
    int SetYongBingNum
    { 
        set
        {
            m_myYongBingNum.text = string.Format(Language.Get("TextHasSendMercenary"), value, CGameWorld.MainRole().GetDoEven(8, 0));
        }
    }

    void InitMyYongBingInfo()
    {
        if (m_myGuildParent == null || m_myGuildPrefab == null)
        {
            return;
        }

        // Old slots are removed before the new ones are made, so rebuilding does not stack
        // duplicates.
        CUtil.DeleteAllChildren(m_myGuildParent);
        int iMaxMyNum = CGameWorld.MainRole().GetDoEven(8, 0);
        // One slot per capacity unit: with capacity 3 and 2 mercenaries, slots 0 and 1 get data
        // and slot 2 gets the empty InitData(); mercenaries beyond the capacity get no slot.
        m_yongBingItemUIs = new IcGuildYongBingMyItemUI[iMaxMyNum];
        List<stGuildMecenary> myYongBing = CGameWorld.GetGuildDataManage().GetmyAllMecenary();
        for (int i = 0; i < iMaxMyNum; ++i)
        {
            GameObject go = CUtil.AddChild(m_myGuildParent, m_myGuildPrefab);
            IcGuildYongBingMyItemUI ui = go.GetComponent<IcGuildYongBingMyItemUI>();
            if (ui != null)
            {
                if (i < myYongBing.Count)
                {
                    ui.InitData(myYongBing[i]);
                }
                else
                {
                    ui.InitData();
                }
            }
            m_yongBingItemUIs[i] = ui;
        }
        // The label shows the full list count, even when it exceeds the number of slots.
        SetYongBingNum = myYongBing.Count;
        // The grid is looked up once and then cached.
        if (m_myYongBingGrid == null)
        {
            m_myYongBingGrid = m_myGuildParent.GetComponent<UIGrid>();
        }
        if (m_myYongBingGrid != null)
        { 
            m_myYongBingGrid.Reposition();
        }
    }

    public void SelYongBingList()
    {
        if (m_selectServantParent == null || m_selectServantPrefab == null)
        {
            return;
        }

        int iMaxMyNum = CGameWorld.MainRole().GetDoEven(8, 0);
        List<stGuildMecenary> myYongBing = CGameWorld.GetGuildDataManage().GetmyAllMecenary();
        // With 3 dispatched out of a capacity of 3, a message is shown and no selector opens.
        if (myYongBing.Count >= iMaxMyNum)
        {
            IcMessageQueue.PushMessage(Language.Get("TextMercenFull"));
            return;
        }

        // Each call adds a new selector child; nothing here removes earlier ones.
        GameObject go = CUtil.AddChild(m_selectServantParent, m_selectServantPrefab);
        IcServantSelect servantSelect = go.GetComponent<IcServantSelect>();
        if (servantSelect != null)
        {
            // The selection mode is set before the selector is asked to refresh.
            servantSelect.SelectType = EServantSelectType.Type_YongBing;
            servantSelect.UpdateInfo();
        }
    }

    /// <summary>
    /// 刷新佣兵列表
    /// </summary>
    public void RefreshYongBingList()
    {
        List<stGuildMecenary> myYongBing = CGameWorld.GetGuildDataManage().GetmyAllMecenary();
        // Uses the slot array from the last InitMyYongBingInfo, so the slot count stays as it was
        // built.
        for (int i = 0; i < m_yongBingItemUIs.Length; ++i)
        {
            if (m_yongBingItemUIs[i] != null)
            {
                if (i < myYongBing.Count)
                {
                    m_yongBingItemUIs[i].InitData(myYongBing[i]);
                }
                else
                {
                    m_yongBingItemUIs[i].InitData();
                }
            }
        }

        SetYongBingNum = myYongBing.Count;
    }

    void InitAllYongBingInfo()
    {
        if (m_allGuildParent == null || m_allGuildPrefab == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_allGuildParent);
        // One item per guild mercenary, with no cap, unlike the own tab.
        List<stGuildMecenary> myAllYongBing = CGameWorld.GetGuildDataManage().GetAllMecenary();
        for (int i = 0; i < myAllYongBing.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_allGuildParent, m_allGuildPrefab);
            IcGuildYongBingAllItemUI ui = go.GetComponent<IcGuildYongBingAllItemUI>();
            if (ui != null)
            {
                ui.InitInfo(myAllYongBing[i]);
            }
        }

        if (m_allYongBingGrid == null)
        {
            m_allYongBingGrid = m_allGuildParent.GetComponent<UIGrid>();
        }
        if (m_allYongBingGrid != null)
        {
            m_allYongBingGrid.Reposition();
        }
    }
}

/*
 * Drives a tabbed equipment workshop panel with five tab panels (strength, polish, engrave,
 * advance and relic). All five share one selected role and one selected item, kept both in fields
 * here and in the shared UI data manager's SelectRole and SelectItem. Button clicks arrive through
 * UIEventListener carrying their array index, which is cast straight to Button_Type; tab clicks
 * switch the visible panel and call RefreshPlayerItemInfo. That refresh resolves the role, fills a
 * pooled grid of equipment or relic slots, picks a default item, redraws the model and stars, and
 * hands role and item to the active panel through SetPanelInfo. Start subscribes to slot
 * selection, loads the servant list and registers this instance with IcCommonUIManager, and
 * OnDestroy undoes those registrations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IcMakePanelManage : MonoBehaviour
{
    /// <summary>
    /// Equals the number of Button_Type values before BT_Max, so each entry of m_allButtons is
    /// indexed by its Button_Type value.
    /// </summary>
    private const int MAX_BUTTON_NUM = 8;
    /// <summary>
    /// Only the first five Button_Type values (strength through relic) are tab panels that the
    /// tab-switch loop toggles.
    /// </summary>
    private const int MAX_PANEL_BUTTON_NUM = 5;

    [SerializeField]
    private GameObject m_selectServantParent;
    [SerializeField]
    private GameObject m_selectServantPrefab;
    [SerializeField]
    private UILabel m_emptyLable;

    private Button_Type m_selType = Button_Type.BT_Strength;      // 当前选中的按钮类型

    private IcRole m_selRole = null;     // 当前选中伙伴

    private CIsObject m_selCobj = null;          // 当前要操作的物品

    // 强化面板
    private IcNewStrengthUI m_strengthUI = null;
    // 洗练面板
    private IcNewPolishedUI m_polishedUI = null;
    // 铭刻面板
    private IcNewTransferUI m_transferUI = null;
    // 进阶面板
    private IcAdvanceItem m_advanceUI = null;
    // 圣物面板
    private IcShengWuUI m_shengWuUI = null;

    // 装备容器
    [SerializeField]
    private GameObject m_slotParent;
    // 装备容器预制件
    [SerializeField]
    private GameObject m_slotPrefab;
    // 英雄容器
    private IcSlot m_selRoleSlot;
    // 物品容器
    private IcSlot m_selCobjSlot;

    // uimodeview
    [SerializeField]
    private IcModelView m_modeView;
    // uimodeview的label
    [SerializeField]
    private UILabel m_modeName;
    /// <summary>
    /// 精灵星星
    /// </summary>
    [SerializeField]
    private UISprite[] m_heroStars = new UISprite[5];
    // 按钮
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];     // 池不能为0
    /// <summary>
    /// Decides in OnDestroy whether the shared SelectRole is cleared as well as SelectItem.
    /// </summary>
    private bool isDestroy = true;

    /// 所有功能面板
    [SerializeField]
    private GameObject[] m_allPanels = new GameObject[MAX_PANEL_BUTTON_NUM];    // 池不能为0

    /// 选中特效
    [SerializeField]
    private UISprite[] m_selEffects = new UISprite[MAX_PANEL_BUTTON_NUM];       // 可以为null
    /// 菜单按钮精灵
    [SerializeField]
    private UISprite[] m_allButtonSprits = new UISprite[MAX_PANEL_BUTTON_NUM];      // 可以为null

    /// 全部角色
    private List<IcRole> m_allRoles = new List<IcRole>();
    /// 全部装备
    private List<IcSlot> m_allWearItems = new List<IcSlot>();
    /// 选中伙伴位置
    private Vector3 m_selRoleVector = new Vector3(0, 120, 0);
    /// 选中物品位置
    private Vector3 m_selCobjVector = new Vector3(0, -40, 0);
    /// 星星间矩
    private int star_space = 42;

    /// <summary>
    /// The order matters: buttons and the slot listener are wired first, then the servant list is
    /// loaded, so the first refresh triggered by InitTriggers can find neighbouring roles.
    /// </summary>
    private void Start()
    {
        InitButtons();
        InitClickSel();
        InitServantRole();
        InitTriggers();
        // Registering here lets code holding IcCommonUIManager reach this panel, for example for
        // the wait and result methods at the end; OnDestroy sets it back to null.
        IcCommonUIManager.Instance.MakePanelManage = this;
    }

    /// <summary>
    /// 触发开启属性
    /// </summary>
    private void InitTriggers()
    {
        // gotoTarget is a one-shot request to open a specific tab; any value without its own case,
        // including EMD_None, opens the strength tab.
        EMaterialDefault gotoTarget = IcCommonUIManager.Instance.gotoTarget;
        switch (gotoTarget)
        {
            case EMaterialDefault.EMD_MakeXiLian:
                // The call goes through the same handler as a real click, so the level checks
                // still apply and can leave the requested tab closed.
                OnTriggerButton(null, (int)Button_Type.BT_XiLian);
                break;

            case EMaterialDefault.EMD_MakeMingKe:
                OnTriggerButton(null, (int)Button_Type.BT_MingKe);
                break;

            case EMaterialDefault.EMD_MakeJinjie:
                OnTriggerButton(null, (int)Button_Type.BT_Advance);
                break;

            case EMaterialDefault.EMD_MakeShengWu:
                OnTriggerButton(null, (int)Button_Type.BT_ShengWu);
                break;
            default:
                OnTriggerButton(null, (int)Button_Type.BT_Strength);
                break;

        }
        // Reset so that the next time the panel opens it falls back to the strength tab unless
        // another request is made.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    /// <summary>
    /// 监听选择
    /// </summary>
    private void InitClickSel()
    {
        // OnDestroy removes this handler, so the shared manager does not keep calling a destroyed
        // panel.
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
    }

    /// <summary>
    /// 清除选中的物品和伙伴
    /// </summary>
    private void Clear()
    {
        m_selCobj = null;
        m_selRole = null;
    }

    /// <summary>
    /// 选中Slot物品或伙伴
    /// </summary>
    private void OnSelectedSlot(GameObject go, object pObj)
    {
        // Items and roles arrive through the same event, so the payload type decides the action.
        if (pObj is CIsObject)
        {
            CIsObject cobj = (CIsObject)pObj;
            // Items are compared by m_oId rather than by reference, so clicking the already
            // selected item does nothing even if it is a fresh object instance.
            if (m_selCobj != null && m_selCobj.m_oId == cobj.m_oId)
            {
                return;
            }
            CGameWorld.GetUIDataManager().SelectItem = cobj;
            m_selCobj = cobj;
            // Only the active panel is updated; the slot grid and model are left as they are
            // because the role has not changed.
            SetPanelInfo();
        }
        else if (pObj is IcRole)
        {
            // 选中一个角色
            SetSelectRole();
        }
    }

    /// <summary>
    /// Each call instantiates a new servant selection popup under m_selectServantParent and sets it
    /// to servant mode; picking a role is left to that popup.
    /// </summary>
    public void SetSelectRole()
    {
        if (null == m_selectServantParent || null == m_selectServantPrefab)
        {
            return;
        }
        GameObject go = CUtil.AddChild(m_selectServantParent, m_selectServantPrefab);
        IcServantSelect select = go.GetComponent<IcServantSelect>();
        if (null != select)
        {
            select.SelectType = EServantSelectType.Type_Servant;
            select.UpdateInfo();
        }
    }

    /// <summary>
    /// Clearing SelectItem first makes RefreshPlayerItemInfo pick a default item for the new role,
    /// and passing no role makes it read the shared SelectRole.
    /// </summary>
    public void SelectRoleUpdateInfo()
    {
        Clear();
        CGameWorld.GetUIDataManager().SelectItem = null;
        RefreshPlayerItemInfo();
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitButtons()
    {
        // The loop index is attached to each listener and comes back as the index argument of
        // OnTriggerButton, so button i acts as Button_Type i. Null entries are skipped.
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
            }
        }
    }

    /// <summary>
    /// Unsubscribes with the same index-bound listeners that InitButtons added, then clears the
    /// shared selection.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
            }
        }
        IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
        if (isDestroy)
        {
            CGameWorld.GetUIDataManager().SelectRole = null;
        }
        CGameWorld.GetUIDataManager().SelectItem = null;
        IcCommonUIManager.Instance.MakePanelManage = null;
    }

    /// <summary>
    /// 根据按钮的索引切换界面
    /// </summary>
    /// <param name="go"></param>
    /// <param name="index"></param>
    private void OnTriggerButton(GameObject go, int index)
    {
        // The index is the button's position in m_allButtons; values 0 to 4 switch tabs, 6 and 7
        // step between roles, and anything else, including BT_Close (5), only closes the guide
        // tip.
        Button_Type eBtype = (Button_Type)index;
        switch(eBtype)
        {
            case Button_Type.BT_Strength:
            case Button_Type.BT_XiLian:
            case Button_Type.BT_MingKe:
            case Button_Type.BT_Advance:
            case Button_Type.BT_ShengWu:
                {
                    // Relic and strength have no level check. A failed check pushes a message and
                    // leaves the switch, so the current tab stays open.
                    if (eBtype == Button_Type.BT_XiLian)
                    {
                        int unLockLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_MakeXiLian);
                        if (CGameWorld.MainRole().GetLevel() < unLockLevel)
                        {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_XiLian_Level"), unLockLevel));
                            break;
                        }
                    }
                    else if (eBtype == Button_Type.BT_MingKe)
                    {
                        int unLockLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_MakeMingKe);
                        if (CGameWorld.MainRole().GetLevel() < unLockLevel)
                        {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MingKe_Level"), unLockLevel));
                            break;
                        }
                    }
                    else if (eBtype == Button_Type.BT_Advance)
                    {
                        // Unlike the polish and engrave tabs, this limit is the fixed value 34
                        // rather than a value looked up per panel.
                        if (CGameWorld.MainRole().GetLevel() < 34)
                        {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Equip_Lvlup_Level"), 34));
                            break;
                        }
                    }

                    // Activates the panel whose index matches the clicked button and deactivates
                    // the rest, swapping the highlight sprite and selection effect to match; null
                    // panel entries are skipped entirely.
                    for (int i = 0; i < MAX_PANEL_BUTTON_NUM; ++i)
                    {
                        if (m_allPanels[i] != null)
                        {
                            if (i == index)
                            {// 选中的那个按钮打开，其他的关闭
                                m_allPanels[i].SetActive(true);
                                // m_selType is set before the refresh, because
                                // RefreshPlayerItemInfo chooses the slot layout and the default
                                // item from it.
                                m_selType = eBtype;

                                RefreshPlayerItemInfo();

                                if (null != m_selEffects[i])
                                {
                                    m_selEffects[i].enabled = true;
                                }
                                if (m_allButtonSprits[i] != null)
                                {
                                    m_allButtonSprits[i].spriteName = "icon_011_2";
                                }
                            }
                            else
                            {
                                m_allPanels[i].SetActive(false);
                                if (null != m_selEffects[i])
                                {
                                    m_selEffects[i].enabled = false;
                                }
                                if (m_allButtonSprits[i] != null)
                                {
                                    m_allButtonSprits[i].spriteName = "icon_011";
                                }
                            }
                        }
                    }
                }
                break;
            // Left and right clear the shared item so that the new role gets its own default item
            // instead of the previous role's.
            case  Button_Type.BT_Left:
                {
                    IcRole role = GetSelectRole(true);
                    if (role != null)
                    {
                        CGameWorld.GetUIDataManager().SelectItem = null;
                        RefreshPlayerItemInfo(role);
                    }
                }
                break;
            case Button_Type.BT_Right:
                {
                    IcRole role = GetSelectRole(false);
                    if (role != null)
                    {
                        CGameWorld.GetUIDataManager().SelectItem = null;
                        RefreshPlayerItemInfo(role);
                    }
                }
                break;
            default:
                {
                    CGameWorld.GetUIDataManager().CloseGuideTipPanel("makenewpanel");
                }
                break;
        }
    }

    /// <summary>
    /// 初始化英雄
    /// </summary>
    private void InitServantRole()
    {
        // The role list is what left and right navigation steps through; GetRoleIndex reloads it
        // if it is still empty.
        m_allRoles = CGameWorld.MainRole().GetServantListByLvl();
    }

    /// <summary>
    /// 获取上一个或下一个角色
    /// </summary>
    /// <param name="isLeft">是否上一人</param>
    /// <returns>上一人或下一人</returns>
    private IcRole GetSelectRole(bool isLeft)
    {
        int selIndex = GetRoleIndex();
        if (selIndex < 0)
            return null;
        else if (isLeft)
        {
            selIndex--;
            if (selIndex < 0)
                return null;
            else
                return m_allRoles[selIndex];
        }
        else
        {
            selIndex++;
            if (selIndex >= m_allRoles.Count)
                return null;
            else
                return m_allRoles[selIndex];
        }
    }

    /// <summary>
    /// 获取当前索引
    /// </summary>
    /// <returns>索引</returns>
    private int GetRoleIndex()
    {
        if (m_allRoles.Count == 0)
        {
            m_allRoles = CGameWorld.MainRole().GetServantListByLvl();
        }
        if (m_selRole == null)
            return -1;
        for (int i = 0; i < m_allRoles.Count; i++)
        {
            if (m_selRole.m_iId == m_allRoles[i].m_iId)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// 刷新物品管理界面数据
    /// </summary>
    /// <param name="pRole">选中的角色为空则选中主角</param>
    public void RefreshPlayerItemInfo(IcRole pRole = null)
    {
        m_selRole = pRole;
        if (m_selRole == null)
        {
            m_selRole = CGameWorld.GetUIDataManager().SelectRole;
            if (m_selRole == null)
            {// 重新选中角色
                m_selRole = CGameWorld.FightRole();
            }
        }
        CGameWorld.GetUIDataManager().SelectRole = m_selRole;

        if (m_selRole == null)
            return;

        // Equipment tabs use equipment box indices 0 to 5 and the relic tab uses 6 to 8, so the
        // slot grid and the default item both depend on the tab.
        if (m_selType != Button_Type.BT_ShengWu)
        {
            SetRoleWearEquip();

            m_selCobj = CGameWorld.GetUIDataManager().SelectItem;
            // A carried-over selection is replaced when there is none, when its part value is 6 or
            // higher (that is, it belongs to the relic range), or always on the advance tab, which
            // then selects the first item of an advance type.
            if (m_selCobj == null ||
                m_selType == Button_Type.BT_Advance ||
                (int)m_selCobj.QueryItem().m_ePart >= 6)
            {
                m_selCobj = GetNormalCobj();
                CGameWorld.GetUIDataManager().SelectItem = m_selCobj;
            }
        }
        else
        {
            SetRoleShengWu();

            m_selCobj = CGameWorld.GetUIDataManager().SelectItem;
            // On the relic tab, a selection whose part value is below 6 is an equipment item, so
            // it is replaced by the first relic.
            if (m_selCobj == null ||
                (int)m_selCobj.QueryItem().m_ePart < 6)
            {
                m_selCobj = GetNormalCobj();
                CGameWorld.GetUIDataManager().SelectItem = m_selCobj;
            }
        }

        // 设置model
        SetModeView();

        // With no item, the empty-state panel at index BT_Max - 3 (5) is shown in place of the tab
        // panel. This needs m_allPanels to hold an element at index 5, beyond the five tab panels.
        if (m_selCobj == null)
        {// 没有物品，空界面，和界面
            m_allPanels[(int)Button_Type.BT_Max - 3].SetActive(true);
            m_allPanels[(int)m_selType].SetActive(false);
            if (m_selType == Button_Type.BT_Advance)
            {
                m_emptyLable.text = Language.Get("TextNoAdvance");
            }
            else if (m_selType == Button_Type.BT_ShengWu)
            {
                m_emptyLable.text = Language.Get("TextNoShengWu");
                /// 将数据设置为null
                SetPanelInfo();
            }
            else
            {
                m_emptyLable.text = Language.Get("TextNoStrength");
                if (m_selType == Button_Type.BT_XiLian)
                {
                    IcNewGuideManagerUI.Instance.DeleteFunctionGuide(true);
                }
            }
        }
        else
        {
            // The empty-state panel is hidden again whenever an item exists, so switching roles
            // restores the normal tab panel.
            m_allPanels[(int)Button_Type.BT_Max - 3].SetActive(false);

            m_allPanels[(int)m_selType].SetActive(true);
            SetPanelInfo();
        }

        // 左右键
        SetIsShowLeftRightButton();
    }

    /// <summary>
    /// 设置面板信息
    /// </summary>
    private void SetPanelInfo()
    {
        // The enum value doubles as the panel index. Each panel's component is fetched once, on
        // first use, and cached; if the component is missing, the call is skipped.
        int index = (int)m_selType;
        switch (m_selType)
        {
            case Button_Type.BT_Strength:
                {// 强化
                    if (m_strengthUI == null)
                        m_strengthUI = m_allPanels[index].GetComponent<IcNewStrengthUI>();

                    if (m_strengthUI != null)
                        m_strengthUI.SetInfo(m_selRole, m_selCobj);

                    break;
                }
            case Button_Type.BT_XiLian:
                {// 洗练
                    if (m_polishedUI == null)
                        m_polishedUI = m_allPanels[index].GetComponent<IcNewPolishedUI>();

                    if (m_polishedUI != null)
                        m_polishedUI.UpdateInfo(m_selRole, m_selCobj);
                    break;
                }
            case Button_Type.BT_MingKe:
                {// 铭刻
                    if (null == m_transferUI)
                        m_transferUI = m_allPanels[index].GetComponent<IcNewTransferUI>();

                    if (m_transferUI != null)
                        m_transferUI.SetInfo(m_selRole, m_selCobj);
                    break;
                }
            case Button_Type.BT_Advance:
                {// 进阶
                    if (null == m_advanceUI)
                        m_advanceUI = m_allPanels[index].GetComponent<IcAdvanceItem>();

                    if (m_advanceUI != null)
                        m_advanceUI.SetInfo(m_selRole, m_selCobj);
                    break;
                }
            case Button_Type.BT_ShengWu:
                {// 圣物
                    if (null == m_shengWuUI)
                        m_shengWuUI = m_allPanels[index].GetComponent<IcShengWuUI>();

                    if (m_shengWuUI != null)
                        m_shengWuUI.SetInfo(m_selRole, m_selCobj);
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// 根据role设置左右按钮是否显示
    /// </summary>
    private void SetIsShowLeftRightButton()
    {
        // The role-switch buttons sit at indices 6 and 7 (BT_Max - 2 and BT_Max - 1) in
        // m_allButtons.
        int leftButtonIndex = (int)Button_Type.BT_Max - 2;
        int rightButtonIndex = (int)Button_Type.BT_Max - 1;
        if (m_allButtons[leftButtonIndex] == null || m_allButtons[rightButtonIndex] == null)
        {
            return;
        }
        // Each button is shown only when a neighbouring role exists in that direction, so the
        // first role has no left button and the last has no right button.
        m_allButtons[leftButtonIndex].SetActive(GetSelectRole(true) ? true : false);
        m_allButtons[rightButtonIndex].SetActive(GetSelectRole(false) ? true : false);
    }

    /// <summary>
    /// 获取角色装备
    /// </summary>
    /// <returns></returns>
    private CIsObject GetNormalCobj()
    {
        // Picks the default item for the current tab: on advance, the first of box slots 0 to 5
        // whose type passes IsAdvanceType; on relic, the first non-null of slots 6 to 8;
        // otherwise, the first non-null of slots 0 to 5. It returns null when nothing qualifies.
        if (m_selRole == null) return null;

        if (m_selType == Button_Type.BT_Advance)
        {
            for (int i = 0; i < 6; i++)
            {
                CIsObject cobj = m_selRole.GetEquipBox().m_PetItem[i];
                if (cobj == null)
                {
                    continue;
                }
                if (CItemDefine.IsAdvanceType(cobj.QueryItem().m_eType))
                {
                    return cobj;
                }
            }
        }
        else if (m_selType == Button_Type.BT_ShengWu)
        {
            for (int i = 6; i < 9; i++)
            {
                CIsObject cobj = m_selRole.GetEquipBox().m_PetItem[i];
                if (cobj != null)
                {
                    return cobj;
                }
            }
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                CIsObject cobj = m_selRole.GetEquipBox().m_PetItem[i];
                if (cobj != null)
                {
                    return cobj;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 设置角色装备
    /// </summary>
    private void SetRoleWearEquip()
    {
        if (m_selRole == null || null == m_slotParent || null == m_slotPrefab)
            return;

        // The slot pool is shared with the relic layout, which holds three slots. Any count other
        // than 6 means the other layout was built, so all children are destroyed and rebuilt;
        // otherwise the existing six slots are reused.
        if (m_allWearItems.Count != 6)
        {
            CUtil.DeleteAllChildren(m_slotParent);
            m_allWearItems.Clear();
        }
        GameObject pSlotGo = null;
        IcSlot pSlot = null;

        CIsObject cobj = null;
        for (int i = 0; i < 6; i++)
        {
            if (m_allWearItems.Count <= i)
            {
                pSlotGo = CUtil.AddChild(m_slotParent, m_slotPrefab);
                if (i <= 6)
                {
                    // Even indices go in the left column and odd ones in the right, with rows 115
                    // apart starting at y = 95. For example, i = 0 gives (-140, 95), i = 3 gives
                    // (140, -20) and i = 5 gives (140, -135).
                    if (i % 2 == 0)
                    {
                        pSlotGo.transform.localPosition = new Vector3(-140, 95 - (i / 2 * 115), 0);
                    }
                    else
                    {
                        pSlotGo.transform.localPosition = new Vector3(140, 95 - (i / 2 * 115), 0);
                    }
                }
                
                pSlot = pSlotGo.GetComponent<IcSlot>();
                m_allWearItems.Add(pSlot);
            }
            else
            {
                pSlot = m_allWearItems[i];
            }
            if (null != pSlot)
            {
                cobj = m_selRole.GetEquipBox().m_PetItem[i];
                if (cobj != null)
                {
                    // On the advance tab, items that are not an advance type fall through to the
                    // empty-slot branch and are shown as blank placeholders.
                    if (m_selType != Button_Type.BT_Advance
                        || CItemDefine.IsAdvanceType(cobj.QueryItem().m_eType))
                    {
                        pSlot.ServedObj = cobj;
                        if (cobj != null)
                            pSlot.Index = i;
                        continue;
                    }
                }
                // An empty slot shows the localized part name for its box index, using the keys
                // EquipPart_0 to EquipPart_5.
                pSlot.staticLable = Language.Get(string.Format("EquipPart_{0}", i));
                pSlot.ServedObj = null;
            }
        }
    }

    /// <summary>
    /// 设置角色圣物
    /// </summary>
    private void SetRoleShengWu()
    {
        if (m_selRole == null || null == m_slotParent || null == m_slotPrefab)
            return;

        // This mirrors SetRoleWearEquip but keeps three slots. A pool of any other size, such as
        // the six equipment slots, is destroyed and rebuilt.
        if (m_allWearItems.Count != 3)
        {
            CUtil.DeleteAllChildren(m_slotParent);
            m_allWearItems.Clear();
        }
        GameObject pSlotGo = null;
        IcSlot pSlot = null;

        CIsObject cobj = null;
        for (int i = 6; i < 9; i++)
        {
            // Box indices 6 to 8 map to pool positions 0 to 2, laid out in one column at x = -140
            // with y values of 95, -20 and -135.
            int index = i - 6;
            if (m_allWearItems.Count <= index)
            {
                pSlotGo = CUtil.AddChild(m_slotParent, m_slotPrefab);
                if (index < 3)
                {
                    pSlotGo.transform.localPosition = new Vector3(-140, 95 - (index * 115), 0);
                }
                pSlot = pSlotGo.GetComponent<IcSlot>();
                m_allWearItems.Add(pSlot);
            }
            else
            {
                pSlot = m_allWearItems[index];
            }
            if (null != pSlot)
            {
                cobj = m_selRole.GetEquipBox().m_PetItem[i];
                if (cobj != null)
                {
                    // The slot's Index keeps the box index (6 to 8), not the pool position.
                    pSlot.ServedObj = cobj;
                    if (cobj != null)
                        pSlot.Index = i;
                    continue;
                }
                else
                {
                    pSlot.staticLable = Language.Get(string.Format("EquipPart_{0}", i));
                    pSlot.ServedObj = null;
                }
            }
        }
    }

    /// <summary>
    /// 设置角色信息
    /// </summary>
    private void SetSelRole()
    {
        // Puts the current role into its own slot at m_selRoleVector. The slot is created once and
        // reused, so later calls only swap the role it serves.
        if (null == m_slotParent || null == m_slotPrefab)
            return;

        if (m_selRole == null)
            return;

        if (m_selRoleSlot == null)
        {
            GameObject pSlotGo = CUtil.AddChild(m_slotParent, m_slotPrefab);
            pSlotGo.transform.localPosition = m_selRoleVector;
            m_selRoleSlot = pSlotGo.GetComponent<IcSlot>();
        }

        if (null != m_selRoleSlot)
        {
            m_selRoleSlot.ServedObj = m_selRole;
        }
    }

    private void SetSelCobj()
    {
        // Passing null keeps the current m_selCobj and only re-syncs the slot.
        SetSelCobj(null);
    }

    /// <summary>
    /// 设置物品信息
    /// </summary>
    private void SetSelCobj(CIsObject cObj)
    {
        if (null == m_slotParent || null == m_slotPrefab)
            return;

        if (m_selRole == null)
            return;

        // A null argument means "keep the current item", so a null argument cannot clear the
        // selection.
        m_selCobj = cObj == null ? m_selCobj : cObj;

		if (m_selCobj == null)
		{
			// With no item to show, the item slot's GameObject is destroyed.
			if (null != m_selCobjSlot)
				CUtil.Destroy(m_selCobjSlot.gameObject);
			return;
		}

        if (m_selCobjSlot == null )
        {
            GameObject pSlotGo = CUtil.AddChild(m_slotParent, m_slotPrefab);
            pSlotGo.transform.localPosition = m_selCobjVector;
            m_selCobjSlot = pSlotGo.GetComponent<IcSlot>();
        }

		if (null != m_selCobjSlot)
		{
			m_selCobjSlot.ServedObj = m_selCobj;
			// The slot only displays the item here, so it is set to not enabled.
			m_selCobjSlot.IsEnable = false;
		}
    }

    /// <summary>
    /// 设置模型
    /// </summary>
    public void SetModeView()
    {
        if (m_selRole == null || m_modeView == null)
        {
            return;
        }
        // The model is torn down and rebuilt on every call so that appearance changes, for example
        // after advancing, become visible.
        IcRole role = m_selRole;
        role.DestroyShow();
        // The cast to object forces a reference comparison, so any overloaded == on the role type
        // is bypassed; the flag tells CreateShow whether this role is the fight role.
        role.CreateShow((object)role == (object)CGameWorld.FightRole());
        m_modeView.role = role;
        m_modeView.RefreshView();
        if (m_modeName != null)
        {
            // The label reads the role name followed by "Lv." and attribute 22 of the role.
            m_modeName.text = string.Format("{0} Lv.{1}", role.GetName(), role.GetAttr(22));
        }
        // 英雄星星
        SetRoleStar(role.GetAttr(43) + 1);
    }

    /// <summary>
    /// 设置伙伴星星
    /// </summary>
    /// <param name="starNum">星星数目</param>
    private void SetRoleStar(int starNum)
    {
        // Visible stars are centred on x = 0 using star_space (42). With 3 stars, halfStarNum is 1
        // and the stars sit at -42, 0 and 42. With 4 stars, the extra half step gives -63, -21, 21
        // and 63.
        int halfStarNum = starNum / 2;
        for (int i = 0; i < 5; i++)
        {
            if (m_heroStars[i] == null)
            {
                // Stops at the first unassigned sprite, so sprites after a null entry are left
                // unchanged.
                break;
            }
            if (i >= starNum)
            {
                m_heroStars[i].enabled = false;
            }
            else
            {
                m_heroStars[i].enabled = true;
                if (starNum % 2 != 0)
                {
                    m_heroStars[i].cachedTransform.localPosition = new Vector3((i - halfStarNum) * star_space, 0, 0);
                }
                else
                {
                    m_heroStars[i].cachedTransform.localPosition = new Vector3(((i - halfStarNum) + 0.5f) * star_space, 0, 0);
                }
            }
        }
    }

    #region 不用旧网络
    public void BeginWait()
    {
        // Starts a wait of type EWaitTypeMakeItem with EndWait as its callback, which rebuilds the
        // panel with the current selection.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem, new IcWaitConnect.EndWait(EndWait));
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMakeItem);
    }

    public void EndWait()
    {
        RefreshPlayerItemInfo();
    }

    /// 强化
    ///<param name="iAddLvl">成功为1，失败为2，暴击为3</param>
    public void UpdateStrength(CIsObject cObj, int iAddLvl)
    {
        CloseWait();

        CGameWorld.GetUIDataManager().SelectItem = cObj;
        RefreshPlayerItemInfo();
        // The strength result goes to the relic panel when that tab is open; otherwise it goes to
        // the strength panel, which must already have been cached by SetPanelInfo.
        if (m_selType == Button_Type.BT_ShengWu)
        {
            if (null != m_shengWuUI)
            {
                m_shengWuUI.SetStrengthSuccess(cObj, iAddLvl);
            }
        }
        else
        if (null != m_strengthUI)
        {
            m_strengthUI.SetStrengthSuccess(cObj, iAddLvl);
        }
    }

    /// 洗练
    public void UpdatePolished(CG_CmdPacket pPacket)
    {
        CloseWait();
        if (null != m_polishedUI)
        {
            m_polishedUI.XiLianReturn(pPacket);
        }
    }

    /// 铭刻
    public void UpdateMingKe(CG_CmdPacket pPacket)
    {
        CloseWait(); 
        if (null != m_transferUI)
        {
            m_transferUI.MingKeReturn(pPacket);
        }
    }

    /// 进阶
    public void ReturnAdvance(CG_CmdPacket pPacket)
    {
        CloseWait();

        if (null != m_advanceUI)
        {
            m_advanceUI.ReturnAdvance(pPacket);
            SetModeView();
        }
    }
    #endregion

    /// <summary>
    /// Values double as array indices: 0 to 4 select the tab panels in m_allPanels, and 0 to 7
    /// select entries of m_allButtons. BT_Max (8) equals MAX_BUTTON_NUM, and the index offsets from
    /// BT_Max (5, 6 and 7) are derived from it, so adding or reordering values moves those indices.
    /// </summary>
    private enum Button_Type
    {
        BT_Strength,                // 强化
        BT_XiLian,                  // 洗练
        BT_MingKe,                  // 铭刻
        BT_Advance,                 // 进阶
        BT_ShengWu,                 // 圣物
        BT_Close,                   // 关闭
        BT_Left,                    // 向左角色切换
        BT_Right,                   // 向右角色切换
        BT_Max,
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The equipment window (equippanel): the pieces the chosen hero wears, a page of the bag
/// (equipment, or with bProp the other items), the role's gold and the bag's free places. A slot
/// picked (worn or in the bag) opens the item's information window, whose buttons put a bag piece
/// on, take a worn one off, use or sell. The network answers refresh it while it is open
/// (IcCommonUIManager.HeroEquipManage).
/// </summary>
public class IcHeroEquipManage : LorviVanPanelInfoManager
{
    /// <summary>
    /// Bag entries on one page.
    /// </summary>
    private const int PAGE_SIZE = 16;

    /// <summary>
    /// Where the slot of each equipment part (EEquipPart 0 to 8) goes; a copy of m_templateSlot is
    /// put in each.
    /// </summary>
    [SerializeField]
    private GameObject[] m_equipParents = new GameObject[(int)EEquipPart.EEP_ItemCount];
    [SerializeField]
    private GameObject m_templateSlot = null;
    [SerializeField]
    private GameObject m_bagGrid = null;
    /// <summary>
    /// A bag entry (IcEquipItem), copied for each item shown.
    /// </summary>
    [SerializeField]
    private GameObject m_templateItem = null;
    [SerializeField]
    private UILabel m_roleName = null;
    [SerializeField]
    private UILabel m_money = null;
    [SerializeField]
    private UILabel m_capacity = null;
    /// <summary>
    /// The page shown and the page count, e.g. "1/2".
    /// </summary>
    [SerializeField]
    private UILabel m_page = null;
    /// <summary>
    /// The tabs of the bag (equipment, other items), the page buttons and the close button.
    /// </summary>
    [SerializeField]
    private GameObject m_equipTab = null;
    [SerializeField]
    private GameObject m_propTab = null;
    [SerializeField]
    private GameObject m_prevButton = null;
    [SerializeField]
    private GameObject m_nextButton = null;
    [SerializeField]
    private GameObject m_closeButton = null;
    /// <summary>
    /// The information window of an owned item (prefab/equipiteminfo).
    /// </summary>
    [SerializeField]
    private GameObject m_itemInfo = null;

    private IcSlot[] m_equipSlots = new IcSlot[(int)EEquipPart.EEP_ItemCount];
    private IcRole m_role = null;
    private int m_iPage = 0;
    private bool m_bProp = false;

    void Awake()
    {
        for (int i = 0; i < m_equipParents.Length && i < m_equipSlots.Length; ++i)
        {
            GameObject go = CUtil.AddChild(m_equipParents[i], m_templateSlot);
            m_equipSlots[i] = go != null ? go.GetComponent<IcSlot>() : null;
        }
        SetClick(m_equipTab, OnEquipTab);
        SetClick(m_propTab, OnPropTab);
        SetClick(m_prevButton, OnPrevPage);
        SetClick(m_nextButton, OnNextPage);
        SetClick(m_closeButton, OnClose);
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
        }
    }

    private static void SetClick(GameObject go, UIEventListener.VoidDelegate onClick)
    {
        if (go != null)
        {
            UIEventListener.Get(go).onClick = onClick;
        }
    }

    void Start()
    {
        IcRole role = CGameWorld.GetUIDataManager().SelectRole;
        // Heroes wear the equipment: by default the first hero of the formation (as the city offers a
        // new piece to), else the fighting role.
        for (int i = 0; i < 3 && role == null; ++i)
        {
            role = CGameWorld.MainRole().GetZhenServant(i);
        }
        if (role == null)
        {
            role = CGameWorld.FightRole();
        }
        UpdateRoleInfo(role);
        ShowBackItem(0, false);
        UpdateMoney();
        UpdateBackCapacity();
    }

    /// <summary>
    /// Orders two equipment pieces by combat power: below 0 when a is the better one (a missing
    /// piece counts 0), so a piece is worth putting on when Compare(piece, worn) is below 0.
    /// </summary>
    public static int Compare(CIsObject a, CIsObject b)
    {
        int iPowerA = a == null ? 0 : a.GetZhanLi();
        int iPowerB = b == null ? 0 : b.GetZhanLi();
        return iPowerB - iPowerA;
    }

    /// <summary>
    /// Whether the piece is in the equipment bag (not worn): the information window then offers to
    /// put it on, use or combine it, and a worn one to take it off (IcEquipItemInfoUi.JudgeIsEquip).
    /// </summary>
    public bool IsEquipIn(CIsObject obj)
    {
        return obj != null && CGameWorld.MainRole().GetBackPack().QueryItemId((int)obj.m_oId) != null;
    }

    /// <summary>
    /// Shows the hero and the pieces it wears, one per part.
    /// </summary>
    public void UpdateRoleInfo(IcRole role)
    {
        m_role = role;
        if (m_roleName != null)
        {
            m_roleName.text = role == null ? string.Empty : role.GetName();
        }
        for (int i = 0; i < m_equipSlots.Length; ++i)
        {
            if (m_equipSlots[i] == null)
            {
                continue;
            }
            CIsObject worn = (role == null || role.GetEquipBox() == null) ? null : role.GetEquipBox().FindPetItemByPort((EEquipPart)i);
            m_equipSlots[i].ServedObj = worn;
            m_equipSlots[i].Index = i;
        }
    }

    /// <summary>
    /// Shows page (from 0) of the bag: the equipment, or with bProp the other items. A page past
    /// the last shows the last.
    /// </summary>
    public void ShowBackItem(int page, bool bProp)
    {
        m_bProp = bProp;
        List<CIsObject> items = GetBagItems(bProp);
        int maxPage = CUtil.GetMaxPage(items.Count, PAGE_SIZE);
        m_iPage = Mathf.Clamp(page, 0, maxPage - 1);
        if (m_page != null)
        {
            m_page.text = string.Format("{0}/{1}", m_iPage + 1, maxPage);
        }
        if (m_bagGrid == null || m_templateItem == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_bagGrid);
        int end = Mathf.Min(items.Count, (m_iPage + 1) * PAGE_SIZE);
        for (int i = m_iPage * PAGE_SIZE; i < end; ++i)
        {
            GameObject go = CUtil.AddChild(m_bagGrid, m_templateItem);
            // Named by place, so the grid keeps the order and each entry has a path of its own.
            go.name = string.Format("item{0:D2}", i - m_iPage * PAGE_SIZE);
            go.SetActive(true);
            IcEquipItem entry = go.GetComponent<IcEquipItem>();
            if (entry != null)
            {
                entry.UpdateItemInfo(m_role, items[i], false, bProp);
            }
        }
        UIGrid grid = m_bagGrid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// The count of an item changed (null: some item): the page shown, the free places and the gold
    /// (what it sold or used for) are drawn again, and the wait for the answer ends.
    /// </summary>
    public void RefreshItemBackNum(CIsObject obj)
    {
        ShowBackItem(m_iPage, m_bProp);
        UpdateBackCapacity();
        UpdateMoney();
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);
    }

    /// <summary>
    /// The item with this object id came or went (bRemove: it left the bag): drawn again as for a
    /// changed count, and the hero's pieces too when one left.
    /// </summary>
    public void UpdateBackItem(int iId, bool bRemove)
    {
        ShowBackItem(m_iPage, m_bProp);
        UpdateBackCapacity();
        UpdateMoney();
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);
        if (bRemove && m_role != null)
        {
            UpdateRoleInfo(m_role);
        }
    }

    /// <summary>
    /// Draws the bag again whatever changed, staying on the page shown.
    /// </summary>
    public void UpdateBackCompulsive()
    {
        ShowBackItem(m_iPage, m_bProp);
        UpdateBackCapacity();
    }

    /// <summary>
    /// Shows the bag's free places.
    /// </summary>
    public void UpdateBackCapacity()
    {
        if (m_capacity != null)
        {
            m_capacity.text = string.Format(Language.Get("FormatBagEmpty"), CGameWorld.MainRole().GetEmptyItemCount());
        }
    }

    public void UpdateMoney()
    {
        if (m_money != null)
        {
            m_money.text = CGameWorld.MainRole().GetSaveAttr((long)EAttributeIndex.Gold).ToString();
        }
    }

    /// <summary>
    /// The operate button of a piece: the shown hero puts a bag piece on, or takes off a piece it
    /// wears (refused when the bag has no free place). Nothing is asked for a piece it may not wear.
    /// </summary>
    public void UpdateItemByOperateClick(CIsObject obj)
    {
        if (obj == null || m_role == null)
        {
            return;
        }
        if (!IsEquipIn(obj))
        {
            EEquipPart ePart = m_role.GetItemUsePort(obj);
            if (ePart == EEquipPart.EEP_NULL)
            {
                return;
            }
            if (m_role.GetPetItem(ePart, true) == null)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                return;
            }
            m_role.GetPetItem(ePart, false);
            return;
        }
        CGameWorld.MainRole().GivePetItemNum = 0;
        if (m_role.GivePetItem(obj, true))
        {
            m_role.GivePetItem(obj, false);
        }
    }

    /// <summary>
    /// Waits for the answer to an item request sent from the window; when the wait ends without
    /// one, the bag is drawn again.
    /// </summary>
    public void BeginWait()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUseItem, new IcWaitConnect.EndWait(EndWait));
    }

    /// <summary>
    /// Debris were combined: the bag is drawn again and the wait ends.
    /// </summary>
    public void CompoundPanel()
    {
        UpdateBackCompulsive();
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);
    }

    private void EndWait()
    {
        UpdateBackCompulsive();
    }

    /// <summary>
    /// A slot was picked (a worn piece, a bag entry or its slot): the item's information window
    /// opens for it, in front of this window and part of it, so that the buttons which leave for
    /// another window (DeleteWindow("equippanel")) take it away too.
    /// </summary>
    private void OnSelectedSlot(GameObject go, object pObj)
    {
        CIsObject obj = pObj as CIsObject;
        if (obj == null || m_itemInfo == null)
        {
            return;
        }
        GameObject infoObj = CUtil.AddChild(gameObject, m_itemInfo);
        infoObj.transform.localPosition = new Vector3(0, 0, -500.0f);
        IcEquipItemInfoUi info = infoObj.GetComponent<IcEquipItemInfoUi>();
        if (info != null)
        {
            info.InitData(obj, m_role);
        }
    }

    private void OnEquipTab(GameObject go)
    {
        ShowBackItem(0, false);
    }

    private void OnPropTab(GameObject go)
    {
        ShowBackItem(0, true);
    }

    private void OnPrevPage(GameObject go)
    {
        ShowBackItem(m_iPage - 1, m_bProp);
    }

    private void OnNextPage(GameObject go)
    {
        ShowBackItem(m_iPage + 1, m_bProp);
    }

    private void OnClose(GameObject go)
    {
        ClosePanel(LorviVanDefine.EQUIP_PANEL);
    }

    /// <summary>
    /// The bag's equipment (bProp: its other items), by item kind, the best quality first.
    /// </summary>
    private List<CIsObject> GetBagItems(bool bProp)
    {
        List<CIsObject> items = new List<CIsObject>();
        CIsContainer bag = CGameWorld.MainRole().GetBackPack();
        if (bag == null)
        {
            return items;
        }
        foreach (EIsType eType in System.Enum.GetValues(typeof(EIsType)))
        {
            if (CItemDefine.IsEquipType(eType) == bProp)
            {
                continue;
            }
            items.AddRange(bag.GetItemByIsType(eType, true));
        }
        return items;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The equipment window (equippanel): the pieces the chosen hero wears, a page of the bag
/// (equipment, or with bProp the other items), the role's gold and the bag's free places. The
/// network answers refresh it while it is open (IcCommonUIManager.HeroEquipManage).
/// </summary>
public class IcHeroEquipManage : MonoBehaviour
{
    /// <summary>
    /// Bag entries on one page.
    /// </summary>
    private const int PAGE_SIZE = 16;

    /// <summary>
    /// One slot per equipment part (EEquipPart 0 to 8).
    /// </summary>
    [SerializeField]
    private IcSlot[] m_equipSlots = new IcSlot[(int)EEquipPart.EEP_ItemCount];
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

    private IcRole m_role = null;
    private int m_page = 0;
    private bool m_bProp = false;

    void Start()
    {
        IcRole role = CGameWorld.GetUIDataManager().SelectRole;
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
    /// Whether the shown hero wears the piece (it is not in the bag).
    /// </summary>
    public bool IsEquipIn(CIsObject obj)
    {
        if (obj == null || m_role == null || m_role.GetEquipBox() == null)
        {
            return false;
        }
        return m_role.GetEquipBox().FindPetItemById((int)obj.m_oId) != null;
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
        m_page = Mathf.Clamp(page, 0, maxPage - 1);
        if (m_bagGrid == null || m_templateItem == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_bagGrid);
        int end = Mathf.Min(items.Count, (m_page + 1) * PAGE_SIZE);
        for (int i = m_page * PAGE_SIZE; i < end; ++i)
        {
            GameObject go = CUtil.AddChild(m_bagGrid, m_templateItem);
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
    /// The count of an item changed (null: some item): the page shown is drawn again.
    /// </summary>
    public void RefreshItemBackNum(CIsObject obj)
    {
        ShowBackItem(m_page, m_bProp);
        UpdateBackCapacity();
    }

    /// <summary>
    /// The item with this object id came or went (bRemove: it left the bag).
    /// </summary>
    public void UpdateBackItem(int iId, bool bRemove)
    {
        ShowBackItem(m_page, m_bProp);
        UpdateBackCapacity();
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
        ShowBackItem(m_page, m_bProp);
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
    /// The operate button of a bag piece: the shown hero puts it on (a piece it already wears stays).
    /// </summary>
    public void UpdateItemByOperateClick(CIsObject obj)
    {
        if (obj == null || m_role == null || IsEquipIn(obj))
        {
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

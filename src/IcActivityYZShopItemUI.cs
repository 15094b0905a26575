using UnityEngine;

/// <summary>
/// One offer of a shop list (the operating activities' limited shop): the item's slot, name, price
/// and the number a player of the role's VIP level may buy. Clicking it opens the offer's detail
/// popup through the owning panel (IcOpActivityManager.OnSlotSelectedEvent), where it is bought.
/// </summary>
public class IcActivityYZShopItemUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_slotParent;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_price;
    [SerializeField]
    private UILabel m_buyLimit;
    [SerializeField]
    private GameObject m_button;

    private stVipShopData m_pData;
    private IcOpActivityManager m_parent;

    private void Awake()
    {
        if (m_button != null)
        {
            UIEventListener.Get(m_button).onClick = OnClickItem;
        }
    }

    /// <summary>
    /// Shows the offer pData, the index-th of its list, for the panel parent.
    /// </summary>
    public void SetInfo(stVipShopData pData, int index, IcOpActivityManager parent)
    {
        m_pData = pData;
        m_parent = parent;
        if (pData == null)
        {
            return;
        }

        CIsItem pItem = CGameWorld.GetItemManager().Search(pData.m_iItemId);
        CUtil.DeleteAllChildren(m_slotParent);
        if (pItem != null && m_slotParent != null && m_templateSlot != null)
        {
            IcSlot slot = CUtil.AddChild(m_slotParent, m_templateSlot).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = pItem;
                slot.Num = pData.m_iNum;
                slot.IsEnable = false;
            }
        }

        if (m_name != null)
        {
            m_name.text = (pItem != null) ? pItem.QualityName : pData.GetInfo();
        }
        if (m_price != null)
        {
            string moneyName = (pData.m_iMoneyType == EShopMoneyType.EShopMoneyType_RongYu) ? Language.Get("RongYu") : Language.Get("VIP_MONEY");
            m_price.text = string.Format("{0} {1}", pData.m_iNeedMoney, moneyName);
        }
        if (m_buyLimit != null)
        {
            m_buyLimit.text = string.Format(Language.Get("FormatBuyLimit"), pData.GetBuyNumMax(CGameWorld.MainRole().GetVipLv()));
        }
    }

    private void OnClickItem(GameObject go)
    {
        if (m_pData == null || m_parent == null)
        {
            return;
        }
        CIsItem pItem = CGameWorld.GetItemManager().Search(m_pData.m_iItemId);
        if (pItem != null)
        {
            m_parent.OnSlotSelectedEvent(pItem, EHeiShiType.EHS_HeiShi_XianGou, m_pData);
        }
    }
}

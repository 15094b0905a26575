using UnityEngine;

/// <summary>
/// One recommended piece in the equipment popup's recommendation part: the item's slot and name,
/// and a button that shows in the popup where the item comes from (IcEquipItemInfoUi.SetItemChuChu).
/// </summary>
public class IcEquipTuiJianItemUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_slotParent;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private GameObject m_chuChuButton;

    private IcEquipItemInfoUi m_parent;
    private CIsItem m_pItem;

    private void Awake()
    {
        if (m_chuChuButton != null)
        {
            UIEventListener.Get(m_chuChuButton).onClick = OnClickChuChu;
        }
    }

    /// <summary>
    /// Shows the item iItemId; an unknown id leaves the row empty.
    /// </summary>
    public void SetInfo(IcEquipItemInfoUi parent, int iItemId)
    {
        m_parent = parent;
        m_pItem = CGameWorld.GetItemManager().Search(iItemId);

        CUtil.DeleteAllChildren(m_slotParent);
        if (m_pItem == null)
        {
            if (m_name != null)
            {
                m_name.text = string.Empty;
            }
            return;
        }

        if (m_slotParent != null && m_templateSlot != null)
        {
            IcSlot slot = CUtil.AddChild(m_slotParent, m_templateSlot).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = m_pItem;
                slot.IsEnable = false;
            }
        }
        if (m_name != null)
        {
            m_name.text = m_pItem.QualityName;
        }
    }

    private void OnClickChuChu(GameObject go)
    {
        if (m_parent != null && m_pItem != null)
        {
            m_parent.SetItemChuChu(m_pItem);
        }
    }
}

using UnityEngine;

/// <summary>
/// Detail popup of a special item (EIS_TeShu, a box with fixed contents): its slot, name, the
/// number shown, and its description, whose parts (split by CItemDefine.SPLIT) are the contents, one
/// per line, then the text the bag shows for it (the last part).
/// </summary>
public class IcFixedBoxItemInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject m_slotParent;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_contents;
    [SerializeField]
    private UILabel m_desc;

    public void SetInfo(CIsItem pItem, int num)
    {
        CUtil.DeleteAllChildren(m_slotParent);
        if (pItem == null)
        {
            return;
        }
        if (m_slotParent != null && m_templateSlot != null)
        {
            IcSlot slot = CUtil.AddChild(m_slotParent, m_templateSlot).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = pItem;
                slot.Num = num;
                slot.IsEnable = false;
            }
        }
        if (m_name != null)
        {
            m_name.text = pItem.QualityName;
        }

        string[] parts = pItem.Description.Split(CItemDefine.SPLIT);
        if (m_desc != null)
        {
            m_desc.text = parts[parts.Length - 1];
        }
        if (m_contents != null)
        {
            m_contents.text = string.Join("\n", parts, 0, parts.Length - 1);
        }
    }
}

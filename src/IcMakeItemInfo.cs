/*
 * Shows one item entry with a quality-colored name, its ZhanLi value and a slot icon. InitData
 * stores the object, and a click passes that object to the shared item-selected callback.
 */
using UnityEngine;

public class IcMakeItemInfo : MonoBehaviour {

    [SerializeField]
    private UILabel m_ItemName;

    [SerializeField]
    private UILabel m_StrengLvl;

    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private GameObject m_slot;

    private CIsObject m_pItem;

    string Name
    {
        set
        {
            if (null != m_ItemName)
            {
                m_ItemName.text = value;
            }
        }
    }

    public string StrengLvl
    {
        set
        {
            if (null != m_StrengLvl)
            {
                m_StrengLvl.text = value;
            }
        }
    }

    public void InitData(CIsObject pItem)
    {
        if (pItem == null)
            return;

        m_pItem = pItem;
        EIsQuality quality = pItem.QueryItem().m_eQLvl;
        Name = CItemDefine.GetColorFormatByQuality(quality, pItem.Name);

        StrengLvl = string.Format("{0}：{1}", Language.Get("ZhanLi"), pItem.GetZhanLi());

        // The old slot is deleted first, so repeated InitData calls keep a single slot.
        CUtil.DeleteAllChildren(m_slot);
        GameObject obj = NGUITools.AddChild(m_slot, m_templateSlot);
        IcSlot itemSlot = obj.GetComponent<IcSlot>();
        if(null != itemSlot)
        {
            itemSlot.ServedObj = pItem;
        }
        
    }

    /// <summary>
    /// Does nothing until InitData has stored an object, or while no callback is registered.
    /// </summary>
    void OnClick()
    {
        if(m_pItem != null && IcCommonUIManager.Instance.OnItemSelected != null)
        {
            IcCommonUIManager.Instance.OnItemSelected(gameObject,m_pItem);
        }
    }

}

/*
 * Rebuilds the purchase-tier list: for each entry in the item manager's m_conBuyItems, in order,
 * one IcOpActivityConBuyItem is cloned from m_templateItem under m_allItems, and m_allItems'
 * UIGrid then repositions them.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcOpActivityConBuy : MonoBehaviour
{
    [SerializeField]
    private GameObject m_allItems;
    [SerializeField]
    private GameObject m_templateItem;

    private void Clear()
    {
        CUtil.DeleteAllChildren(this.m_allItems);
    }

    public void UpdateInfo()
    {
        this.Clear();
        List<stConBuyInfo> list = CGameWorld.GetItemManager().m_conBuyItems;
        for (int i = 0; i < list.Count; i++)
        {
            IcOpActivityConBuyItem item = CUtil.AddChild(this.m_allItems, this.m_templateItem).GetComponent<IcOpActivityConBuyItem>();
            if (null != item)
            {
                item.UpdateInfo(list[i]);
            }
        }
        this.m_allItems.GetComponent<UIGrid>().Reposition();
    }
}

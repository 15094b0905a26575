/*
 * Fills this panel's slots with the main role's soul items and tracks one selected item with a
 * count from 1 to 5. UpdateRole stores the role and builds the item list, and it must run before
 * any ClickItem call, since those calls read that list.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using System.Timers;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Security.Cryptography;
using Object = UnityEngine.Object;
using Newtonsoft.Json;
using scg = global::System.Collections.Generic;
using UnityEngine;

public class IcHeroSoulUi : MonoBehaviour {

    [SerializeField]
    private UILabel m_txtInfo;
    [SerializeField]
    private UILabel m_txtItemNum;
    [SerializeField]
    private UILabel m_txtRateNum;

    [SerializeField]
    private UISprite m_point;
    [SerializeField]
    private UISprite m_rate;

    private IcRole m_pNowRole;
    private CIsObject m_pNowItem;

    private List<CIsObject> m_oItemList;
    private sbyte m_iSelectNum = 1;

    public void UpdateRole(IcRole pRole)
    {
        if (pRole == null)
        {
            return;
        }
        m_pNowRole = pRole;
        UpdateAllSloct();
    }

    /// <summary>
    /// 更新item信息
    /// </summary>
    public void UpdateAllSloct()
    {
        //更新item info
        m_oItemList = null;
        // The list is rebuilt on each call, so the slots always mirror the backpack's current soul
        // items.
        m_oItemList = CGameWorld.MainRole().GetBackPack().GetItemBySoul();

        IcSlot[] pSlotArray = GetComponentsInChildren<IcSlot>();
        IcSlot pTmpSlot = null;
        for (int iIndex = 0; iIndex < pSlotArray.Length; iIndex++)
        {
            pTmpSlot = pSlotArray[iIndex];
            if (null == pTmpSlot)
            {
                continue;
            }

            // Slots take items by position. Slots beyond the list are emptied, and items beyond
            // the slot count get no slot.
            if ( iIndex < m_oItemList.Count)
            {
                pTmpSlot.ServedObj = m_oItemList[iIndex];
            }
            else
            {
                pTmpSlot.ServedObj = null ;
            }
        }
    }

    private void UpdateItem(CIsObject pItem)
    {
        if (pItem == null)
        {
            return;
        }
        this.m_pNowItem = pItem;
        // Choosing an item resets the count to 1.
        m_iSelectNum = 1;
        m_txtItemNum.text = m_iSelectNum.ToString();
        m_txtInfo.text = string.Format("{0} {1}", IcColorDB.GetColorFormatStr(IcColorDB.blue, m_pNowItem.Name), m_pNowItem.QueryItem().Description);
    }

    /// <summary>
    /// ClickLeft and ClickRight keep the count between 1 and 5 and do nothing until an item is
    /// chosen.
    /// </summary>
    private void ClickLeft()
    {
        if (this.m_pNowItem == null)
        {
            return;
        }
        if (m_iSelectNum <= 1)
        {
            return;
        }
        m_iSelectNum--;
        m_txtItemNum.text = m_iSelectNum.ToString();
    }
    private void ClickRight()
    {
        if (this.m_pNowItem == null)
        {
            return;
        }
        if (m_iSelectNum >= 5)
        {
            return;
        }
        m_iSelectNum++;
        m_txtItemNum.text = m_iSelectNum.ToString();
    }

    /// <summary>
    /// These handlers serve the five item buttons, and each one maps to the same index in the soul
    /// list.
    /// </summary>
    private void ClickItem0()
    {
        ClickItem(0);
    }
    private void ClickItem1()
    {
        ClickItem(1);
    }
    private void ClickItem2()
    {
        ClickItem(2);
    }
    private void ClickItem3()
    {
        ClickItem(3);
    }
    private void ClickItem4()
    {
        ClickItem(4);
    }
    private void ClickItem( int iIndex)
    {
        // Indexes past the end of the list, such as a button with no item behind it, are ignored.
        if (iIndex < 0 || iIndex >= m_oItemList.Count)
        {
            return;
        }
        UpdateItem(m_oItemList[iIndex]);
    }

    private void ClickXiShou()
    {
        // Returns at once unless both a selected item and a role are set.
        if (m_pNowItem == null || m_pNowRole == null)
        {
            return;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sells or breaks down several pieces of equipment at once. The sell tab lists the bag's sellable
/// equipment, the break-down tab the equipment that can be broken down; clicking a line checks or unchecks it,
/// and the OK button sends all checked pieces in one item operation packet. The server's answer
/// (r2c_shop_item 2 or 3) calls SetItemsDone, which lists the bag again.
/// </summary>
public class IcEquipSellOrFenJieUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_items;
    /// <summary>
    /// A line: a checkbox (UICheckbox) with the piece's slot (IcSlot) below it.
    /// </summary>
    [SerializeField]
    private GameObject m_templateItem;
    /// <summary>
    /// The sell money of the checked pieces, or on the break-down tab how many are checked.
    /// </summary>
    [SerializeField]
    private UILabel m_totalLabel;
    [SerializeField]
    private GameObject m_sellButton;
    [SerializeField]
    private GameObject m_fenJieButton;
    [SerializeField]
    private GameObject m_okButton;
    [SerializeField]
    private GameObject m_closeButton;

    /// <summary>
    /// The item operation the OK button sends: EPO_Sell or EPO_Decompose.
    /// </summary>
    private EPutOutResult m_eMode = EPutOutResult.EPO_Sell;
    private List<CIsObject> m_selected = new List<CIsObject>();

    private void Awake()
    {
        if (m_sellButton != null)
        {
            UIEventListener.Get(m_sellButton).onClick = OnClickSellTab;
        }
        if (m_fenJieButton != null)
        {
            UIEventListener.Get(m_fenJieButton).onClick = OnClickFenJieTab;
        }
        if (m_okButton != null)
        {
            UIEventListener.Get(m_okButton).onClick = OnClickOK;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    private void Start()
    {
        UpdateItems();
    }

    /// <summary>
    /// The pieces were sold or broken down: the selection is cleared and the bag listed again.
    /// </summary>
    public void SetItemsDone()
    {
        UpdateItems();
    }

    private void OnClickSellTab(GameObject go)
    {
        m_eMode = EPutOutResult.EPO_Sell;
        UpdateItems();
    }

    private void OnClickFenJieTab(GameObject go)
    {
        m_eMode = EPutOutResult.EPO_Decompose;
        UpdateItems();
    }

    /// <summary>
    /// Lists the bag's equipment (debris excluded) that the current tab's operation accepts, best
    /// quality first, with nothing checked.
    /// </summary>
    private void UpdateItems()
    {
        CUtil.DeleteAllChildren(m_items);
        m_selected.Clear();

        if (m_items != null && m_templateItem != null)
        {
            CIsContainer pBack = CGameWorld.MainRole().GetBackPack();
            for (EIsType eType = EIsType.EIS_Weapon; eType <= EIsType.EIS_ZS_Necklace; ++eType)
            {
                if (!CItemDefine.IsEquipType(eType))
                {
                    continue;
                }
                foreach (CIsObject pObj in pBack.GetItemByIsType(eType, true))
                {
                    CIsItem pItem = pObj.QueryItem();
                    bool bAccept = (m_eMode == EPutOutResult.EPO_Sell) ? pItem.IsSell() : pItem.IsDecompose();
                    if (bAccept)
                    {
                        AddLine(pObj);
                    }
                }
            }

            UIGrid grid = m_items.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }

        UpdateTotal();
    }

    private void AddLine(CIsObject pObj)
    {
        GameObject go = CUtil.AddChild(m_items, m_templateItem);
        IcSlot slot = go.GetComponentInChildren<IcSlot>();
        if (slot != null)
        {
            slot.ServedObj = pObj;
            slot.IsEnable = false;
        }
        // A click toggles the line's checkbox, which reports the new state here.
        UICheckbox check = go.GetComponent<UICheckbox>();
        if (check != null)
        {
            check.startsChecked = false;
            check.onStateChange = delegate(bool bChecked) { OnLineChecked(check, pObj, bChecked); };
        }
    }

    private void OnLineChecked(UICheckbox check, CIsObject pObj, bool bChecked)
    {
        if (bChecked)
        {
            if (m_selected.Contains(pObj))
            {
                return;
            }
            // The packet carries the count in one signed byte.
            if (m_selected.Count >= sbyte.MaxValue)
            {
                check.isChecked = false;
                return;
            }
            m_selected.Add(pObj);
        }
        else
        {
            m_selected.Remove(pObj);
        }
        UpdateTotal();
    }

    private void UpdateTotal()
    {
        if (m_totalLabel == null)
        {
            return;
        }
        if (m_eMode == EPutOutResult.EPO_Sell)
        {
            int iMoney = 0;
            foreach (CIsObject pObj in m_selected)
            {
                iMoney += pObj.GetPrice();
            }
            m_totalLabel.text = string.Format(Language.Get("FormatSellMoney"), iMoney);
        }
        else
        {
            m_totalLabel.text = string.Format(Language.Get("FormatFenJieNum"), m_selected.Count);
        }
    }

    /// <summary>
    /// Packet: short ECommandID.CMD_LUA2GAME_ITEMOPERATION, int 0, sbyte operation (EPutOutResult),
    /// sbyte count, then count x int object id; the single-piece form of IcEquipItemInfoUi with
    /// several ids.
    /// </summary>
    private void OnClickOK(GameObject go)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (m_selected.Count < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextSelectEquip"));
            return;
        }

        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null == pNet)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        if (null == pPacket)
        {
            return;
        }
        pPacket.WriteShort((short)ECommandID.CMD_LUA2GAME_ITEMOPERATION);
        pPacket.WriteInt(0);
        pPacket.WriteByte((sbyte)m_eMode);
        pPacket.WriteByte((sbyte)m_selected.Count);
        foreach (CIsObject pObj in m_selected)
        {
            pPacket.WriteInt((int)pObj.m_oId);
        }
        if (pNet.Send(pPacket) && IcCommonUIManager.Instance.HeroEquipManage)
        {
            IcCommonUIManager.Instance.HeroEquipManage.BeginWait();
        }
    }

    private void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}

/*
 * Shows one collect-and-exchange offer: up to four required items with have/need counts from the
 * main role's pack, the item given in return, and an exchange button that works only when every
 * requirement is met. SetInfo stores the offer and sets the button's sprites and collider from
 * IsReachCondition. It then rebuilds the requirement slots and puts the reward slot on the button
 * itself. The click handler is added in Start and removed in OnDestroy. A click re-checks the
 * requirements before sending the offer's iIndex to the map server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcOpActivityCollectingItem : MonoBehaviour
{
    [SerializeField]
    private UIAtlas m_opActivityUI;
    private stCollExchangeInfo m_colInfo;
    [SerializeField]
    private GameObject m_exchangeButton;
    [SerializeField]
    private GameObject m_slotParent;
    [SerializeField]
    private GameObject m_slotPrefab;

    private void CacheAtlas()
    {
        if (this.m_opActivityUI != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(this.m_opActivityUI);
        }
    }

    /// <summary>
    /// Write-only switch for the exchange button's BoxCollider, which decides whether the button
    /// receives clicks; a missing button is ignored.
    /// </summary>
    private bool ExchangeCollider
    {
        set
        {
            if (this.m_exchangeButton != null)
            {
                this.m_exchangeButton.GetComponent<BoxCollider>().enabled = value;
            }
        }
    }

    private void InitButtons()
    {
        if (this.m_exchangeButton != null)
        {
            UIEventListener listener = UIEventListener.Get(this.m_exchangeButton);
            // Delegate.Combine adds to any handlers already attached instead of replacing them.
            listener.onClick = (UIEventListener.VoidDelegate) Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(this.TriggerExchangeButton));
        }
    }

    /// <summary>
    /// Reads the first four entries of itemInfos, so the array must hold at least four. An entry
    /// with item id 0 is skipped, so an offer whose ids are all 0 counts as met; needing 5 of an
    /// item while holding 3 returns false.
    /// </summary>
    private bool IsReachCondition()
    {
        for (int i = 0; i < 4; i++)
        {
            stItemInfo info = this.m_colInfo.itemInfos[i];
            int m_iItemId = info.m_iItemId;
            int m_iItemNum = info.m_iItemNum;
            if (m_iItemId != 0)
            {
                int haveNum = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(m_iItemId);
                if (haveNum < m_iItemNum)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private void OnDestroy()
    {
        if (this.m_exchangeButton != null)
        {
            UIEventListener listener = UIEventListener.Get(this.m_exchangeButton);
            // Delegate.Remove matches by target and method, so this new delegate removes the one
            // InitButtons added.
            listener.onClick = (UIEventListener.VoidDelegate) Delegate.Remove(listener.onClick, new UIEventListener.VoidDelegate(this.TriggerExchangeButton));
        }
    }

    /// <summary>
    /// A null pInfo still clears the stored offer, which makes an exchange click do nothing, but
    /// leaves the existing slots and button state untouched.
    /// </summary>
    public void SetInfo(stCollExchangeInfo pInfo)
    {
        this.CacheAtlas();
        this.m_colInfo = pInfo;
        // Button state is set before the slot checks below, so IsReachCondition runs against the
        // new info first.
        if (pInfo != null)
        {
            this.SetColliderAtlas();
            // The button state is already applied when a missing slot parent, prefab or button
            // ends the method here.
            if ((this.m_slotParent == null) || ((this.m_slotPrefab == null) || (this.m_exchangeButton == null)))
            {
                return;
            }
            CUtil.DeleteAllChildren(this.m_slotParent);
            // Starts at -1 and rises only for items the item manager finds, so the first shown
            // slot sits at x = 0, the next at -100, and unknown items leave no gap.
            int index = -1;
            CItemManager itemManager = CGameWorld.GetItemManager();
            for (int i = 0; i < 4; i++)
            {
                stItemInfo info = this.m_colInfo.itemInfos[i];
                int m_iItemId = info.m_iItemId;
                int m_iItemNum = info.m_iItemNum;
                if (m_iItemId != 0)
                {
                    CIsItem needItem = itemManager.Search(m_iItemId);
                    if (needItem != null)
                    {
                        index++;
                        GameObject slotObj = CUtil.AddChild(this.m_slotParent, this.m_slotPrefab);
                        if (slotObj != null)
                        {
                            slotObj.transform.localPosition = new Vector3((float) (-index * 100), 0f, 0f);
                            IcSlot slot = slotObj.GetComponent<IcSlot>();
                            if (slot != null)
                            {
                                slot.ServedObj = needItem;
                                int haveNum = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(m_iItemId);
                                // The count is green once the pack holds at least the needed
                                // number, as in 3/2, and red below it, as in 1/2.
                                string color = (haveNum >= m_iItemNum) ? "[00ff00]" : "[ff0000]";
                                slot.NumStr = string.Format("{0}{1}/{2}", color, haveNum, m_iItemNum);
                            }
                        }
                    }
                }
            }
            int iGiveItemId = this.m_colInfo.iGiveItemId;
            CIsItem item = null;
            item = itemManager.Search(iGiveItemId);
            if (item != null)
            {
                // The reward slot is parented to the exchange button and gets no count text.
                GameObject rewardSlotObj = CUtil.AddChild(this.m_exchangeButton, this.m_slotPrefab);
                if (rewardSlotObj != null)
                {
                    rewardSlotObj.transform.localPosition = new Vector3(-3f, 3f, 0f);
                    IcSlot rewardSlot = rewardSlotObj.GetComponent<IcSlot>();
                    if (rewardSlot != null)
                    {
                        rewardSlot.ServedObj = item;
                    }
                }
            }
        }
    }

    private void SetColliderAtlas()
    {
        if (this.m_exchangeButton != null)
        {
            if (!this.IsReachCondition())
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(this.m_exchangeButton, true);
                this.ExchangeCollider = false;
            }
            else
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(this.m_exchangeButton, false);
                this.ExchangeCollider = true;
            }
        }
    }

    private void Start()
    {
        this.InitButtons();
    }

    private void TriggerExchangeButton(GameObject go)
    {
        if (this.m_colInfo != null)
        {
            if (!this.IsReachCondition())
            {
                IcMessageQueue.PushMessage(Language.Get("TextCanNotExchange"));
            }
            else
            {
                CNet mapNet = CGameWorld.GetApp().MapNet;
                if (mapNet != null)
                {
                    CG_CmdPacket packet = mapNet.BeginWrite();
                    // No wait state is started after this request.
                    packet.WriteShort(0x3ee);
                    packet.WriteByte(0x5a);
                    packet.WriteInt(this.m_colInfo.iIndex);
                    mapNet.Send(packet);
                }
            }
        }
    }
}

/*
 * One VIP package row. UpdateData stores the level and fills the name, condition, price and up to
 * four reward slots from the package config. It disables the button once IsVipAward reports the
 * package, and UpdateOnReceive redraws with the stored level. A click checks VIP level, VIP money
 * and bag space, then asks for confirmation. On OK, SendPurchase writes the request on the map
 * connection and starts an EWaitTypeVipLiBao wait.
 */
using UnityEngine;

public class IcVipLibaoItem : MonoBehaviour
{
    [SerializeField]
    GameObject m_buttonGo;

    [SerializeField]
    UIButton   m_button;

    [SerializeField]
    GameObject m_templateSlot;

    [SerializeField]
    GameObject m_items;

    [SerializeField]
    UILabel    m_LibaoName;

    [SerializeField]
    UILabel m_conditon;

    [SerializeField]
    UILabel m_pricelbl;
    
    /// <summary>
    /// Set only by UpdateData; the click and the send both read it, so UpdateData must run first,
    /// otherwise it stays 0.
    /// </summary>
    public int vipLevel
    {
        get;
        set;
    }

    void Awake()
    {
        if (m_buttonGo != null)
        {
            // Plain assignment replaces any other click handler on the button.
            UIEventListener.Get(m_buttonGo).onClick = OnClickPurchase;
        }
    }

    void OnClickPurchase(GameObject go)
    {
        // If the level has no package, a click does nothing.
        stVipLvlPkg pVipPkgInfo = CGameWorld.GetItemManager().GetVipLvlPkg(vipLevel);

        if(pVipPkgInfo != null)
        {
            // Checks run in order, and the first one that fails shows its message and stops: VIP
            // level below m_iNeedLvl, then VIP money below the price, then bag space.
            if(CGameWorld.MainRole().GetVipLv()<pVipPkgInfo.m_iNeedLvl)
            {
                IcMessageQueue.PushMessage(Language.Get("EToClientMsg_16"));
                return;
            }

            if( CGameWorld.MainRole().GetVipMoney() < pVipPkgInfo.m_currentPrice)
            {
                IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
                return;
            }

            //背包空间是否足够
            int itemCount = pVipPkgInfo.GetItemTypeCount(-1);

            // The free-slot count comes from GetItemTypeCount(-1). For example, needing 3 with 2
            // empty shows the full-bag notice and stops.
            if(CGameWorld.MainRole().GetEmptyItemCount() < itemCount)
            {
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "chargepanel", EMaterialDefault.EMD_Back);
                }
                return;
            }

            string msg = string.Format(Language.Get("VipPkgPurchase"),pVipPkgInfo.m_currentPrice,vipLevel);

            // SendPurchase runs only on OK; Cancel has a null callback, so nothing is sent.
            IcMessageBox.ShowMessage(msg, Language.Get("OK"), Language.Get("Cancel"), SendPurchase, null);
        }
    }

    void SendPurchase(params object[] ps)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;

        if(pNet != null)
        {
            CG_CmdPacket sendPkt = pNet.BeginWrite();
            if (sendPkt != null)
            {
                sendPkt.WriteShort(1009);//协议号
                sendPkt.WriteByte(56);  //功能码

                // The level is narrowed to sbyte before writing.
                sendPkt.WriteByte((sbyte)(vipLevel)); //vip等级角标
            }

            // The wait starts only when Send returns true.
            if (pNet.Send(sendPkt))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeVipLiBao);
            }
        }
    }

    public void UpdateOnReceive()
    {
        UpdateData(vipLevel);
    }

    public void UpdateData(int iVipLvl)
    {
        // Stored before the lookup, so UpdateOnReceive reuses it even when no package exists.
        vipLevel = iVipLvl;
        stVipLvlPkg pVipPkgInfo = CGameWorld.GetItemManager().GetVipLvlPkg(iVipLvl);
        if (pVipPkgInfo != null)
        {
            int iItemType = 0;
            int iValue = 0;

            int nCount = 0;
            GameObject goSlot = null;
            IcSlot slot = null;

            CUtil.DeleteAllChildren(m_items);
            m_LibaoName.text = string.Format(Language.Get("TextVipLibao"), (iVipLvl));//活动                    

            stVipLevel temp = CGameWorld.GetItemManager().GetVipPower(iVipLvl);

            // This condition text uses the VIP power entry's m_iNeedLevel, while the click check
            // uses the package's m_iNeedLvl.
            m_conditon.text =  string.Format(Language.Get("TextVipCondition"),temp.m_iNeedLevel);//玩家vip需求可以购买该礼包

            // The price is appended directly after the localized TextShopPrice string.
            m_pricelbl.text = Language.Get("TextShopPrice") + pVipPkgInfo.m_currentPrice;

            // Up to four items; a new slot is made whenever the previous one is shown, so
            // after a failure the hidden slot is reused by the next item.
            for (int k = 0; k < 4; k++)
            {
                iItemType = pVipPkgInfo.m_iItemType[k];
                iValue = pVipPkgInfo.m_iItemValue[k];
                if (goSlot == null || goSlot.activeSelf)
                {
                    goSlot = CUtil.AddChild(m_items, m_templateSlot);
                    if (null != goSlot)
                    {
                        // Slots are spaced 110 units apart from x = 86, for example the third shown
                        // slot at x = 306.
                        goSlot.transform.localPosition = new Vector3(86 + nCount * 110, -86, 0);
                        slot = goSlot.GetComponent<IcSlot>();
                    }
                }

                slot.SetFont(20, UILabel.Effect.Outline);

                //装备UI
                if (slot.SetAwardSlot((EAwardType)iItemType, iValue))
                {
                    // Reactivation is needed because a reused slot may have been hidden by the
                    // previous item's failure.
                    goSlot.SetActive(true);
                    ++nCount;
                }
                else
                {
                    goSlot.SetActive(false);
                }
            }

            IcPlayer pPlayer = CGameWorld.MainRole();
            if (pPlayer != null)
            {


                bool bCheck = pPlayer.IsVipAward(iVipLvl);

                if (m_button != null)
                {
                    // The button is disabled once IsVipAward is true, and only another UpdateData
                    // changes it back.
                    m_button.isEnabled = !bCheck;   //是否按下状态
                }
            }
        }
    }
}

/*
 * Shows one purchase tier (m_iCeng) with its prices and award slots, and buys it with VIP money
 * when clicked. Whether a tier is bought comes from the main-role save-state flag 0x100 << (tier -
 * 1), and a tier above 1 can be bought only after the tier below. UpdateInfo resets and redraws
 * the row; ClickBuy repeats the checks before asking the main role to send the purchase.
 */
using UnityEngine;

public class IcOpActivityConBuyItem : MonoBehaviour
{
    [SerializeField]
    private UIButton m_buttonBuy;
    [SerializeField]
    private UILabel m_labelCeng;
    [SerializeField]
    private UILabel m_labelNowPrise;
    [SerializeField]
    private UILabel m_labelOldPrise;
    [SerializeField]
    private UISprite m_spriteIsBuy;
    [SerializeField]
    private GameObject m_allItems;
    [SerializeField]
    private GameObject m_templateSlot;
    private stConBuyInfo m_nowInfo;

    private void Start()
    {
        UIEventListener.Get(this.m_buttonBuy.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickBuy);
    }

    /// <summary>
    /// Leaves neither the bought mark nor the buy button shown, so UpdateInfo can turn on exactly
    /// one of them.
    /// </summary>
    private void Clear()
    {
        this.m_nowInfo = null;
        this.m_spriteIsBuy.enabled = false;
        this.m_buttonBuy.gameObject.SetActive(false);
        CUtil.DeleteAllChildren(this.m_allItems);
    }

    private void ClickBuy(GameObject go)
    {
        if (this.m_nowInfo != null)
        {
            if (CGameWorld.MainRole().GetVipMoney() < this.m_nowInfo.m_iNowPrise)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
            }
            else
            {
                // Tier 1 maps to flag 0x100 and tier 3 to 0x400; a set flag means the tier is
                // already bought.
                int boughtState = 0x100 << (this.m_nowInfo.m_iCeng - 1);
                if (CGameWorld.MainRole().IsSaveState((ESaveAttrStateType) boughtState))
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsAlreadyGet);
                }
                else
                {
                    // Tier 3 also needs flag 0x200, the tier-2 flag, to be set; otherwise the
                    // earlier-package message is shown and nothing is sent.
                    if (this.m_nowInfo.m_iCeng > 1)
                    {
                        boughtState = 0x100 << (this.m_nowInfo.m_iCeng - 2);
                        if (!CGameWorld.MainRole().IsSaveState((ESaveAttrStateType) boughtState))
                        {
                            Language.ShowToClientMsg(EToClientMsg.Msg_Err_ForntLiBao);
                            return;
                        }
                    }
                    // The wait state starts only when SendBuyLianGouGift returns true.
                    if (CGameWorld.MainRole().SendBuyLianGouGift(this.m_nowInfo.m_iCeng))
                    {
                        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity, null);
                    }
                }
            }
        }
    }

    public void UpdateInfo(stConBuyInfo pInfo)
    {
        this.Clear();
        if (pInfo == null)
        {
            return;
        }
        this.m_nowInfo = pInfo;
        this.m_labelCeng.text = string.Format("连购[00ff00]{0}[-]层礼包", pInfo.m_iCeng);
        this.m_labelOldPrise.text = string.Format("原价{0}", pInfo.m_iOldPrise);
        this.m_labelNowPrise.text = string.Format("现价{0}", pInfo.m_iNowPrise);
        for (int i = 0; i < pInfo.m_awardItems.Count; i++)
        {
            // Award entries with a zero id or a zero count get no slot.
            if ((pInfo.m_awardItems[i].m_iItemId != 0) && (pInfo.m_awardItems[i].m_iItemNum != 0))
            {
                GameObject slotObj = CUtil.AddChild(this.m_allItems, this.m_templateSlot);
                if (null != slotObj)
                {
                    IcSlot slot = slotObj.GetComponent<IcSlot>();
                    if (null != slot)
                    {
                        slot.SetAwardSlot((EAwardType) pInfo.m_awardItems[i].m_iItemId, pInfo.m_awardItems[i].m_iItemNum, true);
                    }
                }
            }
        }
        this.m_allItems.GetComponent<UIGrid>().Reposition();
        int boughtState = 0x100 << (pInfo.m_iCeng - 1);
        if (CGameWorld.MainRole().IsSaveState((ESaveAttrStateType) boughtState))
        {
            this.m_spriteIsBuy.enabled = true;
        }
        else
        {
            this.m_buttonBuy.gameObject.SetActive(true);
        }
        // For tiers above 1 the buy button is enabled only when the tier below is bought; tier 1
        // leaves isEnabled as it was.
        if (pInfo.m_iCeng > 1)
        {
            boughtState = 0x100 << (pInfo.m_iCeng - 2);
            this.m_buttonBuy.isEnabled = CGameWorld.MainRole().IsSaveState((ESaveAttrStateType) boughtState);
        }
    }
}

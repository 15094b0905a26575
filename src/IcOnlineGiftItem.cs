/*
 * Renders one row of the online-gift list for the gift at giftIndex: its required minutes, up to
 * three award slots, and a claim button whose state depends on where this gift stands against
 * IcOpActivityData.onlineGiftIndex. UpdateData stores the index, builds the row and sets the
 * button. UpdateOnReceive re-evaluates the button for the stored index. A click runs the order,
 * time and bag-space checks before SendGetAward sends the claim and starts the online-gift wait
 * state.
 */
using UnityEngine;

public class IcOnlineGiftItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_buttonGo;
    [SerializeField]
    private UILabel btnText;
    [SerializeField]
    private UIButton m_button;
    [SerializeField]
    private UISprite m_finish;
    [SerializeField]
    private UISprite m_giftPkg;
    [SerializeField]
    private GameObject m_items;
    [SerializeField]
    private UILabel needTimelbl;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject effecttake;

    private void Awake()
    {
        if (this.m_buttonGo != null)
        {
            // Assignment replaces any click handler already on the button rather than adding one.
            UIEventListener.Get(this.m_buttonGo).onClick = new UIEventListener.VoidDelegate(this.OnClickGetAward);
        }
    }

    /// <summary>
    /// Three states. A gift before the current index is finished: button and effect hidden, finish
    /// sprite shown. The current gift whose elapsed time has reached iNeedTime gets an enabled
    /// button, white text and the take effect. Every other gift, later ones and the current one
    /// still waiting, shows a disabled gray button without the effect.
    /// </summary>
    private void CheckAwardOK(int index)
    {
        if (index < IcOpActivityData.onlineGiftIndex)
        {
            if (this.m_buttonGo != null)
            {
                this.m_buttonGo.SetActive(false);
                // effecttake is touched only inside the m_buttonGo check, so the two must be
                // assigned together.
                this.effecttake.SetActive(false);
            }
            if (this.m_finish != null)
            {
                this.m_finish.enabled = true;
            }
        }
        else
        {
            bool isEnabled = false;
            if (index == IcOpActivityData.onlineGiftIndex)
            {
                stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(index);
                if (onlineGift != null)
                {
                    int passed = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
                    if (passed >= onlineGift.iNeedTime)
                    {
                        isEnabled = true;
                    }
                }
            }
            if (this.m_buttonGo != null)
            {
                this.m_buttonGo.SetActive(true);
                if (this.m_button != null)
                {
                    this.m_button.isEnabled = isEnabled;
                }
                this.btnText.color = !isEnabled ? IcColorDB.gray : IcColorDB.white;
                this.effecttake.SetActive(isEnabled);
            }
            if (this.m_finish != null)
            {
                this.m_finish.enabled = false;
            }
        }
    }

    private void OnClickGetAward(GameObject go)
    {
        // Only the current gift may be claimed; any other index gets the sequence message, whether
        // it is finished or still ahead.
        if (IcOpActivityData.onlineGiftIndex != this.giftIndex)
        {
            IcMessageQueue.PushMessage(Language.Get("OnlineGift_Sequence"));
        }
        else
        {
            stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(this.giftIndex);
            if (onlineGift != null)
            {
                int passed = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
                if (passed < onlineGift.iNeedTime)
                {
                    IcMessageQueue.PushMessage(Language.Get("OnlineGift_TimeLimit"));
                }
                else
                {
                    int itemTypeCount = onlineGift.GetItemTypeCount(-1);
                    // The bag needs at least as many empty slots as the gift's item type count;
                    // for example, 2 empty slots against 3 types shows the full-bag text and sends
                    // nothing.
                    if (CGameWorld.MainRole().GetEmptyItemCount() < itemTypeCount)
                    {
                        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                        {
                            IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "opActivity", EMaterialDefault.EMD_Back);
                        }
                    }
                    else
                    {
                        this.SendGetAward();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The packet carries no gift index, so the checks in OnClickGetAward are what tie the request
    /// to this row.
    /// </summary>
    private void SendGetAward()
    {
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet != null)
        {
            CG_CmdPacket packet = mapNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(0x406);
                packet.WriteByte((sbyte)(-61));
            }
            if (mapNet.Send(packet))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeOnlineGift, null);
            }
        }
    }

    private void SetMinute(int minute)
    {
        Vector3 iconPos = Vector3.zero;
        this.needTimelbl.text = string.Format(Language.Get("TextOnlineGift"), minute);
        // The icon position is always (10, 0, 0) relative to its parent, whatever the minute
        // value.
        iconPos.x += 10f;
        if (this.m_giftPkg != null)
        {
            this.m_giftPkg.cachedTransform.localPosition = iconPos;
        }
    }

    public void UpdateData(int index)
    {
        this.giftIndex = index;
        stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(index);
        if (onlineGift != null)
        {
            int awardId = 0;
            int awardNum = 0;
            int count = 0;
            GameObject slotObj = null;
            IcSlot slot = null;
            CUtil.DeleteAllChildren(this.m_items);
            // Integer division drops leftover seconds, so an iNeedTime of 150 shows as 2 minutes.
            int minutes = onlineGift.iNeedTime / 60;
            this.SetMinute(minutes);
            for (int j = 0; j < 3; j++)
            {
                awardId = onlineGift.iAwardId[j];
                awardNum = onlineGift.iAwardNum[j];
                // The hidden slot of a rejected award is reused for the next award, and count
                // rises only for shown slots, so positions have no gaps.
                if (slotObj == null || slotObj.activeSelf)
                {
                    slotObj = CUtil.AddChild(this.m_items, this.m_templateSlot);
                    if (null != slotObj)
                    {
                        // Shown slots sit at x = 100, 220 and 340 on a row at y = -78.
                        slotObj.transform.localPosition = new Vector3((float) (100 + (count * 120)), -78f, 0f);
                        slot = slotObj.GetComponent<IcSlot>();
                        slot.ShowName(false);
                    }
                }
                slot.SetFont(20f, UILabel.Effect.Outline);
                if (slot.SetAwardSlot((EAwardType) awardId, awardNum, true))
                {
                    slotObj.SetActive(true);
                    count++;
                }
                else
                {
                    slotObj.SetActive(false);
                }
            }
            this.CheckAwardOK(index);
        }
    }

    public void UpdateOnReceive()
    {
        this.CheckAwardOK(this.giftIndex);
    }

    public int giftIndex { get; set; }
}

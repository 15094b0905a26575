using UnityEngine;

/// <summary>
/// One tier of today's spending rewards: the gems to spend, the tier's awards and a claim button.
/// The daily twin of Ic7DayConsumeAwardItem: today's total is the player var
/// EPS_TodayConsumeAccumVip, and tier n is claimed when bit 1 &lt;&lt; n of EPS_TodayConsumeAwardGet
/// is set.
/// </summary>
public class IcDailyConsumeAwardItem : MonoBehaviour
{
    [SerializeField]
    UILabel m_needConsume;

    [SerializeField]
    GameObject m_buttonGo;

    [SerializeField]
    UIButton m_button;

    [SerializeField]
    GameObject m_templateSlot;

    [SerializeField]
    GameObject m_items;

    [SerializeField]
    UISprite m_finish;

    /// <summary>
    /// The tier index in CItemManager's day consume table, the index the claim request carries.
    /// </summary>
    int m_iIndex = -1;

    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    int GetAccumConsume()
    {
        return CGameWorld.MainRole().GetPlayerVar((sbyte)ePropertyString.EPS_TodayConsumeAccumVip);
    }

    bool HasGotAward()
    {
        return (CGameWorld.MainRole().GetPlayerVar((sbyte)ePropertyString.EPS_TodayConsumeAwardGet) & (1 << m_iIndex)) != 0;
    }

    void OnClickGetAward(GameObject go)
    {
        if (HasGotAward())
        {
            IcMessageQueue.PushMessage(Language.Get("DailyConsumeAward_HasGot"));
            return;
        }
        stConsumeAwardData award = CGameWorld.GetItemManager().GetDayConsumeData(m_iIndex);
        if (award == null)
        {
            return;
        }

        int accum = GetAccumConsume();
        if (accum < award.iNeedConsumeVipMoney)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("DailyConsumeAward_Limit"), accum, award.iNeedConsumeVipMoney));
            return;
        }

        // The bag must have as many empty cells as the tier has item kinds.
        if (CGameWorld.MainRole().GetEmptyItemCount() < award.GetItemTypeCount(-1))
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "opActivity", EMaterialDefault.EMD_Back);
            }
            return;
        }

        SendGetAward();
    }

    /// <summary>
    /// Packet: short 1030 (city event), sbyte ERE_GET_DAYCONSUME_AWARD, sbyte tier index; the
    /// server answers with r2c_even ERE_GET_DAYCONSUME_AWARD (result, tier index).
    /// </summary>
    void SendGetAward()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pGc = pNet.BeginWrite();
            if (pGc != null)
            {
                pGc.WriteShort(0x406);
                pGc.WriteByte((sbyte)Command.ERE_GET_DAYCONSUME_AWARD);
                pGc.WriteByte((sbyte)m_iIndex);
            }
            if (pNet.Send(pGc))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyConsume, null);
            }
        }
    }

    public void UpdateOnReceive()
    {
        CheckAwardOK();
    }

    public void UpdateData(int index)
    {
        m_iIndex = index;
        stConsumeAwardData award = CGameWorld.GetItemManager().GetDayConsumeData(index);
        if (award == null)
        {
            return;
        }

        if (m_needConsume != null)
        {
            m_needConsume.text = string.Format(Language.Get("Format_DailyConsumeNeed"), award.iNeedConsumeVipMoney);
        }

        int nCount = 0;
        GameObject goSlot = null;
        IcSlot slot = null;
        CUtil.DeleteAllChildren(m_items);
        // Same slot reuse as the seven-day rows: a rejected award hides its slot and the next award
        // takes it over. Slots are 150 apart from x = 100.
        for (int i = 0; i < award.iAwardId.Length; i++)
        {
            if (goSlot == null || goSlot.activeSelf)
            {
                goSlot = CUtil.AddChild(m_items, m_templateSlot);
                if (goSlot == null)
                {
                    break;
                }
                goSlot.transform.localPosition = new Vector3(100 + nCount * 150, -78, 0);
                slot = goSlot.GetComponent<IcSlot>();
            }

            slot.SetFont(20, UILabel.Effect.Outline);
            if (slot.SetAwardSlot((EAwardType)award.iAwardId[i], award.iAwardNum[i], true))
            {
                goSlot.SetActive(true);
                ++nCount;
            }
            else
            {
                goSlot.SetActive(false);
            }
        }

        CheckAwardOK();
    }

    /// <summary>
    /// A claimed tier hides the button and shows the finished mark. Otherwise the button shows,
    /// enabled once today's total reaches the tier.
    /// </summary>
    void CheckAwardOK()
    {
        bool bGot = HasGotAward();
        if (m_finish != null)
        {
            m_finish.enabled = bGot;
        }
        if (m_buttonGo != null)
        {
            m_buttonGo.SetActive(!bGot);
        }
        if (bGot)
        {
            return;
        }

        stConsumeAwardData award = CGameWorld.GetItemManager().GetDayConsumeData(m_iIndex);
        if (award != null && m_button != null)
        {
            m_button.isEnabled = GetAccumConsume() >= award.iNeedConsumeVipMoney;
        }
    }
}

using UnityEngine;

/// <summary>
/// One tier of the daily charge rewards, keyed by its day threshold (0, 1, 2, 4 or 6): the
/// zero-based charge day it needs, so tier 6 needs charges on 7 days
/// (IcPlayer.GetDailyChargeAccumDay above 6). Shows the tier's awards and a claim button; tier d is
/// claimed when bit 1 &lt;&lt; d of the player var EPS_DailyChargeAwardGet is set.
/// </summary>
public class IcDailyChargeAwardItem : MonoBehaviour
{
    [SerializeField]
    UILabel m_dayLabel;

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
    /// The day threshold, the key of CItemManager's daily charge table and of the claim request.
    /// </summary>
    int m_iDay = -1;

    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    bool HasGotAward()
    {
        return (CGameWorld.MainRole().GetPlayerVar((sbyte)ePropertyString.EPS_DailyChargeAwardGet) & (1 << m_iDay)) != 0;
    }

    bool IsReached()
    {
        return CGameWorld.MainRole().GetDailyChargeAccumDay() > m_iDay;
    }

    void OnClickGetAward(GameObject go)
    {
        if (HasGotAward())
        {
            IcMessageQueue.PushMessage(Language.Get("DailyChargeAward_HasGot"));
            return;
        }
        stConsumeAwardData award = CGameWorld.GetItemManager().GetDailyChargeData(m_iDay);
        if (award == null)
        {
            return;
        }
        if (!IsReached())
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("DailyChargeAward_Limit"), m_iDay + 1));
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
    /// Packet: short 1030 (city event), sbyte ERE_GET_DAILY_CHARGES_AWARD, sbyte day threshold; the
    /// server answers with r2c_even ERE_GET_DAILY_CHARGES_AWARD (result, day threshold).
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
                pGc.WriteByte((sbyte)Command.ERE_GET_DAILY_CHARGES_AWARD);
                pGc.WriteByte((sbyte)m_iDay);
            }
            if (pNet.Send(pGc))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyCharge, null);
            }
        }
    }

    public void UpdateOnReceive()
    {
        CheckAwardOK();
    }

    public void UpdateData(int day)
    {
        m_iDay = day;
        stConsumeAwardData award = CGameWorld.GetItemManager().GetDailyChargeData(day);
        if (award == null)
        {
            return;
        }

        if (m_dayLabel != null)
        {
            m_dayLabel.text = string.Format(Language.Get("Format_DailyChargeDay"), day + 1);
        }

        int nCount = 0;
        GameObject goSlot = null;
        IcSlot slot = null;
        CUtil.DeleteAllChildren(m_items);
        // A rejected award hides its slot and the next award takes it over. Slots are 120 apart
        // from x = 100.
        for (int i = 0; i < award.iAwardId.Length; i++)
        {
            if (goSlot == null || goSlot.activeSelf)
            {
                goSlot = CUtil.AddChild(m_items, m_templateSlot);
                if (goSlot == null)
                {
                    break;
                }
                goSlot.transform.localPosition = new Vector3(100 + nCount * 120, -78, 0);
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
    /// enabled once the charge days reach the tier.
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
        if (!bGot && m_button != null)
        {
            m_button.isEnabled = IsReached();
        }
    }
}

using UnityEngine;

/// <summary>
/// One row of the growth plan, or its header. A growth plan entry (stConsumeAwardData) is read the
/// way the claim popup in CNetReceiver reads it: iAwardId[0] is the role level the row needs,
/// iAwardNum[0] the award type (EAwardType, gems) and iNeedConsumeVipMoney the amount. Row n is
/// claimed when bit 1 &lt;&lt; n of the player var EPS_GrowthPlanAwardGet is set. The header only shows
/// the plan's total (SumDiamont).
/// </summary>
public class IcGrowthPlanAwardItem : MonoBehaviour
{
    [SerializeField]
    UILabel m_sumLabel;

    [SerializeField]
    UILabel m_lvlLabel;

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
    /// The row index in CItemManager.m_growthPlanDataList, the index the claim request carries.
    /// </summary>
    int m_iIndex = -1;

    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    /// <summary>
    /// Header: the gems the whole plan gives.
    /// </summary>
    public void SumDiamont(int total)
    {
        if (m_sumLabel != null)
        {
            m_sumLabel.text = string.Format(Language.Get("Format_GrowthPlanSum"), total);
        }
    }

    bool HasGotAward()
    {
        return (CGameWorld.MainRole().GetPlayerVar((sbyte)ePropertyString.EPS_GrowthPlanAwardGet) & (1 << m_iIndex)) != 0;
    }

    void OnClickGetAward(GameObject go)
    {
        if (HasGotAward())
        {
            IcMessageQueue.PushMessage(Language.Get("GrowthPlanAward_HasGot"));
            return;
        }
        stConsumeAwardData award = CGameWorld.GetItemManager().GetGrowthPlanData(m_iIndex);
        if (award == null)
        {
            return;
        }
        if (CGameWorld.MainRole().GetLevel() < award.iAwardId[0])
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("LvlAward_Limit"), award.iAwardId[0]));
            return;
        }

        SendGetAward();
    }

    /// <summary>
    /// Packet: short 1030 (city event), sbyte ERE_GET_DEVELOPMENT_AWARD, sbyte row index; the
    /// server answers with r2c_even ERE_GET_DEVELOPMENT_AWARD (result, row index).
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
                pGc.WriteByte((sbyte)Command.ERE_GET_DEVELOPMENT_AWARD);
                pGc.WriteByte((sbyte)m_iIndex);
            }
            if (pNet.Send(pGc))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGrowthPlanAward, null);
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
        stConsumeAwardData award = CGameWorld.GetItemManager().GetGrowthPlanData(index);
        if (award == null)
        {
            return;
        }

        if (m_lvlLabel != null)
        {
            m_lvlLabel.text = string.Format(Language.Get("TextLvlAward"), award.iAwardId[0]);
        }

        CUtil.DeleteAllChildren(m_items);
        GameObject goSlot = CUtil.AddChild(m_items, m_templateSlot);
        if (goSlot != null)
        {
            IcSlot slot = goSlot.GetComponent<IcSlot>();
            slot.SetFont(20, UILabel.Effect.Outline);
            if (!slot.SetAwardSlot((EAwardType)award.iAwardNum[0], award.iNeedConsumeVipMoney, true))
            {
                goSlot.SetActive(false);
            }
        }

        CheckAwardOK();
    }

    /// <summary>
    /// A claimed row hides the button and shows the finished mark. Otherwise the button shows,
    /// enabled once the role has the row's level.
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

        stConsumeAwardData award = CGameWorld.GetItemManager().GetGrowthPlanData(m_iIndex);
        if (award != null && m_button != null)
        {
            m_button.isEnabled = CGameWorld.MainRole().GetLevel() >= award.iAwardId[0];
        }
    }
}

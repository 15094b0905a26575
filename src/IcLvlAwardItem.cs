using UnityEngine;

/// <summary>
/// One row in the level gift list: the level it needs, its three awards and a claim button. A
/// claimed gift shows as finished; an unclaimed one can be claimed once the role has the level.
/// </summary>
public class IcLvlAwardItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_buttonGo;
    [SerializeField]
    private UIButton m_button;
    [SerializeField]
    private UILabel m_btnText;
    [SerializeField]
    private UISprite m_finish;
    [SerializeField]
    private UILabel m_lvlLabel;
    [SerializeField]
    private GameObject m_items;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_effecttake;

    private stLevelAward m_pAward = null;

    /// <summary>
    /// Index of the gift in CItemManager.m_pLvlAwardList, the index the claim request carries.
    /// </summary>
    private int m_iIndex = -1;

    private void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    public void UpdateInfo(int index, stLevelAward award)
    {
        m_iIndex = index;
        m_pAward = award;
        if (award == null)
        {
            return;
        }

        if (m_lvlLabel != null)
        {
            m_lvlLabel.text = string.Format(Language.Get("TextLvlAward"), award.m_iNeedLvl);
        }

        int nCount = 0;
        GameObject goSlot = null;
        IcSlot slot = null;
        CUtil.DeleteAllChildren(m_items);
        // Same slot reuse as the online gift rows: a rejected award hides its slot and the next
        // award takes it over. Slots are 120 apart from x = 100.
        for (int k = 0; k < award.m_iAwardType.Length; k++)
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
            if (slot.SetAwardSlot((EAwardType)award.m_iAwardType[k], award.m_iAwardValue[k], true))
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
    /// Re-evaluates the claim state after the gift is received, without rebuilding the slots.
    /// </summary>
    public void UpdateOnReceive()
    {
        CheckAwardOK();
    }

    private void CheckAwardOK()
    {
        if (m_pAward == null)
        {
            return;
        }

        IcPlayer player = CGameWorld.MainRole();
        bool bGot = player.IsLevelAward(m_iIndex);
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
            if (m_effecttake != null)
            {
                m_effecttake.SetActive(false);
            }
            return;
        }

        bool isEnabled = player.GetLevel() >= m_pAward.m_iNeedLvl;
        if (m_button != null)
        {
            m_button.isEnabled = isEnabled;
        }
        if (m_btnText != null)
        {
            m_btnText.color = isEnabled ? IcColorDB.white : IcColorDB.gray;
        }
        if (m_effecttake != null)
        {
            m_effecttake.SetActive(isEnabled);
        }
    }

    private void OnClickGetAward(GameObject go)
    {
        if (m_pAward == null)
        {
            return;
        }

        IcPlayer player = CGameWorld.MainRole();
        if (player.IsLevelAward(m_iIndex))
        {
            IcMessageQueue.PushMessage(Language.Get("Got"));
            return;
        }
        if (player.GetLevel() < m_pAward.m_iNeedLvl)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("LvlAward_Limit"), m_pAward.m_iNeedLvl));
            return;
        }

        // The claim is refused when the bag has fewer empty cells than the gift's item kinds.
        if (player.GetEmptyItemCount() < m_pAward.GetAwardTypeCount(-1))
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "opActivity", EMaterialDefault.EMD_Back);
            }
            return;
        }

        IcLevelLibao libao = IcCommonUIManager.Instance.LevellibaoManager;
        if (libao != null)
        {
            libao.SendGetLvlAward((short)m_iIndex);
        }
    }
}

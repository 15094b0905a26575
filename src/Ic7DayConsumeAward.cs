/*
 * Shows a seven-day consumption reward panel: a digit-sprite readout of the player's accumulated
 * consumption, plus one row per reward tier. Ic7DayConsumeAward.UpdateConsume rebuilds the rows
 * from the item manager's 7-day consume data and gives each Ic7DayConsumeAwardItem its tier index;
 * UpdateConsumeAward later refreshes a single row by that index. Each row shows its threshold with
 * the same digit-sprite scheme and lays out its reward slots. When clicked, a row sends a claim
 * request, but only after checking the claimed flag, the threshold and free bag space. Both
 * classes read the accumulated amount and the claim flags from the main role's player variables
 * instead of storing them.
 */
using UnityEngine;

public class Ic7DayConsumeAward : MonoBehaviour
{
    [SerializeField]
    GameObject m_consumeAwards;

    [SerializeField]
    GameObject m_consumeAwardTemplate;

    [SerializeField]
    UISprite[] m_consumes;

    [SerializeField]
    UISprite m_vipMoney;

    [SerializeField]
    GameObject m_tip;

    Ic7DayConsumeAwardItem[] m_consumeAwardList = null;

    int m_accum = -1;

    /// <summary>
    /// Rebuilds the whole list in this order: old rows are removed, the readout is refreshed, then
    /// one row is instantiated per configured tier. Each row is stored at its tier index so
    /// UpdateConsumeAward can find it. With a count of 0 the array is empty and no rows are made.
    /// </summary>
    public void UpdateConsume()
    {
        ClearConsumeAwards();

        UpdateConsumeAccum();

        if (null == m_consumeAwardTemplate || null == m_consumeAwards)
        {
            return;
        }

        CItemManager itemManager = CGameWorld.GetItemManager();

        int count = itemManager.Get7DayConsumeDataCount();

        m_consumeAwardList = new Ic7DayConsumeAwardItem[count];
        for (int i = 0; i < count; ++i)
        {
            GameObject pItem = NGUITools.AddChild(m_consumeAwards, m_consumeAwardTemplate);
            Ic7DayConsumeAwardItem item = pItem.GetComponent<Ic7DayConsumeAwardItem>();
            if (item == null)
            {
                // If the template lacks the item component, building stops at this row, and the
                // grid is not repositioned.
                IcLog.LogError("IcDailyConsumeAwardItem component can not be found in the template.");
                return;
            }
            item.UpdateData(i);
            m_consumeAwardList[i] = item;
        }

        // Repositioning runs only after all rows are added, so the grid lays them out in one pass.
        UIGrid grid = m_consumeAwards.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Refreshes one row's button and finish marker. The call is ignored before the list is built
    /// or for an index outside it.
    /// </summary>
    public void UpdateConsumeAward(int index)
    {
        if (m_consumeAwardList != null && (index >= 0 && index < m_consumeAwardList.Length))
        {
            m_consumeAwardList[index].UpdateOnReceive();
        }
    }

    void ClearConsumeAwards()
    {
        CUtil.DeleteAllChildren(m_consumeAwards.gameObject);
        m_consumeAwardList = null;
    }

    public void UpdateConsumeAccum()
    {
        int accum = GetAccumConsume();
        SetVipMoney(accum);
    }

    int GetAccumConsume()
    {
        return CGameWorld.MainRole().GetPlayerVar(EPlayerVar.Daily7_accu_consume_num);
    }

    void EnableTip(bool enable)
    {
        if (m_tip != null)
        {
            m_tip.SetActive(enable);
        }
    }

    /// <summary>
    /// Places the digits of accum left to right, from the highest place down. Each shown digit
    /// advances x by 15, and the currency icon is then set 15 right and 5 up from there. E.g. for
    /// accum 305, places 7 to 3 are hidden, digits 3, 0, 5 sit at x 0, 15, 30, and the icon lands
    /// at (60, 5).
    /// </summary>
    void SetVipMoney(int accum)
    {
        EnableTip(true);
        // The readout has eight digit places (indices 0 to 7), so values from 100000000 up are not
        // drawn. The tip is hidden, and the digit sprites and icon keep their previous state.
        if (accum >= 100000000)
        {
            EnableTip(false);
            return;
        }

        Vector3 pos = Vector3.zero;
        for (int i = 7; i >= 0; --i)
        {
            if (m_consumes != null && m_consumes.Length > i)
            {
                SetConsumeNum(accum, i, m_consumes[i], ref pos);
            }
        }

        pos.x += 15;
        pos.y += 5;

        if (m_vipMoney != null)
        {
            m_vipMoney.cachedTransform.localPosition = pos;
        }
    }

    /// <summary>
    /// Shows the digit for place index when the number reaches that place and hides the sprite
    /// otherwise, so leading zeros never appear. The accum == 0 &amp;&amp; index == 0 case makes a
    /// zero total show a single 0.
    /// </summary>
    void SetConsumeNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if (sprite != null)
        {
            int divider = (int)System.Math.Pow(10, index);
            if (accum >= divider || (accum == 0 && index == 0))
            {
                sprite.cachedTransform.localPosition = pos;
                sprite.enabled = true;
                // Picks the digit at this place. For accum 305 and index 1, divider is 10: 305 %
                // 100 = 5, and 5 / 10 = 0, giving sprite vip_0.
                int num = (accum % (divider * 10)) / divider;

                sprite.spriteName = string.Format("vip_{0}", num);
                pos.x += 15;
            }
            else
            {
                sprite.enabled = false;
            }
        }
    }
}

/// <summary>
/// One reward tier row. giftIndex is set by UpdateData and drives the config lookup, the
/// claimed-flag mask and the claim request.
/// </summary>
public class Ic7DayConsumeAwardItem : MonoBehaviour
{
    [SerializeField]
    UISprite[] m_consumes;

    [SerializeField]
    UISprite m_vipMoney;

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

    public int giftIndex { get; set; }

    /// <summary>
    /// The click handler is wired in Awake, which runs when the parent instantiates the row.
    /// </summary>
    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    int GetAccumConsume()
    {
        return CGameWorld.MainRole().GetPlayerVar(EPlayerVar.Daily7_accu_consume_num);
    }

    /// <summary>
    /// All tiers share one player variable for their claimed flags. This tier is checked with mask
    /// 1 &lt;&lt; giftIndex, e.g. tier 3 uses mask 8.
    /// </summary>
    bool HasGotAward()
    {
        return CGameWorld.MainRole().IsPlayerVar(EPlayerVar.Daily7_state_get, 1 << giftIndex);
    }

    /// <summary>
    /// Checks run in this order: already claimed, threshold not reached (the message shows current
    /// and required amounts), then too few empty bag slots. The request is sent only when all three
    /// pass. Nothing local changes here; the row is refreshed later through UpdateOnReceive.
    /// </summary>
    void OnClickGetAward(GameObject go)
    {
        if (HasGotAward())
        {
            IcMessageQueue.PushMessage(Language.Get("7DayConsumeAward_HasGot"));
            return;
        }
        stConsumeAwardData award = CGameWorld.GetItemManager().Get7DayConsumeData(giftIndex);
        if (award != null)
        {
            int accum = GetAccumConsume();
            if (accum < award.iNeedConsumeVipMoney)
            {
                if (accum < award.iNeedConsumeVipMoney)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("7DayConsumeAward_Limit"), accum, award.iNeedConsumeVipMoney));
                }
                return;
            }

            // The space needed is whatever GetItemTypeCount(-1) reports for this reward, compared
            // against the bag's empty slot count.
            int needSpace = award.GetItemTypeCount(-1);

            if (CGameWorld.MainRole().GetEmptyItemCount() < needSpace)
            {
                if (null != IcCommonUIManager.Instance.TextEffectUIManage)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(
                        Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag),
                        "QiRiActivity", 
                        EMaterialDefault.EMD_Back);
                }
                return;
            }

            SendGetAward();
        }
    }

    /// <summary>
    /// The packet is a short command id, then a subtype byte for the 7-day consume claim, then the
    /// tier index as a single byte. The wait state starts only when Send reports success.
    /// </summary>
    void SendGetAward()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pGc = pNet.BeginWrite();
            if (pGc != null)
            {
                pGc.WriteShort((int)CG_CmdID.CMD_GETPLAYERINFO);
                pGc.WriteByte((sbyte)Daily7CmdOffsetType.EDaily7_get_consume);
                pGc.WriteByte((byte)giftIndex);
            }
            if (pNet.Send(pGc))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitType7DayConsume, null);        
            }
        }
    }

    public void UpdateOnReceive()
    {
        CheckAwardOK(giftIndex);
    }

    void SetConsumeNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if (sprite != null)
        {
            int divider = (int)System.Math.Pow(10, index);
            if (accum >= divider)
            {
                sprite.cachedTransform.localPosition = pos;
                sprite.enabled = true;
                int num = (accum % (divider * 10)) / divider;

                sprite.spriteName = string.Format("vip_{0}", num);
                pos.x += 15;
            }
            else
            {
                sprite.enabled = false;
            }
        }
    }

    /// <summary>
    /// Uses the same layout as the panel readout but with five digit places (indices 0 to 4).
    /// Thresholds of 100000 or more return with nothing updated. A threshold of 0 shows no digits,
    /// because this SetConsumeNum has no zero case.
    /// </summary>
    void SetVipMoney(int accum)
    {
        if (accum >= 100000)
        {
            return;
        }

        Vector3 pos = Vector3.zero;
        for (int i = 4; i >= 0; --i)
        {
            if (m_consumes != null && m_consumes.Length > i)
            {
                SetConsumeNum(accum, i, m_consumes[i], ref pos);
            }
        }

        pos.x += 15;
        pos.y += 5;

        if (m_vipMoney != null)
        {
            m_vipMoney.cachedTransform.localPosition = pos;
        }
    }

    /// <summary>
    /// Rebuilds the row for tier index: stores the index, removes old reward slots, shows the
    /// tier's threshold, walks every award entry up to EAwardCount_Max, then sets the button state.
    /// If the tier has no data, only giftIndex changes.
    /// </summary>
    public void UpdateData(int index)
    {
        giftIndex = index;
        stConsumeAwardData award = CGameWorld.GetItemManager().Get7DayConsumeData(index);
        if (award != null)
        {
            int type = 0;
            int count = 0;
            int slotIndex = 0;
            GameObject slotObj = null;
            IcSlot slot = null;

            CUtil.DeleteAllChildren(m_items);

            // The row shows the threshold to reach, not the player's current total.
            int accum = award.iNeedConsumeVipMoney;
            SetVipMoney(accum);

            for (int i = 0; i < (int)EAwardCount.EAwardCount_Max; i++)
            {
                type = award.iAwardId[i];
                count = award.iAwardNum[i];
                if (slotObj == null || slotObj.activeSelf)
                {
                    slotObj = CUtil.AddChild(m_items, m_templateSlot);
                    if (null != slotObj)
                    {
                        // Filled slots are spaced 150 apart starting at x 100, so they sit at 100,
                        // 250, 400 and so on.
                        slotObj.transform.localPosition = new Vector3(100 + slotIndex * 150, -78, 0);
                        slot = slotObj.GetComponent<IcSlot>();
                    }
                }

                slot.SetFont(20, UILabel.Effect.Outline);
                // slotIndex only advances when a reward fills a slot. A new slot is created only
                // once the last one was filled; a rejected reward leaves its slot to the next.
                if (slot.SetAwardSlot((EAwardType)type, count, true))
                {
                    slotObj.SetActive(true);
                    ++slotIndex;
                }
                else
                {
                    slotObj.SetActive(false);
                }
            }

            CheckAwardOK(index);
        }
    }

    /// <summary>
    /// A claimed tier hides the button and shows the finish marker. An unclaimed tier shows the
    /// button, enabled only when the accumulated total reaches the threshold, and hides the marker.
    /// If the tier data is missing, neither is touched.
    /// </summary>
    void CheckAwardOK(int index)
    {
        if (HasGotAward())
        {
            if (m_buttonGo != null)
            {
                m_buttonGo.SetActive(false);
            }
            if (m_finish != null)
            {
                m_finish.enabled = true;
            }
        }
        else
        {
            stConsumeAwardData award = CGameWorld.GetItemManager().Get7DayConsumeData(index);

            if (award != null)
            {
                bool isOK = false;
                int accum = GetAccumConsume();
                if (accum >= award.iNeedConsumeVipMoney)
                {
                    isOK = true;
                }

                if (m_buttonGo != null)
                {
                    m_buttonGo.SetActive(true);
                    if (m_button != null)
                    {
                        m_button.isEnabled = isOK;
                    }
                }
                if (m_finish != null)
                {
                    m_finish.enabled = false;
                }
            }
        }
    }
}

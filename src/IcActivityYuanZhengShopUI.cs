using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The expedition shop tab: one row of labels per item for sale, filled from the expedition shop
/// data.
/// </summary>
public class IcActivityYuanZhengShopUI : MonoBehaviour
{
    public UILabel[] m_itemLabels = new UILabel[0];
    public UILabel m_leftTime = null;

    public void SetShopInfo()
    {
        IcYuanZhengShopDataManager data = CGameWorld.GetYZShopDataManage();
        List<stYuanZhengShopData> items = data.GetAllYuanZhengList();
        for (int i = 0; i < m_itemLabels.Length; ++i)
        {
            if (m_itemLabels[i] == null)
                continue;
            m_itemLabels[i].gameObject.SetActive(i < items.Count);
            if (i < items.Count)
                UpdateBuySuccess(i, items[i]);
        }
        if (m_leftTime != null)
            m_leftTime.text = data.GetLeftTime().ToString();
    }

    /// <summary>
    /// Asks for the goods of the black-market shop the window opened (LorviVanDataManager.HeiShiType).
    /// Packet: short 1030, sbyte Command.ERE_BLACKMARKET_INFO, short shop id; answered by r2c_even
    /// ERE_BLACKMARKET_INFO, which fills the shop data this window shows.
    /// </summary>
    public void sendGetDatas()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        if (pPacket == null)
        {
            return;
        }
        pPacket.WriteShort((short)ECommandID.CMD_LUA2GAME_MYSTERYSHOP);
        pPacket.WriteByte((sbyte)Command.ERE_BLACKMARKET_INFO);
        pPacket.WriteShort((short)CGameWorld.GetUIDataManager().HeiShiType);
        if (pNet.Send(pPacket))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookHeiShi, null);
        }
    }

    public void UpdateBuySuccess(int index, stYuanZhengShopData item)
    {
        if (index < 0 || index >= m_itemLabels.Length || m_itemLabels[index] == null || item == null)
            return;
        CIsItem info = CGameWorld.GetItemManager().Search(item.m_iItemId);
        string name = info != null ? info.Name : item.m_iItemId.ToString();
        m_itemLabels[index].text = string.Format("{0} x{1}  {2}  {3}/{4}", name, item.m_iItemNum, item.m_iPrice, item.m_iMyNum, item.m_iBuyNum);
    }
}

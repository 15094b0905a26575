/*
 * Keeps the client copy of a shop's item list and remaining time, filled from server packets.
 * ReadUpdateYZShop replaces the list and timer, and ReadBuySuccess then patches one entry by
 * index, so it depends on the order from the last update. Both refresh the shop UI if it is open.
 */
using System;
using System.Collections.Generic;

public class IcYuanZhengShopDataManager
{
    int m_leftTime = 0;

    List<stYuanZhengShopData> m_oAllYuanZhengShopData = new List<stYuanZhengShopData>();

    public IcYuanZhengShopDataManager()
    {

    }

    public void ReadUpdateYZShop(CG_CmdPacket pPacket)
    {
        // Cleared first so each packet replaces the previous list.
        m_oAllYuanZhengShopData.Clear();

        int iShopIndex = pPacket.ReadShort();
        int iLeftTime = pPacket.ReadInt();
        // A zero or negative count leaves the list empty.
        int iCount = pPacket.ReadSByte();

        for(int index=0;index<iCount;index++)
        {
            stYuanZhengShopData pYzShopData = new stYuanZhengShopData();
            pYzShopData.ReadData(pPacket);
            m_oAllYuanZhengShopData.Add(pYzShopData);
        }
        m_leftTime = iLeftTime;

        stHeiShiConfig pHeiShi = CGameWorld.GetItemManager().GetHeiShi(iShopIndex);
        // A time equal to the configured refresh time is stored as 0.
        if (pHeiShi.m_iRefreshTime == iLeftTime)
            m_leftTime = 0;

        if (IcCommonUIManager.Instance.GetYzShopUI() != null)
        {
            IcCommonUIManager.Instance.GetYzShopUI().SetShopInfo();
        }
    }

    public int           GetLeftTime()
    {
        return m_leftTime;
    }

    public List<stYuanZhengShopData> GetAllYuanZhengList()
    {
        // Returns the live list, so changes by callers affect this manager.
        return m_oAllYuanZhengShopData;
    }

    public void ReadBuySuccess(CG_CmdPacket pPacket)
    {
        int iShopType = pPacket.ReadSByte();
        int iIndex = pPacket.ReadSByte();
        int iMyNum = pPacket.ReadSByte();

        if (iShopType == 0)
        {
            // Ignores indices outside the list from the last update.
            if (iIndex < 0 || iIndex >= m_oAllYuanZhengShopData.Count)
                return;

            stYuanZhengShopData pData = m_oAllYuanZhengShopData[iIndex];
            if (pData != null)
            {
                pData.m_iMyNum = iMyNum;
            }

            if (IcCommonUIManager.Instance.GetYzShopUI() != null)
            {
                IcCommonUIManager.Instance.GetYzShopUI().UpdateBuySuccess(iIndex, pData);
            }
        }
    }
}

public class stYuanZhengShopData
{
    public int m_iItemId;
    public int m_iItemNum;
    public int m_iPrice;
    public int m_iBuyNum;
    public int m_iMyNum;

    /// <summary>
    /// Reads must keep this order and these widths to stay aligned with the packet.
    /// </summary>
    public void ReadData(CG_CmdPacket pPacket)
    {
        m_iItemId = pPacket.ReadShort();
        m_iItemNum = pPacket.ReadShort();
        m_iPrice = pPacket.ReadInt();
        m_iBuyNum = pPacket.ReadSByte();
        m_iMyNum = pPacket.ReadSByte();
    }
}

/// <summary>
/// Claims of timed awards that the city menu makes by itself (IcDynamicMenu): one shared instance.
/// </summary>
public class CAwardList
{
    /// <summary>
    /// The city event command and its online gift claim, as IcOnlineGiftItem sends it: short
    /// CMD_CITY_EVEN, sbyte CLAIM_ONLINE_GIFT; the answer is r2c_even ERE_GET_ONLINE_AWARD.
    /// </summary>
    private const short CMD_CITY_EVEN = 1030;
    private const sbyte CLAIM_ONLINE_GIFT = -61;

    private static CAwardList g_pInstance;

    /// <summary>
    /// The gift index last claimed, so that a claim waiting for its answer is not sent again; -1
    /// for none.
    /// </summary>
    private int m_iClaimedOnline = -1;

    public static CAwardList GetInstance()
    {
        if (g_pInstance == null)
        {
            g_pInstance = new CAwardList();
        }
        return g_pInstance;
    }

    /// <summary>
    /// Claims the current online gift (IcOpActivityData.onlineGiftIndex) when iItemDefID is its
    /// first award (stOnlineGift.GetAwardItem) and it was not claimed already; the answer moves the
    /// current index on, so each gift is claimed once.
    /// </summary>
    public void RequestOnline(int iItemDefID)
    {
        int iIndex = IcOpActivityData.onlineGiftIndex;
        stOnlineGift pGift = CGameWorld.GetItemManager().GetOnlineGift(iIndex);
        if (pGift == null || pGift.GetAwardItem().iItemDefID != iItemDefID || iIndex == m_iClaimedOnline)
        {
            return;
        }
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet == null)
        {
            return;
        }
        CG_CmdPacket packet = mapNet.BeginWrite();
        if (packet == null)
        {
            return;
        }
        packet.WriteShort(CMD_CITY_EVEN);
        packet.WriteByte(CLAIM_ONLINE_GIFT);
        if (mapNet.Send(packet))
        {
            m_iClaimedOnline = iIndex;
        }
    }
}

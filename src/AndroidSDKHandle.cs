using System.Collections.Generic;

/// <summary>
/// Takes the purchases the billing SDK reports (SDKCallback.PayCallBack, ProvideContent) to the game
/// server for checking. Every reported order is kept and sent again on each map login
/// (SDKManager.DuanXianReLogin), so none is lost to a dropped link. No store reports a
/// purchase on this machine, so nothing is sent unless a test itself plays the billing SDK's part.
/// </summary>
public static class AndroidSDKHandle
{
    /// <summary>
    /// The city-event command (SDKCallback.PaySuccess sends -10 on it) and its purchase-check code; the
    /// server answers with the same code (Command.eERSE_CHECK_PURCHASE_DATA).
    /// </summary>
    private const short CMD_CITY_EVEN = 1030;
    private const sbyte CHECK_PURCHASE_DATA = -11;

    private static List<stOrder> m_orders = new List<stOrder>();

    /// <summary>
    /// Sends the purchase to the map server: the code, then id (product data), content (its
    /// signature) and platform as strings. Nothing is sent without a map link.
    /// </summary>
    public static void purchaseProductInfo(string id, string content, string strPlatform)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null == net)
        {
            return;
        }
        CG_CmdPacket packet = net.BeginWrite();
        if (null == packet)
        {
            return;
        }
        packet.WriteShort(CMD_CITY_EVEN);
        packet.WriteByte(CHECK_PURCHASE_DATA);
        packet.WriteString(id);
        packet.WriteString(content);
        packet.WriteString(strPlatform);
        net.Send(packet);
        IcLog.AddLogText(string.Format("purchase check sent: id={0} platform={1}", id, strPlatform));
    }

    /// <summary>
    /// Records an order to be sent again by PayLostOrder. The same id and content are kept once.
    /// </summary>
    public static void AddNewOrder(string id, string content, string strPlatform, int iPayId)
    {
        if (m_orders.Exists(o => o.id == id && o.content == content))
        {
            return;
        }
        stOrder order = new stOrder();
        order.iPayId = iPayId;
        order.id = id;
        order.content = content;
        order.strPlatform = strPlatform;
        m_orders.Add(order);
    }

    /// <summary>
    /// The map server's check of a purchase (r2c_city_even, the purchase-check codes). Packet after
    /// the code: sbyte result (1 paid and credited, 0 not paid), string id (the product data the
    /// check was asked with). Either way the order has been checked, so it is no longer sent again;
    /// the result goes back to the billing SDK.
    /// </summary>
    public static void purchaseCheckResult(CG_CmdPacket pPacket)
    {
        sbyte result = pPacket.ReadSByte();
        string id = pPacket.ReadString();

        int removed = m_orders.RemoveAll(o => o.id == id);
        IcLog.AddLogText(string.Format("purchase check answered: id={0} result={1} orders={2}", id, result, removed));

        CGameWorld.GetSDKManager().doPurchaseCheckResult(result);
    }

    /// <summary>
    /// Drops the order recorded first. False when none is recorded.
    /// </summary>
    public static bool RemoveFirstOrder()
    {
        if (m_orders.Count == 0)
        {
            return false;
        }
        m_orders.RemoveAt(0);
        return true;
    }

    /// <summary>
    /// Sends every recorded order again.
    /// </summary>
    public static void PayLostOrder()
    {
        for (int i = 0; i < m_orders.Count; ++i)
        {
            purchaseProductInfo(m_orders[i].id, m_orders[i].content, m_orders[i].strPlatform);
        }
    }
}

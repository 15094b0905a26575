/// <summary>
/// The iOS store's side of a purchase. The store reports a purchase through SDKCallback, which
/// records it with AndroidSDKHandle so that it is sent again until the map server has checked it.
/// No store reports a purchase on this machine.
/// </summary>
public static class IOSIAPCallback
{
    /// <summary>
    /// The map server has credited the charge (r2c_vip ARVM_CHARGE_RETURN), or had credited it
    /// before: the oldest order still waiting is done and is no longer sent again. The server
    /// answers the orders in the order they were sent.
    /// </summary>
    public static void RemoveOrder()
    {
        if (!AndroidSDKHandle.RemoveFirstOrder())
        {
            IcLog.LogWarning("IOSIAPCallback: a charge was answered, but no order is waiting.");
        }
    }
}

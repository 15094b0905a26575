/// <summary>
/// What a wait overlay waits for; None means no wait is running.
/// </summary>
public enum EWaitType
{
    EWaitTypeNone,
    EWaitTypeLogin,
    EWaitTypeAgainLogin,
    EWaitTypePaiHang,
    EWaitTypeSDKPay,
    EWaitTypeWeb,
}

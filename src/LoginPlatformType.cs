/// <summary>
/// The account platform a login came from, as the SDK type number SDKManager.SetSDKType takes.
/// </summary>
public static class LoginPlatformType
{
    /// <summary>
    /// The game's own registered accounts: the register SDK type, so that the next start logs in
    /// as a returning registered account.
    /// </summary>
    public const int Platform_QiDongPlay = (int)ESDKType.ESDK_EUROPE_Register;
}

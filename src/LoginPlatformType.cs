/// <summary>
/// The account platform a login came from, as the SDK type number SDKManager.SetSDKType takes.
/// </summary>
public static class LoginPlatformType
{
    /// <summary>
    /// The game's own accounts: no SDK, so that the login sends the account's password.
    /// </summary>
    public const int Platform_QiDongPlay = (int)ESDKType.ESDK_def;
}

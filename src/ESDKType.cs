/// <summary>
/// The login/billing channel. Its int value is what SDKManager.SetSDKType takes and what
/// LorviVanManager saves as "Europe_SDK_TYPE" (0, nothing saved, means the default); values stay
/// below SDKManager's MAX_SDK_NUM (205) and off 99, which LorviVanManager treats as a first login.
/// ESDK_Belrefen_Guest is also sent as the sbyte login type of an overseas registration.
/// </summary>
public enum ESDKType
{
    ESDK_def = 0,               // no SDK: the game's own accounts
    ESDK_uc = 1,                // UC
    ESDK_wx = 2,
    ESDK_hw = 3,
    ESDK_tm = 4,                // Tencent: QQ and WeChat buttons
    ESDK_Belrefen_Guest = 5,
    ESDK_EUROPE_Register = 6,
    ESDK_EUROPE_ReKu = 7,
    ESDK_EUROPE_Facebook = 8,
    ESDK_EUROPE_Google = 9,
    ESDK_EUROPE_GameCenter = 10,
    ESDK_EUROPE_Guest = 11,
}

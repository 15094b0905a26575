/// <summary>
/// Request byte after eCGCmd_Client. 1 spins the fortune wheel (nothing more follows); the answer
/// is r2c_even ERE_TURNTABLE_SIGN.
/// </summary>
public enum C2SCommand
{
    SUB_C_ROULETTTE = 1,
}

/// <summary>
/// Answer to an invitation-code exchange, a signed byte in l2c_even EEV_EXCHANGE_MENU_A: 0 done,
/// 1 wrong code, 2 this player's code is already bound.
/// </summary>
public enum EExchangeResult
{
    EXCHANGE_OK = 0,
    EXCHANGE_WRONG = 1,
    My_Invitation_Code_HAVE_BEEN_BINDING = 2,
}

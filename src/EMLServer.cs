/// <summary>
/// The login server's answer about the account's roles (l2c_login_server): the signed byte after
/// the command id. The numbers are what the login server sends; the failures 2 to 7 show the text
/// "LoginInError_N" of their number.
/// </summary>
public enum EMLServer
{
    eLogin_Ok = 0,      // a role was created: its record follows (IcGameHandler.AddPlayerRole)
    eLogin_Del = 1,     // a role was deleted: int its data id
    eLogin_Have = 2,    // the name is taken
    eLogin_ZError = 3,
    eLogin_Sys = 4,
    eLogin_Full = 5,
    eLogin_Vip = 6,
    eLogin_Name = 7,    // the name is not allowed
    eLogin_Lvl = 8,     // no text
}

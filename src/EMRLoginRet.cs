/// <summary>
/// The map server's answer to the map login (r2c_login_ret): the signed byte after the command id.
/// The numbers are what the map server sends.
/// </summary>
public enum EMRLoginRet
{
    eLogin_InOk = 0,            // short official-server flag, the main role's data, int creation time
    eLogin_OldMap_New = 1,      // short new map id, short old map id (0 none)
    eLogin_ReplaceServer = 2,   // nothing follows
    eLogin_Operate_Hint = 3,    // the account is banned: nothing follows
}

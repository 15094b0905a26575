/// <summary>
/// The login server's answer to the login request (r2c_login_chat): the signed byte after the
/// command id. The numbers are what the login server sends.
/// </summary>
public enum EMRLoginChat
{
    eLogin_Ok = 0,                          // int map key, sbyte GM level, sbyte GM power, int role count
    eLogin_Ok_Yun = 1,                      // int role count (no key)
    eLogin_Have_Map = 2,                    // string map address (unused), short map port, int role data id
    eSDK_Login_Success_Get_Authcode = 3,    // registration done: nothing follows
    eLogin_ErrorName = 4,
    eLogin_CreateUser = 5,
    eLogin_ErrUser = 6,
    eLogin_ErrPass = 7,
    eLogin_HaveUser = 8,
    eLogin_ErrVer = 9,
    eLogin_Full = 10,
    eLogin_Have_Other = 11,
    LOGIN_ERR_PLAYER_ITEM = 12,             // string message
}

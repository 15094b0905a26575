/// <summary>
/// Where the game is in its run. CGameWorld.NextGameStatus names the next one and IcGameHandler
/// carries it out. The numbers go over the wire: r2c_leave_game sends the status the role left
/// from as a signed byte.
/// </summary>
public enum EGameStatusType
{
    EGameStatusLoading = 0,         // starting up, or the role is leaving the game
    EGameStatusAccountInput = 1,    // the login screen's account input
    EGameStatusLogin = 2,           // logged in to the login server: choosing a role
    EGameStatusCreateRole = 3,      // the account has no role: creating one
    EGameStatusPlay = 4,            // the role is on a map of the map server
}

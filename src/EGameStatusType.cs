/// <summary>
/// Where the game is in its run: loading, then the account input of the login screen.
/// </summary>
public enum EGameStatusType
{
    EGameStatusLoading,
    EGameStatusAccountInput,
}

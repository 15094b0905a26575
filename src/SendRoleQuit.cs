/// <summary>
/// The role leaves the map server: id (short), then how it leaves (sbyte).
/// </summary>
public static class SendRoleQuit
{
    public const short id = 1002;

#pragma warning disable CS8981 // the callers name this enum "type"
    public enum type : sbyte
    {
        LEAVE = 0,      // leaves the game
        AGAIN = 1,      // back to account input
        SELECT = 2,     // back to role selection
    }
#pragma warning restore CS8981
}

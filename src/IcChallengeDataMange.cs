/// <summary>
/// The challenge mode: the current role's challenge count and whether it is in a challenge. Made
/// empty at login; filled from the server's challenge packets.
/// </summary>
public class IcChallengeDataMange
{
    public IcChallengeDataMange()
    {
    }
}

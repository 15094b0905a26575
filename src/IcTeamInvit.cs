/// <summary>
/// Team invitations the current role receives. Made once with the game world; filled from the
/// server's team packets.
/// </summary>
public class IcTeamInvit
{
    public IcTeamInvit()
    {
    }
}

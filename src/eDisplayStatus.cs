/// <summary>
/// How a soul orb (IcZhuHunDisplay) shows: activated, ready to activate, locked behind an earlier
/// orb, or not open yet at the hero's level.
/// </summary>
public enum eDisplayStatus
{
    Activated,
    InActivated,
    Locked,
    Unopened,
}

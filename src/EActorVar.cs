/// <summary>
/// Player variables (IcPlayer.GetPlayerVar) by index (see ePropertyString): the money the player
/// has topped up in all, 10.
/// </summary>
public enum EActorVar
{
    eActorVar_RMB = 10,
}

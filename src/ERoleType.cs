/// <summary>
/// What a role is (IcRole.GetPlayerType): the player's own role, a hero (servant) of a player, or
/// any other role of the scene (NPC, monster).
/// </summary>
public enum ERoleType
{
    EROLE_NPC = 0,
    EROLE_PLAYER = 1,
    EROLE_SERVANT = 2,
}

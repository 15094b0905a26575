/// <summary>
/// The operations of the compose command (ENetCmd.NETCMD_COMPOSE): 1 raises a rank (junxian) skill
/// (then sbyte skill slot 0 to 3), answered by r2c_dungeon eUpdateJunXianSkill.
/// </summary>
public enum ENetComposeCmd
{
    ENC_LearnSkill = 1,
}

/// <summary>
/// Client command ids to the map server, the first short of the packet.
/// </summary>
public enum NetCmd
{
    CMD_FIGHT_SERVANT_CMD = 1007,   // hero commands: sbyte ClientServant, then its fields; answered by r2c_pet_command
    CMD_SYNC = 1008,                // sync requests: sbyte ESync, then its fields
}

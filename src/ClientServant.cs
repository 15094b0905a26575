/// <summary>
/// The hero commands of NetCmd.CMD_FIGHT_SERVANT_CMD (1007), the signed byte after the command id,
/// numbered as the r2c_pet_command code that answers them: 4 raise a hero's star (int hero data
/// id; answer EPC_ADDSTAR), 5 raise a hero's quality level (int hero data id; answer
/// EPC_CHALLENGE_RESULT), 30 change the fight role (int hero data id; answer 30), 31 learn or
/// raise a skill (int hero data id, short skill id; answer 31), 33 recruit a hero (short role type
/// id).
/// </summary>
public enum ClientServant
{
    SERVANT_ADD_STAR = 4,
    SERVANT_JINJIE = 5,
    SERVANT_CHANGE_FIGHT = 30,
    SERVANT_SKILL = 31,
    SERVANT_ADD = 33,
}

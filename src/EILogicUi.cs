/// <summary>
/// Sub-command byte of a hero request; the answer comes back under the same number. 39 breaks
/// heroes down (command 1013: byte 39, byte count, then an int hero data id each; answered by
/// r2c_pet_command 39); 95 raises a hero's favour with an item (command 977: byte 95, int hero data
/// id, int item object id; answered by r2c_new_2_even 95).
/// </summary>
public enum EILogicUi
{
    ELU_Decompose = 39,
    ELU_Favor = 95,
}

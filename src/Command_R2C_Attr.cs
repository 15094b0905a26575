/// <summary>
/// Sub-commands of r2c_update_attr, the signed byte after its command id; 35, 43, 66, 67 and 68
/// are bare numbers there. The numbers are what the map server sends.
/// </summary>
public enum Command_R2C_Attr
{
    eSA_SET_CUR = 1,        // int hp, short vigour, int experience, sbyte blood, short sexy (main role)
    eSA_SET_SAVEATTR = 2,   // eCSA_Number ints: every saved attribute of the main role
    eSA_SET_FIGHT = 3,      // int hero data id, sbyte attribute, int value
    eSA_SET_TMPATTR = 4,    // int hero data id, sbyte temporary attribute, int value
    eSA_SET_HATRED = 5,     // int hero data id, sbyte attribute, int value
}

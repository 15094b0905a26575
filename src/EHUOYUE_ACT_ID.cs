/// <summary>
/// Sub-commands of the activity command (EMSG_ID.EMSG_HUOYUE): 6 take an activity award box
/// (signed byte box index); r2c_chengjiu 6 answers under the same code with the boxes taken.
/// </summary>
public enum EHUOYUE_ACT_ID
{
    HUOYUE_ACT_GET = 6,
}

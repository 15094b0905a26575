/// <summary>
/// Kinds of polishing: 0 polishing with materials from the bag, the only kind the polishing screen
/// sends.
/// </summary>
public enum EPolishedType
{
    POLISHED_COMMAN = 0,
}

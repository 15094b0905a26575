/// <summary>
/// One statement of a drama script: what it does (its semantic), its words after the command, and
/// the statement that follows it (null at the end of the script).
/// </summary>
public class IcStatement
{
    public EVocabulary semantic;
    public string[] args;
    public IcStatement next;
}

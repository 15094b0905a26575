/// <summary>
/// What the hero picker (IcServantSelect) picks for: a hero for the challenge, a hero to work on
/// (the make screens), a hero to send as a guild mercenary.
/// </summary>
public enum EServantSelectType
{
    Type_Challenge,
    Type_Servant,
    Type_YongBing,
}

/// <summary>
/// The kind of a big boss, the style column of the boss table (otherdata/attrres/bigboss) as a
/// number.
/// </summary>
public enum EBigBossType
{
    Team = 0,   // a boss a team fights (the team panel lists them)
}

/// <summary>
/// A hero's place in the fight line-up, a column of the role table. Tables and star goals hold it as
/// a number.
/// </summary>
public enum eFightPosition
{
    None = 0,
    Tank = 1,
    Attack = 2,
    Support = 3,
}

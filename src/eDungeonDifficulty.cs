/// <summary>
/// A dungeon's difficulty; the index of a dungeon mode counts from normal.
/// </summary>
public enum eDungeonDifficulty
{
    normal,
    hard,
}

/// <summary>
/// The world boss reward of the player's rank: rank, then itemCount entries of items.
/// </summary>
public struct WorldBossData
{
    public int rank;
    public int itemCount;
    public WorldBossItem[] items;
}

/// <summary>
/// One world boss reward entry: an item id and its amount.
/// </summary>
public struct WorldBossItem
{
    public int itemId;
    public int num;
}

/// <summary>
/// Holds a dungeon's id, position and three map ids. Each getter re-reads the localized name or
/// description keyed by the id and stores it in a private field before returning it.
/// </summary>
public class IcDungeonInfo
{
    public int id;
    private string name;
    private string description;
    public float posX;
    public float posY;
    public int[] maps = new int[3];

    ~IcDungeonInfo()
    {
    }
    //
    // 功能接口
    //
    public string GetName()
    {
        name = Language.Get(id.ToString(), "dungeonName");
        return name;
    }

    public string GetDescription()
    {
        description = Language.Get(id.ToString(), "dungeonDesc");
        return description;
    }
}

/// <summary>
/// A node of the world map: a land (chapter), by id. IcWorldMap.SearchLandData finds it. Its name
/// is the text of its id in the "landName" sheet.
/// </summary>
public class CWorldNode
{
    public int id = 0;

    public string GetName()
    {
        return Language.Get(id.ToString(), "landName");
    }
}

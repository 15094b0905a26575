using System.Collections.Generic;

/// <summary>
/// A land (chapter) of the world map: its id, its icon, and the level maps on it in play order.
/// Its name is the text of its id in the "landName" sheet.
/// </summary>
public class stMapNodeTrace
{
    public int id = 0;
    public string strMapIcon = string.Empty;
    public List<int> m_mapIds = new List<int>();

    public string GetName()
    {
        return Language.Get(id.ToString(), "landName");
    }
}

using System.Collections.Generic;

/// <summary>
/// The world map: its lands (chapters), each with its icon and the level maps on it in play order,
/// and whether the map is open on screen.
/// </summary>
public class IcWorldMap
{
    public static readonly IcWorldMap instance = new IcWorldMap();

    /// <summary>
    /// Land id to the level map ids on it, in play order.
    /// </summary>
    private Dictionary<int, List<int>> m_nodeTrace = new Dictionary<int, List<int>>();
    private Dictionary<int, string> m_landIcon = new Dictionary<int, string>();
    /// <summary>
    /// Level map id to the land it lies on.
    /// </summary>
    private Dictionary<int, int> m_mapLand = new Dictionary<int, int>();
    private bool m_isOpen = false;

    private IcWorldMap()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/worldmap: land id, icon, then the land's level map ids (at least
    /// one). A land or map id may appear only once.
    /// </summary>
    public bool InitAll()
    {
        m_nodeTrace.Clear();
        m_landIcon.Clear();
        m_mapLand.Clear();
        m_isOpen = false;

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/worldmap", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        for (int i = 0; i < iCount; ++i)
        {
            int iLandId = 0;
            string strIcon;
            if (!p.TextGetInt(out iLandId, IcCSVFile.NEXTWORD) || m_nodeTrace.ContainsKey(iLandId)
                || !p.TextGetString(out strIcon, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            List<int> maps = new List<int>();
            int iMapId = 0;
            while (p.TextGetInt(out iMapId, IcCSVFile.NEXTWORD))
            {
                if (m_mapLand.ContainsKey(iMapId))
                {
                    IcLog.LogError(string.Format("worldmap: map {0} lies on two lands", iMapId));
                    return false;
                }
                m_mapLand.Add(iMapId, iLandId);
                maps.Add(iMapId);
            }
            if (maps.Count < 1)
            {
                return false;
            }

            m_nodeTrace.Add(iLandId, maps);
            m_landIcon.Add(iLandId, strIcon);
            p.NextLine();
        }
        return true;
    }

    public void Close()
    {
        m_isOpen = false;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A land (chapter) node on the world map screen, known by its land id (the world map table's id)
/// while it exists: Find gives the node of a land. The XinYang city land also shows the guild that
/// holds the city (SetXinYangInfo); its banner is hidden while no guild holds it. A click opens the land on
/// the world map screen (its levels, boxes and modes) once the role has reached it, the levels after the one
/// to play next locked.
/// </summary>
public class IcWorldLand : MonoBehaviour
{
    private static Dictionary<int, IcWorldLand> s_lands = new Dictionary<int, IcWorldLand>();

    [SerializeField]
    private int m_landId;
    [SerializeField]
    private GameObject m_ownerObj;
    [SerializeField]
    private UILabel m_ownerName;
    /// <summary>
    /// The land's name on the map.
    /// </summary>
    [SerializeField]
    private UILabel m_name;

    void Awake()
    {
        s_lands[m_landId] = this;
    }

    void Start()
    {
        CWorldNode node = IcWorldMap.instance.SearchLandData(m_landId);
        if (m_name != null && node != null)
        {
            m_name.text = node.GetName();
        }
    }

    /// <summary>
    /// Opens the land in normal mode with its levels shown (IcworldLandUI.OpenLandByDir), then locks the
    /// levels after the one the role plays next (IcWorldMapUI.OpenLandByLvl). A land the role has not
    /// reached only says so.
    /// </summary>
    void OnClick()
    {
        IcWorldMapUI ui = IcCommonUIManager.Instance.WorldMapUIManage;
        if (ui == null || ui.WorldLandUI == null)
        {
            return;
        }
        if (!IcWorldMap.instance.IsCanOpenLand(m_landId))
        {
            IcMessageQueue.PushMessage(Language.Get("TextLandNotOpen"));
            return;
        }
        ui.WorldLandUI.OpenLandByDir(m_landId, false, 0, 0, IcWorldMap.MAP_NORMAL_MODE);
        int newMapId = IcWorldMap.instance.GetNewMapId(m_landId, IcWorldMap.MAP_NORMAL_MODE);
        ui.OpenLandByLvl(m_landId, IcWorldMap.MAP_NORMAL_MODE, IcWorldMap.instance.nodeTrace[m_landId].IndexOf(newMapId));
    }

    void OnDestroy()
    {
        IcWorldLand land;
        if (s_lands.TryGetValue(m_landId, out land) && land == this)
        {
            s_lands.Remove(m_landId);
        }
    }

    /// <summary>
    /// The node of land landId on screen; null when none is.
    /// </summary>
    public static IcWorldLand Find(int landId)
    {
        IcWorldLand land;
        return s_lands.TryGetValue(landId, out land) ? land : null;
    }

    /// <summary>
    /// Shows the guild that holds XinYang city, as the guild data last read it.
    /// </summary>
    public void SetXinYangInfo()
    {
        string owner = CGameWorld.GetGuildDataManage().GetXinYangCityOwnerName();
        bool bOwned = !string.IsNullOrEmpty(owner);
        if (m_ownerObj != null)
        {
            m_ownerObj.SetActive(bOwned);
        }
        if (m_ownerName != null)
        {
            m_ownerName.text = bOwned ? owner : string.Empty;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A land (chapter) node on the world map screen, known by its land id (the world map table's id)
/// while it exists: Find gives the node of a land. The XinYang city land also shows the guild that
/// holds the city (SetXinYangInfo); its banner is hidden while no guild holds it.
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

    void Awake()
    {
        s_lands[m_landId] = this;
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

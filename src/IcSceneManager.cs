using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the map table and the map the player is on. It sits on the scene's root object, which is
/// the scene root: map content hangs under it. A map change is asked for and made on a later
/// OnUpdate behind the loading screen, so right after asking the caller still sees the map it is
/// leaving.
/// </summary>
public class IcSceneManager : MonoBehaviour
{
    private const string MapTableFile = "otherdata/attrres/map";

    private Dictionary<int, IcMapSetting> m_mapSettings = new Dictionary<int, IcMapSetting>();
    private IcMapSetting m_citySetting = null;
    private CBaseMap m_currentMap = null;
    private bool m_bReturnToCity = false;

    /// <summary>
    /// Loads the map table; false when it is missing, malformed, or has no city map.
    /// </summary>
    public bool Init()
    {
        m_currentMap = null;
        m_bReturnToCity = false;
        return LoadMapSettings();
    }

    public Transform GetSceneRoot()
    {
        return transform;
    }

    /// <summary>
    /// Null until a map has been entered.
    /// </summary>
    public CBaseMap GetCurrentMap()
    {
        return m_currentMap;
    }

    /// <summary>
    /// Enters the map change asked for since the last call.
    /// </summary>
    public void OnUpdate()
    {
        if (!m_bReturnToCity)
        {
            return;
        }
        m_bReturnToCity = false;

        EnterMap(m_citySetting);

        LorviVanManager ui = CGameWorld.GetUIManager();
        ui.ChangeToMain(true);
        ui.HideLoading("cityui");
    }

    /// <summary>
    /// Asks to go to the city map (the table's city) and shows the loading screen; the city is
    /// entered on the next OnUpdate. Nothing happens on the city itself or before Init.
    /// </summary>
    public void ReturnToCity()
    {
        if (m_citySetting == null || (m_currentMap != null && m_currentMap.IsMainCityMap()))
        {
            return;
        }

        m_bReturnToCity = true;
        CGameWorld.GetUIManager().ShowLoading();
    }

    /// <summary>
    /// The new map replaces the current one, and the fight role is put on it at its born point.
    /// </summary>
    private void EnterMap(IcMapSetting setting)
    {
        m_currentMap = new CBaseMap(setting, false);

        IcRole role = CGameWorld.FightRole();
        if (role != null)
        {
            role.m_initPosition = m_currentMap.GetBornPosition();
            role.m_initRotation = m_currentMap.GetBornRotation();
            m_currentMap.AddRole(role);
            role.Enable();
        }
    }

    /// <summary>
    /// After the "yinku" count, each row is: id, map type, sub type, dungeon id, dungeon difficulty,
    /// state bits, file name, born x, born z, born rotation (degrees about the up axis). Types and
    /// difficulty are the numbers of eMapType, eMapTypeSub and eDungeonDifficulty.
    /// </summary>
    private bool LoadMapSettings()
    {
        m_mapSettings.Clear();
        m_citySetting = null;

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable(MapTableFile, out iCount);
        if (p == null) return false;
        if (iCount <= 0) return false;
        for (int i = 0; i < iCount; ++i)
        {
            IcMapSetting setting = new IcMapSetting();
            int iMapType = 0;
            int iSubType = 0;
            int iDifficulty = 0;
            string strStateAttr = null;
            long lStateAttr = 0;
            int iBornX = 0;
            int iBornY = 0;
            float fBornRotation = 0f;

            if (!p.TextGetInt(out setting.id, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iMapType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iSubType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out setting.dungeonId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iDifficulty, IcCSVFile.NEXTWORD)
                || !p.TextGetString(out strStateAttr, IcCSVFile.NEXTWORD)
                || !long.TryParse(strStateAttr, out lStateAttr)
                || !p.TextGetString(out setting.fileName, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iBornX, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iBornY, IcCSVFile.NEXTWORD)
                || !p.TextGetFloat(out fBornRotation, IcCSVFile.NEXTWORD))
            {
                IcLog.LogError(string.Format("map table: bad row {0}", i + 1));
                return false;
            }
            p.NextLine();

            if (m_mapSettings.ContainsKey(setting.id))
            {
                IcLog.LogError(string.Format("map table: map {0} listed twice", setting.id));
                return false;
            }

            setting.mapType = (eMapType)iMapType;
            setting.subType = (eMapTypeSub)iSubType;
            setting.dungeonDifficulty = (eDungeonDifficulty)iDifficulty;
            setting.stateAttr = lStateAttr;
            setting.bornPointX = iBornX;
            setting.bornPointY = iBornY;
            setting.bornRotation = fBornRotation;
            m_mapSettings.Add(setting.id, setting);

            // The first city row is the city that ReturnToCity goes to.
            if (m_citySetting == null && setting.mapType == eMapType.eMapTypeCity)
            {
                m_citySetting = setting;
            }
        }

        if (m_citySetting == null)
        {
            IcLog.LogError("map table: no city map");
            return false;
        }
        return true;
    }
}

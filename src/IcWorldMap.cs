using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map: its lands (chapters), each with its icon and the level maps on it in play order
/// (the normal-mode maps, then as many hard-mode ones), the treasure boxes of each land (three, each
/// opened by a number of the land's stars), how far the role has come (a land opens when the normal
/// maps of the land before it are passed; the hard mode of a land when its normal maps are), and
/// whether the map is open on screen.
/// </summary>
public class IcWorldMap
{
    public static readonly IcWorldMap instance = new IcWorldMap();

    /// <summary>
    /// Land id to the land, with its level map ids in play order.
    /// </summary>
    private Dictionary<int, stMapNodeTrace> m_mapNodeTrace = new Dictionary<int, stMapNodeTrace>();
    /// <summary>
    /// Level map id to the land it lies on.
    /// </summary>
    private Dictionary<int, int> m_mapLand = new Dictionary<int, int>();
    /// <summary>
    /// Land id to its level map ids in play order (the lists of m_mapNodeTrace).
    /// </summary>
    private Dictionary<int, List<int>> m_nodeTrace = new Dictionary<int, List<int>>();
    /// <summary>
    /// Land id to the stars each of its boxes needs.
    /// </summary>
    private Dictionary<int, int[]> m_boxStars = new Dictionary<int, int[]>();
    private bool m_isOpen = false;
    /// <summary>
    /// Set to show every land and mode open whatever the progress (ShowAllLevel).
    /// </summary>
    private bool m_bShowAll = false;

    /// <summary>
    /// Treasure boxes of a land, and the modes of a land's maps (0 normal, 1 hard).
    /// </summary>
    public const int MAX_CHAPTER_BOX = 3;
    public const int MAP_NORMAL_MODE = 0;
    public const int MAP_HARD_MODE = 1;
    private const int MAX_MAP_MODE = 2;
    /// <summary>
    /// Level maps of one mode on one page of a land; more pages need the page buttons.
    /// </summary>
    private const int LEVEL_GROUP_NUM = 10;
    /// <summary>
    /// Where the levels of a page sit on the land screen: the first at x -360, then 80 apart,
    /// every other one raised 120.
    /// </summary>
    private const float LEVEL_START_X = -360f;
    private const float LEVEL_SPACE_X = 80f;
    private const float LEVEL_RAISE_Y = 120f;
    /// <summary>
    /// The dungeon command and its "take a land's treasure box" request.
    /// </summary>
    private const short CMD_DUNGEON = 1112;
    private const sbyte DUNGEON_CHAPTER_AWARD = 8;
    /// <summary>
    /// The save attribute whose bits mark the boxes taken: bit (land id - 1) * 3 + box index.
    /// </summary>
    private const int SAVE_CHAPTER_BOX = 11;

    /// <summary>
    /// Land id to the contents of its three boxes.
    /// </summary>
    public Dictionary<int, stChapterAward[]> m_oChapterAward = new Dictionary<int, stChapterAward[]>();

    /// <summary>
    /// Land id to its level map ids, normal-mode ones first.
    /// </summary>
    public Dictionary<int, List<int>> nodeTrace
    {
        get { return m_nodeTrace; }
    }

    /// <summary>
    /// Land id to the land.
    /// </summary>
    public Dictionary<int, stMapNodeTrace> mapNodeTrace
    {
        get { return m_mapNodeTrace; }
    }

    public bool isOpen
    {
        get { return m_isOpen; }
    }

    /// <summary>
    /// The level map the current task leads to (IcCommonUIManager.TaskMapId); 0 for none.
    /// </summary>
    public int TaskMapId
    {
        get { return IcCommonUIManager.Instance == null ? 0 : IcCommonUIManager.Instance.TaskMapId; }
    }

    private IcWorldMap()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/worldmap: land id, icon, then the land's level map ids (at least
    /// one). A land or map id may appear only once.
    /// </summary>
    public bool InitAll()
    {
        m_mapNodeTrace.Clear();
        m_mapLand.Clear();
        m_nodeTrace.Clear();
        m_isOpen = false;

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/worldmap", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        for (int i = 0; i < iCount; ++i)
        {
            int iLandId = 0;
            string strIcon;
            if (!p.TextGetInt(out iLandId, IcCSVFile.NEXTWORD) || m_mapNodeTrace.ContainsKey(iLandId)
                || !p.TextGetString(out strIcon, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            stMapNodeTrace trace = new stMapNodeTrace();
            trace.id = iLandId;
            trace.strMapIcon = strIcon;
            int iMapId = 0;
            while (p.TextGetInt(out iMapId, IcCSVFile.NEXTWORD))
            {
                if (m_mapLand.ContainsKey(iMapId))
                {
                    IcLog.LogError(string.Format("worldmap: map {0} lies on two lands", iMapId));
                    return false;
                }
                m_mapLand.Add(iMapId, iLandId);
                trace.m_mapIds.Add(iMapId);
            }
            if (trace.m_mapIds.Count < 1)
            {
                return false;
            }

            m_mapNodeTrace.Add(iLandId, trace);
            m_nodeTrace.Add(iLandId, trace.m_mapIds);
            p.NextLine();
        }
        return LoadChapterAward();
    }

    /// <summary>
    /// Reads otherdata/attrres/chapteraward: land id, then for each of the three boxes the stars it
    /// needs, its money, its premium money and EPresetConstant.EPC_ChapterBox pairs of item id and
    /// count (item id 0: no item). Every land of the world map needs a row.
    /// </summary>
    private bool LoadChapterAward()
    {
        m_oChapterAward.Clear();
        m_boxStars.Clear();
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/chapteraward", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            int iLandId;
            if (!p.TextGetInt(out iLandId, IcCSVFile.NEXTWORD) || !m_mapNodeTrace.ContainsKey(iLandId) || m_oChapterAward.ContainsKey(iLandId))
            {
                return false;
            }
            int[] stars = new int[MAX_CHAPTER_BOX];
            stChapterAward[] awards = new stChapterAward[MAX_CHAPTER_BOX];
            for (int iBox = 0; iBox < MAX_CHAPTER_BOX; ++iBox)
            {
                stChapterAward award = new stChapterAward();
                if (!p.TextGetInt(out stars[iBox], IcCSVFile.NEXTWORD)
                    || !p.TextGetInt(out award.m_iMoney, IcCSVFile.NEXTWORD)
                    || !p.TextGetInt(out award.m_vipMoney, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                for (int iItem = 0; iItem < award.m_pItems.Length; ++iItem)
                {
                    if (!p.TextGetInt(out award.m_pItems[iItem].m_iItemId, IcCSVFile.NEXTWORD)
                        || !p.TextGetInt(out award.m_pItems[iItem].m_iItemNum, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                }
                awards[iBox] = award;
            }
            m_boxStars.Add(iLandId, stars);
            m_oChapterAward.Add(iLandId, awards);
            p.NextLine();
        }
        foreach (int iLandId in m_mapNodeTrace.Keys)
        {
            if (!m_oChapterAward.ContainsKey(iLandId))
            {
                IcLog.LogError(string.Format("chapteraward: land {0} has no boxes", iLandId));
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The land the level map lies on; -1 for a map on no land (the city, activity maps).
    /// </summary>
    public int GetLandIdByMapId(int iMapId)
    {
        int iLandId;
        return m_mapLand.TryGetValue(iMapId, out iLandId) ? iLandId : -1;
    }

    /// <summary>
    /// The land with this id; null when there is none.
    /// </summary>
    public stMapNodeTrace FindLevelTrace(int iLandId)
    {
        stMapNodeTrace trace;
        return m_mapNodeTrace.TryGetValue(iLandId, out trace) ? trace : null;
    }

    /// <summary>
    /// The land screen node of the land, while it exists.
    /// </summary>
    public IcWorldLand SearchLand(int iLandId)
    {
        return IcWorldLand.Find(iLandId);
    }

    /// <summary>
    /// The land as a node of the world map (its id and name); null for an id that is no land.
    /// </summary>
    public CWorldNode SearchLandData(int iLandId)
    {
        if (!m_mapNodeTrace.ContainsKey(iLandId))
        {
            return null;
        }
        CWorldNode node = new CWorldNode();
        node.id = iLandId;
        return node;
    }

    /// <summary>
    /// The stars the role has on the land's maps (both modes).
    /// </summary>
    public int GetFinishedStar(int iLandId)
    {
        List<int> maps;
        if (!m_nodeTrace.TryGetValue(iLandId, out maps))
        {
            return 0;
        }
        int iStar = 0;
        foreach (int iMapId in maps)
        {
            iStar += CGameWorld.MainRole().GetGuanStar(iMapId);
        }
        return iStar;
    }

    /// <summary>
    /// The stars box iIndex (0 to 2) of the land needs; 0 for a box the table does not hold.
    /// </summary>
    public int GetBaoXiangStarNum(int iLandId, int iIndex)
    {
        int[] stars;
        if (iIndex < 0 || iIndex >= MAX_CHAPTER_BOX || !m_boxStars.TryGetValue(iLandId, out stars))
        {
            return 0;
        }
        return stars[iIndex];
    }

    /// <summary>
    /// Whether the role took box iIndex of the land (a bit of save attribute 11).
    /// </summary>
    public bool IsGetChapterBox(int iLandId, int iIndex)
    {
        int iBit = (iLandId - 1) * MAX_CHAPTER_BOX + iIndex;
        if (iIndex < 0 || iIndex >= MAX_CHAPTER_BOX || iBit < 0 || iBit > 30)
        {
            return false;
        }
        return (CGameWorld.MainRole().GetSaveAttr((long)SAVE_CHAPTER_BOX) & (1 << iBit)) != 0;
    }

    /// <summary>
    /// Asks for box iIndex of the land. Packet: short 1112, sbyte 8, short land id, sbyte box index;
    /// answered by r2c_dungeon 8 (sbyte EToClientMsg), which redraws the world map.
    /// </summary>
    public void SendGetChapterAward(short iLandId, sbyte iIndex)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        if (pPacket == null)
        {
            return;
        }
        pPacket.WriteShort(CMD_DUNGEON);
        pPacket.WriteByte(DUNGEON_CHAPTER_AWARD);
        pPacket.WriteShort(iLandId);
        pPacket.WriteByte(iIndex);
        pNet.Send(pPacket);
    }

    /// <summary>
    /// Whether the land is open: the first land always; another once every normal-mode map of the
    /// land before it (by id) is passed. All lands are open while ShowAllLevel is on.
    /// </summary>
    public bool IsCanOpenLand(int iLandId)
    {
        if (!m_nodeTrace.ContainsKey(iLandId))
        {
            return false;
        }
        if (m_bShowAll)
        {
            return true;
        }
        int iPrevLand = -1;
        foreach (int iId in m_nodeTrace.Keys)
        {
            if (iId < iLandId && iId > iPrevLand)
            {
                iPrevLand = iId;
            }
        }
        return iPrevLand < 0 || IsModePassed(iPrevLand, MAP_NORMAL_MODE);
    }

    /// <summary>
    /// Whether the mode (0 normal, 1 hard) of the land is open: the normal mode with the land, the
    /// hard mode once every normal-mode map of the land is passed.
    /// </summary>
    public bool IsCanOpenMode(int iLandId, int iMode)
    {
        if (!IsCanOpenLand(iLandId))
        {
            return false;
        }
        if (iMode == MAP_NORMAL_MODE || m_bShowAll)
        {
            return true;
        }
        return iMode == MAP_HARD_MODE && IsModePassed(iLandId, MAP_NORMAL_MODE);
    }

    /// <summary>
    /// The map of the mode the role plays next on the land: the first one it has not passed, or
    /// the last one when all are passed; 0 when the land has no map of that mode.
    /// </summary>
    public int GetNewMapId(int iLandId, int iMode)
    {
        List<int> maps = GetModeMaps(iLandId, iMode);
        if (maps.Count == 0)
        {
            return 0;
        }
        foreach (int iMapId in maps)
        {
            if (CGameWorld.MainRole().GetGuanStar(iMapId) <= 0)
            {
                return iMapId;
            }
        }
        return maps[maps.Count - 1];
    }

    /// <summary>
    /// Where the level map sits on its land's screen, by its place in its mode and page (see
    /// LEVEL_START_X); the origin for a map the land does not hold.
    /// </summary>
    public Vector3 GetLevelUIPos(int iLandId, int iMapId)
    {
        List<int> maps;
        if (!m_nodeTrace.TryGetValue(iLandId, out maps))
        {
            return Vector3.zero;
        }
        int index = maps.IndexOf(iMapId);
        if (index < 0)
        {
            return Vector3.zero;
        }
        int perMode = Mathf.Max(1, maps.Count / MAX_MAP_MODE);
        int place = index % perMode % LEVEL_GROUP_NUM;
        return new Vector3(LEVEL_START_X + place * LEVEL_SPACE_X, (place % 2) * LEVEL_RAISE_Y, 0f);
    }

    /// <summary>
    /// Whether the land has more maps of a mode than one page shows.
    /// </summary>
    public bool IsShowChange(int iLandId)
    {
        return GetModeMaps(iLandId, MAP_NORMAL_MODE).Count > LEVEL_GROUP_NUM;
    }

    /// <summary>
    /// Whether there is a page after (bNext) or before the page iGroup of the land.
    /// </summary>
    public bool IsNeedChange(int iLandId, int iGroup, bool bNext)
    {
        if (!bNext)
        {
            return iGroup > 0;
        }
        return (iGroup + 1) * LEVEL_GROUP_NUM < GetModeMaps(iLandId, MAP_NORMAL_MODE).Count;
    }

    /// <summary>
    /// Shows every land and mode open (bShow), or only those the role has reached.
    /// </summary>
    public void ShowAllLevel(bool bShow)
    {
        m_bShowAll = bShow;
        IcWorldMapUI ui = IcCommonUIManager.Instance == null ? null : IcCommonUIManager.Instance.WorldMapUIManage;
        if (ui != null)
        {
            ui.UpdateFromServer();
        }
    }

    public void Open()
    {
        m_isOpen = true;
    }

    public void Close()
    {
        m_isOpen = false;
    }

    /// <summary>
    /// The land's maps of the mode: the first half of its list for the normal mode, the second for
    /// the hard one.
    /// </summary>
    private List<int> GetModeMaps(int iLandId, int iMode)
    {
        List<int> result = new List<int>();
        List<int> maps;
        if (!m_nodeTrace.TryGetValue(iLandId, out maps) || iMode < 0 || iMode >= MAX_MAP_MODE)
        {
            return result;
        }
        int perMode = maps.Count / MAX_MAP_MODE;
        if (perMode == 0)
        {
            if (iMode == MAP_NORMAL_MODE)
            {
                result.AddRange(maps);
            }
            return result;
        }
        result.AddRange(maps.GetRange(iMode * perMode, perMode));
        return result;
    }

    /// <summary>
    /// Whether every map of the land's mode has stars.
    /// </summary>
    private bool IsModePassed(int iLandId, int iMode)
    {
        foreach (int iMapId in GetModeMaps(iLandId, iMode))
        {
            if (CGameWorld.MainRole().GetGuanStar(iMapId) <= 0)
            {
                return false;
            }
        }
        return true;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the map, dungeon, big boss and team battle tables, and the map the player is on. It sits
/// on the scene's root object, which is the scene root: map content hangs under it. A map change is
/// asked for and made on a later OnUpdate behind the loading screen, so right after asking the
/// caller still sees the map it is leaving. A map of the map server is asked for with
/// ChangeToMapServer and entered when the server answers (r2c_dungeon eEnter); a client map is run
/// by the client alone.
/// </summary>
public class IcSceneManager : MonoBehaviour
{
    private const string MapTableFile = "otherdata/attrres/map";
    private const string BigBossTableFile = "otherdata/attrres/bigboss";
    private const string TuanZhanTableFile = "otherdata/attrres/tuanzhan";
    private const string DungeonTableFile = "otherdata/attrres/dungeon";

    /// <summary>
    /// The dungeon command to the map server: id, code (sbyte), then the code's fields.
    /// Enter: short map id, sbyte 1 to enter the same dungeon once more (0 otherwise); the server
    /// answers r2c_dungeon eEnter or eEnterDungeonFail. Leave: nothing more. Map loaded: short map
    /// id, sent once a map of the map server is entered, and by a wave of a map the client runs that
    /// asks for its roles (CBaseMap.LoadWave) (the server then sends the role's data and
    /// r2c_even ERE_INIT_END). Quick fight (sweep): short map id, sbyte sweeps; answered by
    /// r2c_dungeon eQuickPlay. Code 4 is the kill report (IcGameHandler) and 5 the card request
    /// (IcCombatSettlementCardUI).
    /// </summary>
    private const short CMD_DUNGEON = 1112;
    private const sbyte DUNGEON_ENTER = 1;
    private const sbyte DUNGEON_LEAVE = 2;
    public const sbyte DUNGEON_MAP_LOADED = 3;
    private const sbyte DUNGEON_QUICK_FIGHT = 6;

    /// <summary>
    /// Height of the ground of the maps' scenes: the stand-in scenes are flat ground at 0.
    /// </summary>
    private const float GROUND_HEIGHT = 0f;

    private Dictionary<int, IcMapSetting> m_mapSettings = new Dictionary<int, IcMapSetting>();
    private Dictionary<int, CBigBossBaseInfo> m_bigBosses = new Dictionary<int, CBigBossBaseInfo>();
    private List<CBigBossBaseInfo> m_bigBossList = new List<CBigBossBaseInfo>();
    private Dictionary<int, IcDungeonInfo> m_dungeons = new Dictionary<int, IcDungeonInfo>();
    private Dictionary<int, stTuanZhanInfo> m_tuanZhans = new Dictionary<int, stTuanZhanInfo>();
    private IcMapSetting m_citySetting = null;
    private CBaseMap m_currentMap = null;

    // The map change asked for (null: none): whether the client runs the map, whether the fight
    // role keeps its m_initPosition instead of the born point, whether the map server is told once
    // the map is entered, whether the fight starts at wave 1; and the fight's roles to put on it.
    private IcMapSetting m_nextSetting = null;
    private bool m_bNextClientMap = false;
    private bool m_bNextUseInitPosition = false;
    private bool m_bNextNotifyServer = false;
    private bool m_bNextLoadWaves = false;
    private List<IcRole> m_nextFightRoles = new List<IcRole>();

    /// <summary>
    /// The result (seconds, stars) of a won fight whose settlement window has not loaded yet; null
    /// when none waits.
    /// </summary>
    private int[] m_pendingSettlement = null;

    /// <summary>
    /// Loads the map, dungeon, big boss and team battle tables; false when one is missing or
    /// malformed, or the map table has no city map.
    /// </summary>
    public bool Init()
    {
        m_currentMap = null;
        m_nextSetting = null;
        m_nextFightRoles.Clear();
        return LoadMapSettings() && LoadDungeons() && LoadBigBosses() && LoadTuanZhans();
    }

    /// <summary>
    /// True while the game runs slower than real time (the slow motion of a fight's last blow).
    /// </summary>
    public bool isSlowMotion
    {
        get
        {
            return Time.timeScale < 1f;
        }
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
    /// The map table's record, or null.
    /// </summary>
    public IcMapSetting GetMapSetting(int iMapId)
    {
        IcMapSetting setting = null;
        m_mapSettings.TryGetValue(iMapId, out setting);
        return setting;
    }

    /// <summary>
    /// The map of a dungeon (the map table's dungeon id) at a difficulty, or null.
    /// </summary>
    public IcMapSetting GetMapSetting(int iDungeonId, eDungeonDifficulty eDifficulty)
    {
        foreach (IcMapSetting setting in m_mapSettings.Values)
        {
            if (setting.dungeonId == iDungeonId && setting.dungeonDifficulty == eDifficulty)
            {
                return setting;
            }
        }
        return null;
    }

    /// <summary>
    /// The dungeon the map belongs to (the map table's dungeon id), or null.
    /// </summary>
    public IcDungeonInfo GetDungeonInfo(int iMapId)
    {
        IcMapSetting setting = GetMapSetting(iMapId);
        IcDungeonInfo info = null;
        if (setting != null)
        {
            m_dungeons.TryGetValue(setting.dungeonId, out info);
        }
        return info;
    }

    /// <summary>
    /// The big bosses of a kind, in table order.
    /// </summary>
    public List<CBigBossBaseInfo> FindBigBossList(EBigBossType eType)
    {
        return m_bigBossList.FindAll(b => b.m_iStyle == eType);
    }

    /// <summary>
    /// The big boss of the boss table with this id, or null.
    /// </summary>
    public CBigBossBaseInfo FindBigBoss(int iId)
    {
        CBigBossBaseInfo info = null;
        m_bigBosses.TryGetValue(iId, out info);
        return info;
    }

    /// <summary>
    /// The team battle of the team battle table with this id (100 the nation war, 101 the world
    /// boss), or null.
    /// </summary>
    public stTuanZhanInfo FindTuanZhanInfo(int iId)
    {
        stTuanZhanInfo info = null;
        m_tuanZhans.TryGetValue(iId, out info);
        return info;
    }

    /// <summary>
    /// The world point of a map point the server gives as x and z (server coordinates are world x
    /// and z, as the map table's born points). With raycast the height is where a ray cast down
    /// from above meets the scene's ground.
    /// </summary>
    public Vector3 GetPosition(int x, int z, eMapHeightType eHeightType = eMapHeightType.raycast)
    {
        float y = 0f;
        switch (eHeightType)
        {
            case eMapHeightType.raycast:
                y = GROUND_HEIGHT;
                break;
        }
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Enters the map change asked for since the last call: the fight role and the fight's roles
    /// are put on the new map, the map's main window opens behind the loading screen, and the map
    /// server hears that the map is loaded when it was asked to.
    /// </summary>
    public void OnUpdate()
    {
        if (m_pendingSettlement != null && IcCommonUIManager.Instance.CombatSettlementManage != null)
        {
            IcCommonUIManager.Instance.CombatSettlementManage.CalResult(m_pendingSettlement[0], m_pendingSettlement[1]);
            m_pendingSettlement = null;
        }
        if (m_nextSetting == null)
        {
            return;
        }
        IcMapSetting setting = m_nextSetting;
        m_nextSetting = null;

        if (m_currentMap != null)
        {
            m_currentMap.Leave();
        }
        CBaseMap map = new CBaseMap(setting, m_bNextClientMap);
        m_currentMap = map;
        // The settlement lists the items of this map's fight only.
        CGameWorld.GetUIDataManager().battleItemList.Clear();

        IcRole role = CGameWorld.FightRole();
        if (role != null)
        {
            if (!m_bNextUseInitPosition)
            {
                role.m_initPosition = map.GetBornPosition();
                role.m_initRotation = map.GetBornRotation();
            }
            map.AddRole(role);
            role.Enable();
        }

        foreach (IcRole fightRole in m_nextFightRoles)
        {
            if (fightRole != null)
            {
                map.AddRole(fightRole);
                fightRole.Enable();
            }
        }
        m_nextFightRoles.Clear();

        if (map.IsSkillShowMap())
        {
            AddSkillShowRole(map);
        }

        if (m_bNextLoadWaves)
        {
            map.LoadWave(1);
        }

        LorviVanManager ui = CGameWorld.GetUIManager();
        ui.ChangeToMain(true);
        ui.HideLoading(GetMainWindowName(map));
        map.OnLoaded();

        if (m_bNextNotifyServer)
        {
            SendDungeonCmd(DUNGEON_MAP_LOADED, setting.id);
        }
    }

    /// <summary>
    /// Asks to go to the city map (the table's city) and shows the loading screen; the city is
    /// entered on the next OnUpdate, and the map server hears of it when the game is online.
    /// Nothing happens on the city itself or before Init.
    /// </summary>
    public void ReturnToCity()
    {
        if (m_citySetting == null || (m_currentMap != null && m_currentMap.IsMainCityMap()))
        {
            return;
        }

        AskMapChange(m_citySetting, false, false, CGameWorld.IsGameOnline(), false);
    }

    /// <summary>
    /// Goes to a map of the map server that the server has put the role on. With bUseInitPosition
    /// the fight role stands at its m_initPosition (where the server put it), otherwise at the
    /// map's born point. bNotifyServer (false when playing offline) tells the map server once the
    /// map is loaded. An id missing from the map table changes nothing.
    /// </summary>
    public void ChangeToMap(int iMapId, bool bUseInitPosition, bool bNotifyServer = true)
    {
        IcMapSetting setting = GetMapSetting(iMapId);
        if (setting == null)
        {
            IcLog.LogError(string.Format("ChangeToMap: map {0} is not in the map table.", iMapId));
            return;
        }
        AskMapChange(setting, false, bUseInitPosition, bNotifyServer, false);
    }

    /// <summary>
    /// Goes to a map the client runs by itself (a secret realm, the skill show, or a dungeon the
    /// server hands to the client). bSaveOldFightData first saves the player's state for the
    /// settlement screens (IcCommonUIManager.SaveOldFightData); bLoadWaves starts the map's fight
    /// at wave 1 (the skill show has none). An id missing from the map table changes nothing.
    /// </summary>
    public void ChangeToClientMap(int iMapId, bool bSaveOldFightData, bool bLoadWaves)
    {
        IcMapSetting setting = GetMapSetting(iMapId);
        if (setting == null)
        {
            IcLog.LogError(string.Format("ChangeToClientMap: map {0} is not in the map table.", iMapId));
            return;
        }
        if (bSaveOldFightData)
        {
            IcCommonUIManager.Instance.SaveOldFightData(true);
        }
        AskMapChange(setting, true, false, false, bLoadWaves);
    }

    /// <summary>
    /// Asks the map server to put the role on a map, under the enter-map wait; the server answers
    /// with r2c_dungeon eEnter (or eEnterDungeonFail). False when the map is not in the map table
    /// or the request cannot be sent.
    /// </summary>
    public bool ChangeToMapServer(int iMapId)
    {
        return SendEnterMap(iMapId, false);
    }

    /// <summary>
    /// Asks the map server to enter the same dungeon once more (the settlement's "again"). False
    /// when the map is not in the map table or the request cannot be sent.
    /// </summary>
    public bool ChangeToMapServerAgain(int iMapId)
    {
        return SendEnterMap(iMapId, true);
    }

    /// <summary>
    /// Asks the map server to sweep a stage iTimes times without fighting it (the world map's
    /// sweep); the result comes as r2c_dungeon eQuickPlay. False when the map is not in the map
    /// table, the count is not 1 to 127, or the request cannot be sent.
    /// </summary>
    public bool SendQuickFight(int iMapId, int iTimes)
    {
        if (GetMapSetting(iMapId) == null || iTimes < 1 || iTimes > sbyte.MaxValue)
        {
            IcLog.LogError(string.Format("SendQuickFight: map {0}, {1} sweeps refused.", iMapId, iTimes));
            return false;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(CMD_DUNGEON);
        packet.WriteByte(DUNGEON_QUICK_FIGHT);
        packet.WriteShort(iMapId);
        packet.WriteByte(iTimes);
        return net.Send(packet);
    }

    /// <summary>
    /// The roles of the fight the server starts on the map being entered (r2c_dungeon eEnter, and
    /// the monster images of eEnterClientDungeon). Packet: sbyte count, then count x (int data id,
    /// short role type id, short level, short x, short z). A role the role manager already keeps
    /// under the id is reused. They stand on the map once it is entered, or at once when no map
    /// change is waiting.
    /// </summary>
    public void ReadFightBaseInfo(CG_CmdPacket pPacket)
    {
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iDataId = pPacket.ReadInt();
            int iTypeId = pPacket.ReadShort();
            int iLevel = pPacket.ReadShort();
            int x = pPacket.ReadShort();
            int z = pPacket.ReadShort();

            IcRole role = CGameWorld.GetRoleManager().GetRole(iDataId);
            if (role == null)
            {
                role = CGameWorld.GetRoleManager().CreateRole(iTypeId, iDataId, false, false, true);
            }
            if (role == null)
            {
                continue;
            }
            role.m_iDataId = iDataId;
            role.SetAttr(CRoleDefine.ATTR_LEVEL, iLevel);
            role.m_initPosition = GetPosition(x, z);

            if (m_nextSetting != null)
            {
                m_nextFightRoles.Add(role);
            }
            else if (m_currentMap != null)
            {
                m_currentMap.AddRole(role);
                role.Enable();
            }
        }
    }

    /// <summary>
    /// Tells the map server the role leaves the dungeon it was kept in.
    /// </summary>
    public void SendDungeonLeave()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(CMD_DUNGEON);
        packet.WriteByte(DUNGEON_LEAVE);
        net.Send(packet);
    }

    /// <summary>
    /// The map server ends a team fight (r2c_even ERE_TEAM_FIGHT_END). Packet: sbyte 1 won (0
    /// lost), short seconds the fight took. A win opens the settlement, a loss the revive panel.
    /// </summary>
    public void TeamFightEnd(CG_CmdPacket pPacket)
    {
        bool bWin = pPacket.ReadSByte() == 1;
        int iSeconds = pPacket.ReadShort();
        ShowFightEnd(bWin, iSeconds, 0);
    }

    /// <summary>
    /// The map server counts the dungeon as cleared (r2c_dungeon 50). Packet: sbyte stars won,
    /// short seconds the fight took. The settlement opens with them.
    /// </summary>
    public void RecvDungeonClear(CG_CmdPacket pPacket)
    {
        int iStars = pPacket.ReadSByte();
        int iSeconds = pPacket.ReadShort();
        ShowFightEnd(true, iSeconds, iStars);
    }

    /// <summary>
    /// The fight on the current map is over: its clock stops at the server's seconds and the map's
    /// window makes way for the settlement (a win) or the revive panel.
    /// </summary>
    private void ShowFightEnd(bool bWin, int iSeconds, int iStars)
    {
        if (m_currentMap != null)
        {
            m_currentMap.EndFight(iSeconds);
        }

        IcCommonUIManager.Instance.IsWin = bWin;
        if (!bWin)
        {
            IcCommonUIManager.Instance.ShowResurrePanel();
            return;
        }

        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("combatsettlement");
        IcCombatSettlementUI settlement = IcCommonUIManager.Instance.CombatSettlementManage;
        if (settlement != null)
        {
            settlement.CalResult(iSeconds, iStars);
        }
        else
        {
            // The window loads on a later frame: OnUpdate hands it the result once it is there.
            m_pendingSettlement = new int[] { iSeconds, iStars };
        }
    }

    /// <summary>
    /// The skill show shows the hero of IcGameHandler.m_showSkillRoleType: a role of that type
    /// stands on the map at its born point.
    /// </summary>
    private void AddSkillShowRole(CBaseMap map)
    {
        int iTypeId = CGameWorld.GetGameHandler().m_showSkillRoleType;
        if (iTypeId <= 0)
        {
            return;
        }
        IcRole role = CGameWorld.GetRoleManager().CreateRole(iTypeId, CGameWorld.GetApp().CreateId(), false, false, true);
        if (role == null)
        {
            return;
        }
        role.m_initPosition = map.GetBornPosition();
        role.m_initRotation = map.GetBornRotation();
        map.AddRole(role);
        role.Enable();
    }

    private void AskMapChange(IcMapSetting setting, bool bClientMap, bool bUseInitPosition, bool bNotifyServer, bool bLoadWaves)
    {
        m_nextSetting = setting;
        m_bNextClientMap = bClientMap;
        m_bNextUseInitPosition = bUseInitPosition;
        m_bNextNotifyServer = bNotifyServer;
        m_bNextLoadWaves = bLoadWaves;
        m_nextFightRoles.Clear();
        CGameWorld.GetUIManager().ShowLoading();
    }

    private bool SendEnterMap(int iMapId, bool bAgain)
    {
        if (GetMapSetting(iMapId) == null)
        {
            IcLog.LogError(string.Format("ChangeToMapServer: map {0} is not in the map table.", iMapId));
            return false;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(CMD_DUNGEON);
        packet.WriteByte(DUNGEON_ENTER);
        packet.WriteShort(iMapId);
        packet.WriteByte(bAgain ? 1 : 0);
        if (!net.Send(packet))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeEnterMap);
        return true;
    }

    public void SendDungeonCmd(sbyte code, int iMapId)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(CMD_DUNGEON);
        packet.WriteByte(code);
        packet.WriteShort(iMapId);
        net.Send(packet);
    }

    /// <summary>
    /// The window LorviVanManager.ChangeToMain opens for the map.
    /// </summary>
    private static string GetMainWindowName(CBaseMap map)
    {
        if (map.IsMainCityMap())
        {
            return "cityui";
        }
        if (map.IsArenaMap() || map.IsGuildLuanZhanMap() || map.IsChallengeMap())
        {
            return "arenaFightUI";
        }
        return "fightUI";
    }

    /// <summary>
    /// After the "yinku" count, each row is: id, map type, sub type, dungeon id, dungeon difficulty,
    /// state bits, file name, born x, born z, born rotation (degrees about the up axis); a level of
    /// the world map goes on with its icon, the role level it needs, its recommended fighting power,
    /// its stamina cost, its time limit (seconds, 0 none), its daily limit (0 none), the experience
    /// and the gold it gives, then the monster's role type and count (the server's) and up to four
    /// awards, item id and count (m_awardItemId keeps the ids). Types and
    /// difficulty are the numbers of eMapType, eMapTypeSub and eDungeonDifficulty; the state bits
    /// are 1 the born map, 2 the add-hp skill map, 4 level-scaled, 8 the first-login show, 16 the new
    /// players' guide, 32 only the fight role fights, 64 a random activity map.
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
            // A level of the world map goes on with its icon, then its numbers (all or none).
            if (p.TextGetString(out setting.display, IcCSVFile.NEXTWORD)
                && !(p.TextGetInt(out setting.intoLvl, IcCSVFile.NEXTWORD)
                    && p.TextGetInt(out setting.recomFight, IcCSVFile.NEXTWORD)
                    && p.TextGetInt(out setting.exhaustion, IcCSVFile.NEXTWORD)
                    && p.TextGetInt(out setting.limitTime, IcCSVFile.NEXTWORD)
                    && p.TextGetInt(out setting.limitNum, IcCSVFile.NEXTWORD)
                    && p.TextGetInt(out setting.m_awardExp, IcCSVFile.NEXTWORD)
                    && p.TextGetInt(out setting.m_awardMoney, IcCSVFile.NEXTWORD)))
            {
                IcLog.LogError(string.Format("map table: bad level numbers in row {0}", i + 1));
                return false;
            }
            int iWord;
            p.TextGetInt(out iWord, IcCSVFile.NEXTWORD);
            p.TextGetInt(out iWord, IcCSVFile.NEXTWORD);
            for (int j = 0; j < setting.m_awardItemId.Length && p.TextGetInt(out setting.m_awardItemId[j], IcCSVFile.NEXTWORD); ++j)
            {
                p.TextGetInt(out iWord, IcCSVFile.NEXTWORD);
            }
            p.NextLine();
            // The level nodes show trimName, which GetName makes.
            setting.GetName();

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

    /// <summary>
    /// After the "yinku" count, each row is: dungeon id, x and y on the world map, then its three
    /// map ids (0 none; each in the map table).
    /// </summary>
    private bool LoadDungeons()
    {
        m_dungeons.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable(DungeonTableFile, out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            IcDungeonInfo info = new IcDungeonInfo();
            bool bOk = p.TextGetInt(out info.id, IcCSVFile.NEXTWORD)
                && p.TextGetFloat(out info.posX, IcCSVFile.NEXTWORD)
                && p.TextGetFloat(out info.posY, IcCSVFile.NEXTWORD);
            for (int j = 0; bOk && j < info.maps.Length; ++j)
            {
                bOk = p.TextGetInt(out info.maps[j], IcCSVFile.NEXTWORD)
                    && (info.maps[j] == 0 || GetMapSetting(info.maps[j]) != null);
            }
            if (!bOk || m_dungeons.ContainsKey(info.id))
            {
                IcLog.LogError(string.Format("dungeon table: bad row {0}", i + 1));
                return false;
            }
            p.NextLine();
            m_dungeons.Add(info.id, info);
        }
        return true;
    }

    /// <summary>
    /// After the "yinku" count, each row is: boss id, map id (in the map table), style (the number
    /// of EBigBossType), dungeon level.
    /// </summary>
    private bool LoadBigBosses()
    {
        m_bigBosses.Clear();
        m_bigBossList.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable(BigBossTableFile, out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            CBigBossBaseInfo info = new CBigBossBaseInfo();
            int iStyle = 0;
            if (!p.TextGetInt(out info.m_iId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out info.m_iMapId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iStyle, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out info.m_iFbLvl, IcCSVFile.NEXTWORD))
            {
                IcLog.LogError(string.Format("bigboss table: bad row {0}", i + 1));
                return false;
            }
            p.NextLine();

            if (m_bigBosses.ContainsKey(info.m_iId) || GetMapSetting(info.m_iMapId) == null)
            {
                IcLog.LogError(string.Format("bigboss table: boss {0} listed twice or on an unknown map", info.m_iId));
                return false;
            }
            info.m_iStyle = (EBigBossType)iStyle;
            m_bigBosses.Add(info.m_iId, info);
            m_bigBossList.Add(info);
        }
        return true;
    }

    /// <summary>
    /// After the "yinku" count, each row is: id, pk (1 players fight each other), most roles,
    /// begin and end time (HHMM), the two born points (x1, y1, x2, y2), then for each of the three
    /// level brackets: min level, max level, map id (in the map table).
    /// </summary>
    private bool LoadTuanZhans()
    {
        m_tuanZhans.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable(TuanZhanTableFile, out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            stTuanZhanInfo info = new stTuanZhanInfo();
            int iPk = 0;
            bool bOk = p.TextGetInt(out info.iId, IcCSVFile.NEXTWORD)
                && p.TextGetInt(out iPk, IcCSVFile.NEXTWORD)
                && p.TextGetInt(out info.iMaxRole, IcCSVFile.NEXTWORD)
                && p.TextGetInt(out info.iBeginTime, IcCSVFile.NEXTWORD)
                && p.TextGetInt(out info.iEndTime, IcCSVFile.NEXTWORD);
            for (int j = 0; bOk && j < 2; ++j)
            {
                bOk = p.TextGetInt(out info.iBrithX[j], IcCSVFile.NEXTWORD)
                    && p.TextGetInt(out info.iBrithY[j], IcCSVFile.NEXTWORD);
            }
            for (int j = 0; bOk && j < 3; ++j)
            {
                int iMapId = 0;
                bOk = p.TextGetInt(out info.iMinLvl[j], IcCSVFile.NEXTWORD)
                    && p.TextGetInt(out info.iMaxLvl[j], IcCSVFile.NEXTWORD)
                    && p.TextGetInt(out iMapId, IcCSVFile.NEXTWORD);
                info.mapSetting[j] = GetMapSetting(iMapId);
                bOk = bOk && info.mapSetting[j] != null;
            }
            if (!bOk || m_tuanZhans.ContainsKey(info.iId))
            {
                IcLog.LogError(string.Format("tuanzhan table: bad row {0}", i + 1));
                return false;
            }
            p.NextLine();

            info.bPk = iPk != 0;
            m_tuanZhans.Add(info.iId, info);
        }
        return true;
    }
}

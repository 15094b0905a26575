using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map the player is on: its table record, the roles standing on it, the items dropped on it,
/// its fight and its trigger system. A client map is one the client runs by itself, without the
/// map server. The roles of the level are every role on the map but the player's fight role and
/// main role. A fight runs in waves (the floors of the trial tower): LoadWave starts one, and the
/// fight clock runs while a wave is being fought.
/// </summary>
public class CBaseMap
{
    /// <summary>
    /// Bits of the map table's state column (IcMapSetting.stateAttr).
    /// </summary>
    private const long STATE_BORN = 1;              // the map a new role starts on
    private const long STATE_HP_SKILL = 2;          // the fight's add-hp skill can be used here
    private const long STATE_FIRST_LOGIN_SHOW = 8;  // the show played at the first login
    private const long STATE_NEW_GUIDE = 16;        // the new players' guide is played here
    private const long STATE_ONLY_FIGHT_ROLE = 32;  // only the fight role fights: no followers
    private const long STATE_RANDOM = 64;           // a random activity map, fought against the clock

    public IcMapSetting m_setting = null;

    /// <summary>
    /// Set while the map waits for the server's answer to something the client did on it alone
    /// (the escort skip), so that a lost link shows the reconnect wait here.
    /// </summary>
    public bool m_bShowReconnectWaitingUI = false;

    /// <summary>
    /// The map's id in the map table.
    /// </summary>
    public int m_iId = 0;

    private bool m_bClientMap = false;
    private bool m_bLoaded = false;
    private float m_fTimeOnMap = 0f;
    private float m_fFightTime = 0f;
    private bool m_bFighting = false;
    private bool m_bFightUIShown = false;
    private int m_iCurrentWave = 0;
    private Dictionary<long, IcRole> m_roles = new Dictionary<long, IcRole>();
    private List<CIsObject> m_dropItems = new List<CIsObject>();
    private IcTriggerSystem m_triggerSystem = new IcTriggerSystem();

    public CBaseMap(IcMapSetting setting, bool bClientMap)
    {
        m_setting = setting;
        m_iId = setting.id;
        m_bClientMap = bClientMap;
    }

    public IcRole GetRole(long id)
    {
        IcRole role = null;
        m_roles.TryGetValue(id, out role);
        return role;
    }

    /// <summary>
    /// A role added again under the same id replaces the first.
    /// </summary>
    public void AddRole(IcRole role)
    {
        if (role == null)
        {
            return;
        }
        m_roles[role.GetId()] = role;
    }

    /// <summary>
    /// Counts the seconds spent on the map, and the fight's seconds while a wave is fought.
    /// </summary>
    public void Update()
    {
        m_fTimeOnMap += Time.deltaTime;
        if (m_bFighting)
        {
            m_fFightTime += Time.deltaTime;
        }
        // The first frame the map is loaded and its fight screen has started, the screen is told
        // the map (its name, heroes, skills, star goals) and the level's boss.
        IcFightUIMessage fightUI = IcCommonUIManager.Instance != null ? IcCommonUIManager.Instance.FightUIMessageManage : null;
        if (m_bLoaded && !m_bFightUIShown && fightUI != null)
        {
            m_bFightUIShown = true;
            fightUI.UpdateInfo(this);
            fightUI.InitBossInfo();
        }
    }

    public IcTriggerSystem GetTriggerSystem()
    {
        return m_triggerSystem;
    }

    /// <summary>
    /// Marks every role on the map with a sphere.
    /// </summary>
    public void DrawAssist()
    {
        IcDebugGizmos gizmos = CGameWorld.GetDebugGizmos();
        if (gizmos == null)
        {
            return;
        }

        foreach (IcRole role in m_roles.Values)
        {
            gizmos.DrawSphere(eDebugGizmosType.role, role.GetId(), role.GetPosition(), 0.5f, Color.green);
        }
    }

    /// <summary>
    /// The born point of the map table: bornPointX and bornPointY are world x and z.
    /// </summary>
    public Vector3 GetBornPosition()
    {
        return new Vector3(m_setting.bornPointX, 0f, m_setting.bornPointY);
    }

    public Quaternion GetBornRotation()
    {
        return Quaternion.Euler(0f, m_setting.bornRotation, 0f);
    }

    public eMapType GetMapType()
    {
        return m_setting.mapType;
    }

    public eMapTypeSub GetMapTypeSub()
    {
        return m_setting.subType;
    }

    public eDungeonDifficulty GetDungeonDifficulty()
    {
        return m_setting.dungeonDifficulty;
    }

    public bool IsMainCityMap()
    {
        return m_setting.mapType == eMapType.eMapTypeCity;
    }

    public bool IsArenaMap()
    {
        return m_setting.mapType == eMapType.eMapType_arena;
    }

    public bool IsGuildLuanZhanMap()
    {
        return m_setting.mapType == eMapType.eMapType_guild_luanzhan;
    }

    public bool IsChallengeMap()
    {
        return m_setting.IsChallengeMap();
    }

    public bool IsTeamMap()
    {
        return m_setting.mapType == eMapType.eMapType_dungeon_team;
    }

    public bool IsWorldBossMap()
    {
        return m_setting.mapType == eMapType.eMapType_world_boss;
    }

    public bool IsTaskMap()
    {
        return m_setting.IsTaskMap();
    }

    public bool IsYuanZhengMap()
    {
        return m_setting.IsYuanZhengMap();
    }

    /// <summary>
    /// The trial tower (楼): the trial map, fought floor by floor.
    /// </summary>
    public bool IsLouMap()
    {
        return m_setting.IsShiLianMap();
    }

    public bool IsYuanZhengOrShiLianMap()
    {
        return m_setting.IsYuanZhengMap() || m_setting.IsShiLianMap();
    }

    public bool IsBornMap()
    {
        return m_setting.IsStateAttr(STATE_BORN);
    }

    public bool IsHpSkillMap()
    {
        return m_setting.IsStateAttr(STATE_HP_SKILL);
    }

    public bool IsClientDungeonMap()
    {
        return m_bClientMap;
    }

    /// <summary>
    /// A plain dungeon (dungeon type, normal sub-type).
    /// </summary>
    public bool IsDungeonMap()
    {
        return m_setting.IsDungeonMap();
    }

    /// <summary>
    /// A plain dungeon the client runs by itself.
    /// </summary>
    public bool IsNormalClientDungeonMap()
    {
        return m_bClientMap && m_setting.IsDungeonMap();
    }

    /// <summary>
    /// A plain team dungeon (team dungeon type, normal sub-type).
    /// </summary>
    public bool IsNormalTeamMap()
    {
        return m_setting.mapType == eMapType.eMapType_dungeon_team && m_setting.subType == eMapTypeSub.eMapTypeSub_Normal;
    }

    public bool IsSkillShowMap()
    {
        return m_setting.IsSkillShowMap();
    }

    public bool IsEscortMap()
    {
        return m_setting.subType == eMapTypeSub.eMapTypeSub_Escort;
    }

    /// <summary>
    /// A fu mo map of the world (dungeon type, fu mo sub-type), where the fu mo task is done; the
    /// team fu mo map is a task map (IsTaskMap).
    /// </summary>
    public bool IsWorldMap()
    {
        return m_setting.mapType == eMapType.eMapType_dungeon && m_setting.subType == eMapTypeSub.eMapTypeSub_FuMuo;
    }

    public bool IsFirstLoginShowMap()
    {
        return m_setting.IsStateAttr(STATE_FIRST_LOGIN_SHOW);
    }

    public bool IsNewGuideMap()
    {
        return m_setting.IsStateAttr(STATE_NEW_GUIDE);
    }

    public bool IsOnlyFightRoleMap()
    {
        return m_setting.IsStateAttr(STATE_ONLY_FIGHT_ROLE);
    }

    public bool IsRandomMap()
    {
        return m_setting.IsStateAttr(STATE_RANDOM);
    }

    /// <summary>
    /// The text of star goal iIndex (0 to 2) of the map; empty when the map has no such goal.
    /// </summary>
    public string GetStarEventState(int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_setting.m_pStarEvent.Length || m_setting.m_pStarEvent[iIndex] == null)
        {
            return string.Empty;
        }
        return m_setting.m_pStarEvent[iIndex].GetName(m_setting);
    }

    /// <summary>
    /// The role type of the level's boss: the level role of the highest level (the first of them
    /// on a tie). Null when the level has no role.
    /// </summary>
    public IcRoleInfo GetMonsterBoss()
    {
        IcRole boss = null;
        foreach (IcRole role in GetLevelRoles())
        {
            if (boss == null || role.GetAttr(CRoleDefine.ATTR_LEVEL) > boss.GetAttr(CRoleDefine.ATTR_LEVEL))
            {
                boss = role;
            }
        }
        return boss == null ? null : CGameWorld.GetRoleManager().FindCreatureTP(boss.GetTypeId());
    }

    /// <summary>
    /// Every role of the level dies at once (hp 0): with bDeadAni each plays its death, otherwise it
    /// leaves the scene.
    /// </summary>
    public void MakeMonsterAllDead(bool bDeadAni)
    {
        foreach (IcRole role in GetLevelRoles())
        {
            role.SetAttr(CRoleDefine.ATTR_HP, 0);
            if (bDeadAni)
            {
                role.m_bDeadAni = true;
            }
            else
            {
                role.Disable();
            }
        }
    }

    /// <summary>
    /// False from the change of map until the map's roles stand on it and its main window is open.
    /// </summary>
    public bool IsLoaded()
    {
        return m_bLoaded;
    }

    /// <summary>
    /// IcSceneManager calls it once the map is entered: its roles stand on it, its main window is open.
    /// </summary>
    public void OnLoaded()
    {
        m_bLoaded = true;
        // A dungeon of the map server is fought from the start: its clock runs until the server ends it.
        if (!m_bClientMap && m_setting.mapType == eMapType.eMapType_dungeon)
        {
            m_bFighting = true;
        }
    }

    /// <summary>
    /// The wave (trial floor) being fought; 0 before the first.
    /// </summary>
    public int currentWave
    {
        get
        {
            return m_iCurrentWave;
        }
    }

    /// <summary>
    /// Whole seconds the fight has lasted: counted while waves are fought, and set to the server's
    /// count when the server ends the fight.
    /// </summary>
    public int FightUseTime
    {
        get
        {
            return (int)m_fFightTime;
        }
    }

    /// <summary>
    /// Starts wave iWave: the level shows again and the fight clock runs. On a map the client runs,
    /// a wave without level roles asks the map server for them: it hears that the map is loaded,
    /// answers with the map's monsters from its tables (r2c_dungeon eEnterClientDungeon) and plays
    /// their fight to its end as a world-map level's (r2c_dungeon 50, the settlement; or the revive
    /// panel).
    /// </summary>
    public void LoadWave(int iWave)
    {
        m_iCurrentWave = iWave;
        HideLevel(false);
        m_bFighting = true;
        if (m_bClientMap && GetLevelRoles().Count == 0)
        {
            CGameWorld.GetSceneManager().SendDungeonCmd(IcSceneManager.DUNGEON_MAP_LOADED, m_iId);
        }
    }

    /// <summary>
    /// Hides the level's roles (a finished floor) and stops the fight clock, or shows them again.
    /// </summary>
    public void HideLevel(bool bHide)
    {
        if (bHide)
        {
            m_bFighting = false;
        }

        foreach (IcRole role in GetLevelRoles())
        {
            if (bHide)
            {
                role.Disable();
            }
            else
            {
                role.Enable();
            }
        }
    }

    /// <summary>
    /// The server ended the fight after iSeconds: the clock stops at its count.
    /// </summary>
    public void EndFight(int iSeconds)
    {
        m_bFighting = false;
        m_fFightTime = iSeconds;
    }

    /// <summary>
    /// An item dropped on the map (r2c_dungeon eAddDropItem); with bShow the player sees its count (item attribute 0)
    /// at once.
    /// </summary>
    public void AddDropItem(CIsObject pObj, bool bShow)
    {
        if (pObj == null)
        {
            return;
        }
        m_dropItems.Add(pObj);
        if (bShow)
        {
            IcCommonUIManager.Instance.ShowItemNumChange(pObj, pObj.QueryData().GetAttr(0));
        }
    }

    /// <summary>
    /// After a reconnect the map server sends the map's other roles and drops again: the level's
    /// roles leave the scene and the map, and the drops are forgotten.
    /// </summary>
    public void ClearMapForReconnect()
    {
        Leave();
        m_dropItems.Clear();
    }

    /// <summary>
    /// The player leaves the map: the level's roles leave the scene and the map.
    /// </summary>
    public void Leave()
    {
        foreach (IcRole role in GetLevelRoles())
        {
            role.Disable();
            m_roles.Remove(role.GetId());
        }
    }

    /// <summary>
    /// Every role on the map but the fight role and the main role; destroyed roles are skipped.
    /// </summary>
    private List<IcRole> GetLevelRoles()
    {
        IcRole fightRole = CGameWorld.FightRole();
        IcRole mainRole = CGameWorld.MainRole();
        List<IcRole> roles = new List<IcRole>();
        foreach (IcRole role in m_roles.Values)
        {
            if (role != null && role != fightRole && role != mainRole)
            {
                roles.Add(role);
            }
        }
        return roles;
    }
}

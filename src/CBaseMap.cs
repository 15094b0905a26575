using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map the player is on: its table record, the roles standing on it and its trigger system.
/// A client map is one the client runs by itself, without the map server.
/// </summary>
public class CBaseMap
{
    public IcMapSetting m_setting = null;

    private bool m_bClientMap = false;
    private float m_fTimeOnMap = 0f;
    private Dictionary<long, IcRole> m_roles = new Dictionary<long, IcRole>();
    private IcTriggerSystem m_triggerSystem = new IcTriggerSystem();

    public CBaseMap(IcMapSetting setting, bool bClientMap)
    {
        m_setting = setting;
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
    /// Counts the seconds spent on the map.
    /// </summary>
    public void Update()
    {
        m_fTimeOnMap += Time.deltaTime;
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

    public bool IsClientDungeonMap()
    {
        return m_bClientMap;
    }
}

using UnityEngine;

/// <summary>
/// Walks the fight role to a target point on the current map. A walk ends when Stop is called, or
/// when Update finds the role there, gone or dead. A walk to an NPC that ends there tells the task
/// manager (IcTaskManager.OnArriveNpc), which opens the NPC's task dialog.
/// </summary>
public static class IcNavigationSystem
{
    private const float ArriveDistance = 0.5f;
    /// <summary>
    /// Walking speed in scene units a second.
    /// </summary>
    private const float WalkSpeed = 4f;

    private static bool s_bNavigating = false;
    private static Vector3 s_target = Vector3.zero;
    /// <summary>
    /// The NPC type id the walk goes to; 0 for a walk to a place.
    /// </summary>
    private static int s_iNpcId = 0;

    public static void Initialize()
    {
        s_bNavigating = false;
        s_target = Vector3.zero;
        s_iNpcId = 0;
    }

    /// <summary>
    /// Starts a walk to an NPC's place (its map and the server's x and z cells there); false when
    /// it is not on the current map.
    /// </summary>
    public static bool SetTarget(NPCPOSINFO pPosInfo)
    {
        if (!SetTarget(pPosInfo.m_iMapId, pPosInfo.m_iPosX, pPosInfo.m_iPosZ))
        {
            return false;
        }
        s_iNpcId = pPosInfo.m_iNpcId;
        return true;
    }

    /// <summary>
    /// Starts a walk to cell (x, z) of map iMapId (the server's cells, as r2c_teleport sends them);
    /// a place on another map than the current one is not walked to (false).
    /// </summary>
    public static bool SetTarget(int iMapId, int x, int z)
    {
        CBaseMap map = CGameWorld.GetMap();
        if (map == null || map.m_iId != iMapId)
        {
            IcLog.LogWarning(string.Format("navigation: map {0} is not the current map", iMapId));
            return false;
        }
        s_target = CGameWorld.GetSceneManager().GetPosition(x, z, eMapHeightType.raycast);
        s_bNavigating = true;
        s_iNpcId = 0;
        return true;
    }

    public static void Stop()
    {
        s_bNavigating = false;
        s_iNpcId = 0;
    }

    public static void Update()
    {
        if (!s_bNavigating)
        {
            return;
        }

        IcRole role = CGameWorld.FightRole();
        if (role == null || !role.IsExist() || !role.IsAlive())
        {
            s_bNavigating = false;
            s_iNpcId = 0;
            return;
        }

        // Arrival is judged on the ground plane; height differences do not count.
        Vector3 offset = role.GetPosition() - s_target;
        offset.y = 0f;
        if (offset.sqrMagnitude <= ArriveDistance * ArriveDistance)
        {
            s_bNavigating = false;
            int iNpcId = s_iNpcId;
            s_iNpcId = 0;
            if (iNpcId > 0)
            {
                CGameWorld.GetTaskManager().OnArriveNpc(iNpcId);
            }
            return;
        }

        float step = WalkSpeed * Time.deltaTime;
        Vector3 position = role.GetPosition();
        if (step * step >= offset.sqrMagnitude)
        {
            position.x = s_target.x;
            position.z = s_target.z;
        }
        else
        {
            position -= offset.normalized * step;
        }
        role.transform.position = position;
    }
}

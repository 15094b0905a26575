using UnityEngine;

/// <summary>
/// Walks the fight role to a target point on the current map. A walk ends when Stop is called, or
/// when Update finds the role there, gone or dead.
/// </summary>
public static class IcNavigationSystem
{
    private const float ArriveDistance = 0.5f;

    private static bool s_bNavigating = false;
    private static Vector3 s_target = Vector3.zero;

    public static void Initialize()
    {
        s_bNavigating = false;
        s_target = Vector3.zero;
    }

    public static void Stop()
    {
        s_bNavigating = false;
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
            return;
        }

        // Arrival is judged on the ground plane; height differences do not count.
        Vector3 offset = role.GetPosition() - s_target;
        offset.y = 0f;
        if (offset.sqrMagnitude <= ArriveDistance * ArriveDistance)
        {
            s_bNavigating = false;
        }
    }
}

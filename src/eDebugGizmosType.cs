/// <summary>
/// What a debug shape shows. IcDebugGizmos packs the value into a key as value * 10, so values stay
/// below 100.
/// </summary>
public enum eDebugGizmosType
{
    role = 0,
    serverRolePosition = 1,
    clientRolePosition = 2,
    sendRolePosition = 3,
    rolePath = 4,
}

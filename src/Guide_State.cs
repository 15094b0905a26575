/// <summary>
/// The state of a new-player guide step; EGS_None is a step not started yet.
/// </summary>
public enum Guide_State
{
    EGS_None,
}

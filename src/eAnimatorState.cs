/// <summary>
/// Animation states of a role. Each name is also the state's tag in the animator controller, and
/// the number is the value IcAnimator writes into the controller's "state" parameter.
/// </summary>
public enum eAnimatorState
{
    none = 0,
    idle = 1,
    await = 2,
}

/// <summary>
/// Animation states of a role. Each name is also the state's tag in the animator controller, and
/// the number is the value IcAnimator writes into the controller's "state" parameter. Attack
/// states are named atk0, atk1, ... in the order of a combo (IcAnimatorState.IsAtkState); a later
/// attack has a higher number.
/// </summary>
public enum eAnimatorState
{
    none = 0,
    idle = 1,
    await = 2,
    run = 3,
    arun = 4,
    atk0 = 5,
}

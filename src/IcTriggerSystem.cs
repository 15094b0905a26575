/// <summary>
/// The trigger areas of one map. Each CBaseMap owns one.
/// </summary>
public class IcTriggerSystem
{
}

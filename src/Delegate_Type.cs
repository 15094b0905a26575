/// <summary>
/// The kind of a callback LorviVanDataManager.OnCallBack runs: DT_Normal runs it with its int.
/// </summary>
public enum Delegate_Type
{
    DT_Normal = 0,
}

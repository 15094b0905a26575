/// <summary>
/// Families of the role's counters (the first number of IcPlayer.GetDoEven): 9 the public events
/// (boss fights, escort, treasure boxes, exchanges).
/// </summary>
public enum EEvenType
{
    EEVENTYPE_PUBBOSSTIME = 9,
}

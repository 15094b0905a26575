/// <summary>
/// Counters of the public events family 9 (the second number of IcPlayer.GetDoEven): 3 the public
/// boss fights left today (0 exchanges, 1 escorts, 8 treasure boxes are read as numbers).
/// </summary>
public enum EDoEvenType
{
    EDOEVEN_PMT_BOSS = 3,
}

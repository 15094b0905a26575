/// <summary>
/// The kind of player-against-player fight being entered (LorviVanDataManager.VSMapType); 0 is
/// none.
/// </summary>
public enum Enum_VsMapType
{
    EVT_JinJiChang = 1,     // the arena
}

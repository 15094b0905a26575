/// <summary>
/// Save attribute indexes of the player (IcPlayer.GetSaveAttr): gold is 0.
/// </summary>
public enum ESaveAttr
{
    SA_Money = 0,
}

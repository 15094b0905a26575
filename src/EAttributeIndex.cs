/// <summary>
/// Save attribute indexes of the player (IcPlayer.GetSaveAttr): gold is 0.
/// </summary>
public enum EAttributeIndex
{
    Gold = 0,
}

/// <summary>
/// Save attribute indexes of the player (IcPlayer.GetSaveAttr): endurance (naili) is 17.
/// </summary>
public enum EAttList
{
    EAL_Naili = 17,
}

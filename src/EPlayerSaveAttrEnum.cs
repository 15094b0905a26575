/// <summary>
/// Save attribute indexes of the player (IcPlayer.GetSaveAttr): gold 0, guild contribution 26.
/// </summary>
public enum EPlayerSaveAttrEnum
{
    EPSAE_Gold = 0,
    EPSAE_Guild_Exe = 26,
}

/// <summary>
/// Values by the numbers the polishing screen passes. Gold (0) is a save attribute index of the
/// player (IcPlayer.GetSaveAttr, see eCreatureSaveAttribute); Lvl (1, enhancement level) and Exp
/// (6, polishing experience) are item data indexes (CIsData.GetAttr).
/// </summary>
public enum EAttribute
{
    Gold = 0,
    Lvl = 1,
    Exp = 6,
}

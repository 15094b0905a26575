/// <summary>
/// Steps of the new-player guide whose state LorviVanDataManager.SetNewGuide records. EGT_FanPai
/// is the card flip after the first dungeon.
/// </summary>
public enum ENewGuideType
{
    EGT_FanPai,
}

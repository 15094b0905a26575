/// <summary>
/// Steps of the new-player guide by their id in the guide table (otherdata/attrres/guide), as
/// IcGuideManager.GuideStep reports the step the guide stands on. 4 is the step that asks the
/// player to press auto-fight in the fight window.
/// </summary>
public enum EGuideStep
{
    EGS_Click_Auto_Fight = 4,
}

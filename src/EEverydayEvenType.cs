/// <summary>
/// Counters of the daily deeds family 8 (the second number of IcPlayer.GetDoEven): 1 the arena
/// challenges left today (0 mercenaries, 2 task refreshes, 3 daily tasks, 4 and 5 the hero trials,
/// 6 trial resets are read as numbers).
/// </summary>
public enum EEverydayEvenType
{
    Pvp = 1,
}

namespace pb
{
    /// <summary>
    /// Save attribute indexes of the player (IcPlayer.GetSaveAttr), as the arena screens name them;
    /// the numbers are the save attribute indexes of eCreatureSaveAttribute.
    /// </summary>
    public enum Role_Attr
    {
        ERA_Pvp_Jifen = 15,             // arena points: the honour (rongyu) the arena gives and its shop takes
        ERA_HistoryMaxPvpRank = 14,     // the best arena rank reached
    }
}

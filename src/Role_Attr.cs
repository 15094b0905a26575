namespace pb
{
    /// <summary>
    /// Save attribute indexes of the player (IcPlayer.GetSaveAttr), as the arena screens name them;
    /// the numbers are the save attribute indexes of eCreatureSaveAttribute.
    /// </summary>
    public enum Role_Attr
    {
        ERA_Pvp_Jifen = 13,             // arena points
        ERA_HistoryMaxPvpRank = 14,     // the best arena rank reached
    }
}

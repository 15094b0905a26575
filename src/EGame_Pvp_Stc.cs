namespace net.msg
{
    /// <summary>
    /// The arena requests of EGameMsg.EGame_Pvp, the signed byte after the command id. The login
    /// server answers on l2c_even with the same code (Command.EEV_*).
    /// </summary>
    public enum EGame_Pvp_Stc
    {
        EGamePvp_LookArenaPlayerData = 16,  // int the player's data id; answered by EEV_CHECK_PVP_INFO
    }
}

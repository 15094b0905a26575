namespace net.msg
{
    /// <summary>
    /// Client command ids to the login server, the first short of the packet.
    /// </summary>
    public enum EGameMsg
    {
        EGame_Pvp = 1104,   // arena requests: sbyte EGame_Pvp_Stc, then the request's fields
    }
}

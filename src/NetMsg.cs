namespace Net
{
    /// <summary>
    /// Client command ids to the map server, the first short of the packet.
    /// </summary>
    public enum NetMsg
    {
        /// <summary>
        /// The event request (AndroidSDKHandle's city-event command): sbyte operation, then its
        /// fields; the map server answers on r2c_even (or r2c_city_even) with the operation's code
        /// (-50: change the role's name, string the new name).
        /// </summary>
        MSG_ITEM_OPERATE_RQ = 1030,
    }
}

/// <summary>
/// Client command ids written as a packet's first short. 1016 the item operation (int 0, then an
/// e016Type byte; the same command as ECommandID.CMD_LUA2GAME_ITEMOPERATION); 1020 a client request
/// whose next byte is a C2SCommand.
/// </summary>
public enum eCGCmd
{
    eCGCmd_ExchangeNotify = 1016,
    eCGCmd_Client = 1020,
}

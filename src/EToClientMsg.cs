/// <summary>
/// Message ids the server sends to the client (read from one signed byte). Ids up to Msg_Ignore_Query
/// are never shown; ids strictly between Msg_Panel_Jump and Msg_Normal_End have a text
/// "EToClientMsg_&lt;id&gt;".
/// </summary>
public enum EToClientMsg
{
    Msg_Ignore_Query = 10,
    Msg_Panel_Jump = 20,
    Msg_Err_Delayed = 21,
    Msg_Normal_End = 127,
}

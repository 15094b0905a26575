/// <summary>
/// Errors the client finds itself and shows with the login error texts ("LoginInError_&lt;number&gt;",
/// after the server's EMLServer results 0 to 8): 20 a new name of the wrong length, 21 a new name
/// with forbidden words or characters.
/// </summary>
public enum GameError
{
    Err_Change_Name_Length_Invalid = 20,
    Err_Change_Name_Content_Invalid = 21,
}

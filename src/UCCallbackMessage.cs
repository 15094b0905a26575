using UnityEngine;
using LitJson;

/// <summary>
/// Receives the UC SDK's callbacks; SDKManager adds it to the "Main Camera" object when the SDK type is
/// ESDK_uc. A UC sign-in has to be verified by the UC user centre, which this build never reaches, so
/// every sign-in is refused: the login identity is cleared and the player is told.
/// </summary>
public class UCCallbackMessage : MonoBehaviour
{
    /// <summary>
    /// The SDK's JSON: callbackType ("Login", ...), code and data. Only "Login" is acted on.
    /// </summary>
    public void OnUCGameSdkCallback(string jsonstr)
    {
        IcLog.AddLogText("UC callback: " + jsonstr);
        string callbackType = null;
        try
        {
            JsonData json = JsonMapper.ToObject(jsonstr);
            callbackType = (string)json["callbackType"];
        }
        catch (System.Exception)
        {
            IcLog.LogError("UC callback not understood: " + jsonstr);
            return;
        }
        if (callbackType != "Login")
        {
            return;
        }
        SDKCallback.ResetId();
        IcMessageQueue.PushMessage("Validate Fail");
    }
}

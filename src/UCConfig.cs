/// <summary>
/// Stand-in for the UC sign-in service's settings that UC.AccessProxy signs and sends its requests
/// with. No user centre is named here, so every request fails.
/// </summary>
public static class UCConfig
{
    public static int gameid = 0;

    public static string apikey = string.Empty;

    public static string getServerHost()
    {
        return string.Empty;
    }

    public static string getServiceUrl()
    {
        return string.Empty;
    }

    /// <summary>
    /// Seconds to wait for the service's answer.
    /// </summary>
    public static int getResponseTimeOut()
    {
        return 0;
    }
}

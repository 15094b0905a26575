using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The UC user centre's settings, from otherdata/config/ucconfig (read once): the game's id and
/// API key that sign the requests, and the service's host, path and answer timeout. The host is
/// the setting's, never one written in code; on this machine it is a loopback address where no
/// user centre answers, so every UC sign-in is refused.
/// </summary>
public static class UCConfig
{
    private class ConfigFile
    {
        public int gameid = 0;
        public string apikey = string.Empty;
        public string serverHost = string.Empty;
        public string serviceUrl = string.Empty;
        public int responseTimeOut = 0;
    }

    private static ConfigFile g_config = null;

    public static int gameid
    {
        get { return Config.gameid; }
    }

    public static string apikey
    {
        get { return Config.apikey; }
    }

    /// <summary>
    /// Empty without the setting, which makes every request fail.
    /// </summary>
    public static string getServerHost()
    {
        return Config.serverHost;
    }

    public static string getServiceUrl()
    {
        return Config.serviceUrl;
    }

    /// <summary>
    /// Seconds to wait for the service's answer.
    /// </summary>
    public static int getResponseTimeOut()
    {
        return Config.responseTimeOut;
    }

    /// <summary>
    /// Without the file, or with a malformed one, every value is empty or 0.
    /// </summary>
    private static ConfigFile Config
    {
        get
        {
            if (g_config != null)
            {
                return g_config;
            }
            g_config = new ConfigFile();
            TextAsset asset = Resources.Load("otherdata/config/ucconfig", typeof(TextAsset)) as TextAsset;
            if (asset == null)
            {
                IcLog.LogError("ucconfig not found.");
                return g_config;
            }
            try
            {
                g_config = JsonConvert.DeserializeObject<ConfigFile>(asset.text) ?? new ConfigFile();
            }
            catch (JsonException e)
            {
                IcLog.LogError("ucconfig is malformed: " + e.Message);
            }
            return g_config;
        }
    }
}

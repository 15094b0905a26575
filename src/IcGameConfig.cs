using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's release configurations, from otherdata/config/gameconfig: the one in use, and the
/// address of the analytics service, which CGameWorld.IP takes before anything is sent.
/// </summary>
public class IcGameConfig
{
    private class ConfigFile
    {
        public string ip = null;
        public int current = 0;
        public List<CConfig> configs = new List<CConfig>();
    }

    private CConfig m_curConfig;

    /// <summary>
    /// Without the file, or with a malformed one, there is no current config, and the address stays
    /// unset: nothing is reported.
    /// </summary>
    public void Load()
    {
        m_curConfig = null;
        TextAsset asset = Resources.Load("otherdata/config/gameconfig", typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            IcLog.LogError("gameconfig not found.");
            CGameWorld.IP = null;
            return;
        }
        ConfigFile file;
        try
        {
            file = JsonConvert.DeserializeObject<ConfigFile>(asset.text);
        }
        catch (JsonException e)
        {
            IcLog.LogError("gameconfig is malformed: " + e.Message);
            CGameWorld.IP = null;
            return;
        }
        CGameWorld.IP = file.ip;
        if (file.configs != null && file.current >= 0 && file.current < file.configs.Count)
            m_curConfig = file.configs[file.current];
    }

    public CConfig GetCurConfig()
    {
        return m_curConfig;
    }

    /// <summary>
    /// The channel parameter reported with the user data: the copyright number of the current config.
    /// </summary>
    public string GetCopyRight()
    {
        return m_curConfig == null ? string.Empty : m_curConfig.m_iGameCopyRight.ToString();
    }
}

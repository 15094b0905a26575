using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs: the picture quality ("quality", 1 low, 2 standard,
/// 3 high), how many players the city shows ("surround", eSurroundCount), automatic fighting
/// ("autoFight"), ignoring team invitations ("omitInvitation"), hiding the scrolling notices
/// ("shutDownScrollInfo"; the three as 1 or 0), and the sound channels' mutes (IcAudioSystem,
/// "musicMute" and "effectMute").
/// </summary>
public static class IcSystemConfig
{
    public static eSurroundCount surround = eSurroundCount.Normal;
    public static bool autoFight = false;
    public static bool omitInvitation = false;
    public static bool shutDownScrollInfo = false;

    /// <summary>
    /// Restores the settings saved. With no quality saved the engine's level stays.
    /// </summary>
    public static void Initialize()
    {
        if (PlayerPrefs.HasKey("quality"))
        {
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("quality"));
        }
        surround = (eSurroundCount)PlayerPrefs.GetInt("surround", (int)eSurroundCount.Normal);
        autoFight = PlayerPrefs.GetInt("autoFight", 0) != 0;
        omitInvitation = PlayerPrefs.GetInt("omitInvitation", 0) != 0;
        shutDownScrollInfo = PlayerPrefs.GetInt("shutDownScrollInfo", 0) != 0;
    }

    /// <summary>
    /// The picture quality in use (1 low, 2 standard, 3 high); setting it applies it at once.
    /// </summary>
    public static int Quality
    {
        get { return QualitySettings.GetQualityLevel(); }
        set { QualitySettings.SetQualityLevel(value); }
    }

    public static IcAudioSystem audioSystem
    {
        get { return IcAudioSystem.Instance; }
    }

    /// <summary>
    /// Saves the settings, the sound mutes with them.
    /// </summary>
    public static void SavePlayerPref()
    {
        PlayerPrefs.SetInt("quality", Quality);
        PlayerPrefs.SetInt("surround", (int)surround);
        PlayerPrefs.SetInt("autoFight", autoFight ? 1 : 0);
        PlayerPrefs.SetInt("omitInvitation", omitInvitation ? 1 : 0);
        PlayerPrefs.SetInt("shutDownScrollInfo", shutDownScrollInfo ? 1 : 0);
        PlayerPrefs.SetInt("musicMute", audioSystem.GetMute(eAudioType.Music) ? 1 : 0);
        PlayerPrefs.SetInt("effectMute", audioSystem.GetMute(eAudioType.SoundUI) ? 1 : 0);
        PlayerPrefs.Save();
    }
}

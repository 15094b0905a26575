using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs.
/// </summary>
public static class IcSystemConfig
{
    /// <summary>
    /// Restores the picture quality saved under "quality" (1 low, 2 standard, 3 high). With nothing
    /// saved the engine's level stays.
    /// </summary>
    public static void Initialize()
    {
        if (PlayerPrefs.HasKey("quality"))
        {
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("quality"));
        }
    }
}

using UnityEngine;

/// <summary>
/// The new-player guide. While IsInNewGuild is set the guide leads the player and other screens hold
/// back (no shop pop-up, the back key asks to quit).
/// </summary>
public class IcNewGuideManagerUI : MonoBehaviour
{
    private const string GUIDE_DONE_KEY = "NewGuideSkipped";

    public static IcNewGuideManagerUI Instance { get; private set; }

    public bool IsInNewGuild { get; set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Ends the guide, and remembers that it was skipped on this device.
    /// </summary>
    public void SkipNewGuide()
    {
        IsInNewGuild = false;
        PlayerPrefs.SetInt(GUIDE_DONE_KEY, 1);
    }
}

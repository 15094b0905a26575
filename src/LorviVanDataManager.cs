using UnityEngine;

/// <summary>
/// State the screens share across windows: the account's logout flag, whether the city menu may
/// shrink, and the screen's size in UI pixels.
/// </summary>
public class LorviVanDataManager
{
    /// <summary>
    /// The UI is laid out for a screen 640 pixels high; wider screens get more width.
    /// </summary>
    public const float DESIGN_HEIGHT = 640f;

    /// <summary>
    /// Set when the player logs out of the account, so the next login screen starts afresh.
    /// </summary>
    public bool BEuropLoginOut { get; set; }

    public bool ShrinkMenuEnable { get; set; }

    /// <summary>
    /// The screen's size in UI pixels, for example 1920x1080 gives 1137.8x640.
    /// </summary>
    public Vector2 GetScreenVector()
    {
        float scale = DESIGN_HEIGHT / Screen.height;
        return new Vector2(Screen.width * scale, DESIGN_HEIGHT);
    }
}

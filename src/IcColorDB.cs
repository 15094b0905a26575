using UnityEngine;

/// <summary>
/// The game's named colours, and colour tags for NGUI labels.
/// </summary>
public static class IcColorDB
{
    /// <summary>
    /// The purple of item quality 3 (c800ff).
    /// </summary>
    public static readonly Color purple = new Color(200f / 255f, 0f, 1f, 1f);

    public static readonly Color white = Color.white;
    public static readonly Color red = new Color(1f, 0f, 0f, 1f);
    public static readonly Color green = new Color(0f, 1f, 0f, 1f);
    public static readonly Color yellow = new Color(1f, 1f, 0f, 1f);
    /// <summary>
    /// The blue of a chosen option and of player names (00a8ff).
    /// </summary>
    public static readonly Color blue = new Color(0f, 168f / 255f, 1f, 1f);
    /// <summary>
    /// The orange of counters and quality 4 (ff8a00).
    /// </summary>
    public static readonly Color orange = new Color(1f, 138f / 255f, 0f, 1f);

    /// <summary>
    /// The grey of disabled buttons and texts (808080).
    /// </summary>
    public static readonly Color gray = new Color(128f / 255f, 128f / 255f, 128f / 255f, 1f);

    /// <summary>
    /// Yellow as the six hex digits of an NGUI colour tag (see IcRichTextUtil.ColorFormat).
    /// </summary>
    public const string YELLOW = "ffff00";

    /// <summary>
    /// A colour from 0-255 channels, e.g. (70, 70, 70, 255) is an opaque dark grey.
    /// </summary>
    public static Color GetColor(int r, int g, int b, int a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// The text wrapped in an NGUI colour tag, e.g. "[00ff00]text[-]" for green. Alpha is left out.
    /// </summary>
    public static string GetColorFormatStr(Color color, string text)
    {
        int r = Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255f);
        int g = Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255f);
        int b = Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255f);
        return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", r, g, b, text);
    }
}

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

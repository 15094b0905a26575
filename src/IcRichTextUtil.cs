/// <summary>
/// Pieces of NGUI rich text for text built with a StringBuilder.
/// </summary>
public static class IcRichTextUtil
{
    /// <summary>
    /// The opening NGUI colour tag for a colour given as six hex digits (IcColorDB.YELLOW gives
    /// "[ffff00]"); the text after it takes that colour up to a "[-]" or the end.
    /// </summary>
    public static string ColorFormat(string hexColor)
    {
        return "[" + hexColor + "]";
    }
}

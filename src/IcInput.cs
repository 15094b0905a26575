using UnityEngine;

/// <summary>
/// A text input whose typed text is drawn as rich text (colour codes and faces): the UIInput text,
/// shown by richtext, which wraps at its maxLineWidth.
/// </summary>
public class IcInput : UIInput
{
    public IcRichText richtext;
}

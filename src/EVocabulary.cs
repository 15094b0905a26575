/// <summary>
/// What a drama script statement means.
/// </summary>
public enum EVocabulary
{
    NONE = 0,
    SERIFOFSPEAK = 1,   // a line of speech shown in the dialog
}

/// <summary>
/// The set of windows the UI manager shows. none is the set before the first switch, so that the
/// first switch to any set builds its windows.
/// </summary>
public enum eUISet
{
    none,
    login,
    createRole,
    selectRole,
    main,
}

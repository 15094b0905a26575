/// <summary>
/// The side a window comes in from when it opens.
/// </summary>
public enum EWindowOpenType
{
    EWT_None,
    EWT_Left,
    EWT_Down,
    EWT_Up,
    EWT_LeftUp,
}

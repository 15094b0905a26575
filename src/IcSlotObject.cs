/// <summary>
/// Anything a slot can show: its icon, its text and what kind of object it is.
/// </summary>
public interface IcSlotObject
{
    string IconSprite { get; }

    string Text { get; }

    eSlotType Type { get; }
}

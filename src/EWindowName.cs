/// <summary>
/// Window names as enum values; a value's name is the window's name (EWindowName.worldmapui.ToString()
/// is "worldmapui").
/// </summary>
public enum EWindowName
{
    worldmapui,
}

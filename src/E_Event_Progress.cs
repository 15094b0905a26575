/// <summary>
/// The progress events reported to the analytics service, by their action names.
/// </summary>
public static class E_Event_Progress
{
    public const string LoadStart = "LoadStart";
}

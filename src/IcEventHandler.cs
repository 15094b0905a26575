/// <summary>
/// The shape of a message-box button's callback: it gets the arguments the box was opened with.
/// </summary>
public static class IcEventHandler
{
    public delegate void Handler(params object[] args);
}

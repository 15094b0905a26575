/// <summary>
/// Chat to the map server: id (one byte), channel (one byte), sender name, text.
/// </summary>
public static class SendChat
{
    public const sbyte id = 16;
}

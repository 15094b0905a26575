/// <summary>
/// Chat channel byte sent with a chat line. The chat window uses the other numbers: world 0,
/// guild 1, team 2, private 3, system 5.
/// </summary>
public enum eChatChannel
{
    local = 4,
}

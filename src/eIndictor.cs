/// <summary>
/// Task marker over an NPC's head: "!" offers a task, "?" takes a finished one back, the gray "?"
/// takes back a task whose goal is not met yet.
/// </summary>
public enum eIndictor
{
    None = 0,
    Exclamation = 1,
    Question = 2,
    Question_Gray = 3,
}

/// <summary>
/// Chat channels, as the chat packets and the chat window's tabs number them: 0 world, 1 guild,
/// 2 team, 3 private, 5 system (the chat window sends on none of them but shows it).
/// </summary>
public enum EMsgChannel
{
    EMC_World = 0,
    EMC_Guild = 1,
    EMC_Team = 2,
    EMC_Private = 3,
    EMC_System = 5,
}

/// <summary>
/// Fixed sizes of the game's data: 3 item places of a chapter treasure box (stChapterAward).
/// </summary>
public enum EPresetConstant
{
    EPC_ChapterBox = 3,
}

/// <summary>
/// Slots of the tasks under way (IcTaskManager.m_nowTasks, m_pNowDoTask), by task category minus
/// 1: 1 is the daily fumo task's slot (0 the main line, 2 the team task).
/// </summary>
public enum EMainTaskType
{
    EMTT_FuMo = 1,
}

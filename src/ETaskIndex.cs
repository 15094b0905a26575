/// <summary>
/// Slots of the tasks under way (IcTaskManager.m_pNowDoTask), a task's category minus 1: 1 the
/// daily task, fought on the world map (TaskFuMo, also named TaskDaily), 2 the team task
/// (TaskTuanZhan); 0, the main line, is read as a number.
/// </summary>
public enum ETaskIndex
{
    TaskFuMo = 1,
    TaskDaily = TaskFuMo,
    TaskTuanZhan = 2,
}

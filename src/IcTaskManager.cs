using System.Collections.Generic;

/// <summary>
/// The task table and the player's tasks: every task by id, the tasks under way (one slot each for
/// main line, daily and team), the tasks handed in, and for each NPC type the task it offers next.
/// Accepting and handing in go to the map server, which answers with r2c_task.
/// </summary>
public class IcTaskManager
{
    /// <summary>
    /// Task ids are bits of the server's 1024-bit task mask.
    /// </summary>
    public const int MAX_TASK_ID = 1024;
    public const int MAX_NOW_TASK = 3;

    /// <summary>
    /// Request to the map server: short CMD_TASK, signed byte operation, short task id.
    /// </summary>
    const short CMD_TASK = 1004;
    const sbyte TASK_ACCEPT = 1;
    const sbyte TASK_AWARD = 2;

    public Dictionary<int, IcTask> m_allTasks = new Dictionary<int, IcTask>();
    public IcTask[] m_pNowDoTask = new IcTask[MAX_NOW_TASK];

    private HashSet<int> m_taskHistory = new HashSet<int>();
    /// <summary>
    /// Keyed by the start NPC's type id: the first task in table order that NPC can give now.
    /// </summary>
    private Dictionary<int, IcTask> m_remainTasks = new Dictionary<int, IcTask>();

    public IcRole NowSelectNpc { get; set; }

    public IcTaskManager()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/task: id, category, start NPC, end NPC, required task, award
    /// experience, need count. Ids must lie in 1 to 1024 and appear once.
    /// </summary>
    public bool Initialize()
    {
        m_allTasks.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/task", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            IcTask task = new IcTask();
            if (!p.TextGetInt(out task.m_id, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_category, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_startNpc, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_endNpc, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_requireTask, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_awardExp, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_needCount, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (task.m_id < 1 || task.m_id > MAX_TASK_ID || m_allTasks.ContainsKey(task.m_id))
            {
                IcLog.LogError(string.Format("task table: bad or repeated id {0}", task.m_id));
                return false;
            }

            m_allTasks.Add(task.m_id, task);
            p.NextLine();
        }

        UpdateRemainTasks();
        return true;
    }

    /// <summary>
    /// A task under way that this NPC type takes back comes first; otherwise the task it gives.
    /// </summary>
    public IcTask GetNPCTask(int iNpcTypeId)
    {
        foreach (IcTask task in m_pNowDoTask)
        {
            if (task != null && task.m_endNpc == iNpcTypeId)
            {
                return task;
            }
        }

        IcTask remain = null;
        m_remainTasks.TryGetValue(iNpcTypeId, out remain);
        return remain;
    }

    public bool IsNowTask(int iTaskId)
    {
        foreach (IcTask task in m_pNowDoTask)
        {
            if (task != null && task.m_id == iTaskId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Asks the server to accept a task that is offered now. The task starts when the server answers.
    /// </summary>
    public bool AddTask(int iTaskId, long iNpcId)
    {
        IcTask task = null;
        if (!m_allTasks.TryGetValue(iTaskId, out task) || IsNowTask(iTaskId) || !IsTaskOpen(task))
        {
            return false;
        }
        NowSelectNpc = CGameWorld.GetRoleManager().GetRole(iNpcId);
        return SendTaskCmd(TASK_ACCEPT, iTaskId);
    }

    /// <summary>
    /// Asks the server to hand in a task under way whose goal is met.
    /// </summary>
    public bool AwardTask(int iTaskId, long iNpcId)
    {
        IcTask task = null;
        foreach (IcTask now in m_pNowDoTask)
        {
            if (now != null && now.m_id == iTaskId)
            {
                task = now;
            }
        }
        if (task == null || !task.CheckFinished())
        {
            return false;
        }
        NowSelectNpc = CGameWorld.GetRoleManager().GetRole(iNpcId);
        return SendTaskCmd(TASK_AWARD, iTaskId);
    }

    /// <summary>
    /// Rebuilds what each NPC offers: tasks not under way, not handed in, whose required task is.
    /// </summary>
    public void UpdateRemainTasks()
    {
        m_remainTasks.Clear();
        foreach (IcTask task in m_allTasks.Values)
        {
            if (IsNowTask(task.m_id) || !IsTaskOpen(task) || m_remainTasks.ContainsKey(task.m_startNpc))
            {
                continue;
            }
            m_remainTasks.Add(task.m_startNpc, task);
        }
    }

    public IcRoleInfo GetNpcRole(int iNpcTypeId)
    {
        return CGameWorld.GetRoleManager().FindCreatureTP(iNpcTypeId);
    }

    private bool IsTaskOpen(IcTask task)
    {
        if (m_taskHistory.Contains(task.m_id))
        {
            return false;
        }
        return task.m_requireTask < 1 || m_taskHistory.Contains(task.m_requireTask);
    }

    private bool SendTaskCmd(sbyte op, int iTaskId)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return false;
        }

        CG_CmdPacket cmd = net.BeginWrite();
        if (cmd == null)
        {
            return false;
        }

        cmd.WriteShort(CMD_TASK);
        cmd.WriteByte(op);
        cmd.WriteShort((short)iTaskId);
        return net.Send(cmd);
    }
}

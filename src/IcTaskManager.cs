using System.Collections.Generic;
using System.Text;

/// <summary>
/// The task table and the player's tasks: every task by id, the tasks under way (one slot each for
/// main line, daily and team), the tasks handed in, the daily tasks offered today, and for each NPC
/// type the task it offers next. Accepting and handing in go to the map server, which answers with
/// r2c_task; the whole state comes with r2c_update_task after entering the game.
/// </summary>
public class IcTaskManager
{
    /// <summary>
    /// Task ids are bits of the server's 1024-bit task mask.
    /// </summary>
    public const int MAX_TASK_ID = 1024;
    public const int MAX_NOW_TASK = 3;
    /// <summary>
    /// Daily tasks the server offers at a time.
    /// </summary>
    public const int MAX_DAILY_TASK = 3;

    /// <summary>
    /// Request to the map server: short CMD_TASK, signed byte operation, short task id. Operation 3
    /// tells the server that a screen action met a UI goal; it answers with ART_TASK_FINISH.
    /// Operation 4 (task id 0) asks for new daily tasks; r2c_update_task ERTU_ADD_DAILYTASK answers.
    /// </summary>
    const short CMD_TASK = 1004;
    const sbyte TASK_ACCEPT = 1;
    const sbyte TASK_AWARD = 2;
    const sbyte TASK_UI_DONE = 3;
    const sbyte TASK_REFRESH_DAILY = 4;

    public Dictionary<int, IcTask> m_allTasks = new Dictionary<int, IcTask>();
    /// <summary>
    /// The tasks under way, by slot (task category minus 1: 0 main line, 1 daily, 2 team). An
    /// empty slot holds a task with id 0, never null.
    /// </summary>
    public IcTask[] m_nowTasks = new IcTask[MAX_NOW_TASK];
    /// <summary>
    /// What each slot points the player at: the task under way, or in the main-line slot the next
    /// main-line task offered when none is under way; null for nothing.
    /// </summary>
    public IcTask[] m_pNowDoTask = new IcTask[MAX_NOW_TASK];
    /// <summary>
    /// The daily tasks offered today by task id; the one taken is kept negated, 0 is an empty place.
    /// </summary>
    public int[] m_oNowDailyTask = new int[MAX_DAILY_TASK];
    /// <summary>
    /// The star (1 to 3) of each daily task offered, by place as in m_oNowDailyTask.
    /// </summary>
    private int[] m_oDailyTaskStar = new int[MAX_DAILY_TASK];

    private HashSet<int> m_taskHistory = new HashSet<int>();
    /// <summary>
    /// Keyed by the start NPC's type id: the first task in table order that NPC can give now.
    /// </summary>
    private Dictionary<int, IcTask> m_remainTasks = new Dictionary<int, IcTask>();

    public IcRole NowSelectNpc { get; set; }

    /// <summary>
    /// The NPC type id whose task dialog is open (taskdialogpanel); 0 when none was opened.
    /// </summary>
    public int DialogNpc { get; private set; }

    public IcTaskManager()
    {
        for (int i = 0; i < MAX_NOW_TASK; ++i)
        {
            m_nowTasks[i] = new IcTask();
        }
    }

    /// <summary>
    /// Reads otherdata/attrres/task: id, category, start NPC, end NPC, required task, award
    /// experience, need count, role level, goal type, goal item id, map id, map x, map y, award
    /// money, then 3 x (award item id, count). Ids must lie in 1 to 1024 and appear once; the
    /// category must be 1 to 3.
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
                || !p.TextGetInt(out task.m_needCount, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_level, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_type, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_goalId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_mapId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_mapX, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_mapY, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out task.m_awardMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < IcTask.AWARD_ITEM_COUNT; ++j)
            {
                if (!p.TextGetInt(out task.m_awardItemId[j], IcCSVFile.NEXTWORD)
                    || !p.TextGetInt(out task.m_awardItemCount[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }

            if (task.m_id < 1 || task.m_id > MAX_TASK_ID || m_allTasks.ContainsKey(task.m_id)
                || task.m_category < 1 || task.m_category > MAX_NOW_TASK)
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
        foreach (IcTask task in m_nowTasks)
        {
            if (task.m_id > 0 && task.m_endNpc == iNpcTypeId)
            {
                return task;
            }
        }

        IcTask remain = null;
        m_remainTasks.TryGetValue(iNpcTypeId, out remain);
        return remain;
    }

    /// <summary>
    /// True when the task was handed in.
    /// </summary>
    public bool IsTaskHistory(int iTaskId)
    {
        return m_taskHistory.Contains(iTaskId);
    }

    /// <summary>
    /// The star (1 to 3) of a daily task offered today; 0 when it is not offered.
    /// </summary>
    public int GetDailyTaskStar(int iTaskId)
    {
        for (int i = 0; i < MAX_DAILY_TASK; ++i)
        {
            if (iTaskId > 0 && System.Math.Abs(m_oNowDailyTask[i]) == iTaskId)
            {
                return m_oDailyTaskStar[i];
            }
        }
        return 0;
    }

    /// <summary>
    /// Asks for new daily tasks when refreshes are left today (player value 8, 2); otherwise the
    /// player is told. The wait overlay shows until the new tasks come.
    /// </summary>
    public bool CheckSendUpdateDaily()
    {
        if (CGameWorld.MainRole().GetDoEven(8, 2) < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return false;
        }
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket cmd = net != null ? net.BeginWrite() : null;
        if (cmd == null)
        {
            return false;
        }
        cmd.WriteShort(CMD_TASK);
        cmd.WriteByte(TASK_REFRESH_DAILY);
        cmd.WriteShort(0);
        if (!net.Send(cmd))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUpdateDailyTask);
        return true;
    }

    public bool IsNowTask(int iTaskId)
    {
        return GetNowTask(iTaskId) >= 0;
    }

    /// <summary>
    /// The slot of m_nowTasks that holds the task under way; -1 when it is not under way.
    /// </summary>
    public int GetNowTask(int iTaskId)
    {
        if (iTaskId < 1)
        {
            return -1;
        }
        for (int i = 0; i < MAX_NOW_TASK; ++i)
        {
            if (m_nowTasks[i].m_id == iTaskId)
            {
                return i;
            }
        }
        return -1;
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
        int iIndex = GetNowTask(iTaskId);
        if (iIndex < 0 || !m_nowTasks[iIndex].CheckFinished())
        {
            return false;
        }
        NowSelectNpc = CGameWorld.GetRoleManager().GetRole(iNpcId);
        return SendTaskCmd(TASK_AWARD, iTaskId);
    }

    /// <summary>
    /// Asks the server for a daily (fumo) task without an NPC: a task offered today is accepted; the
    /// daily task already under way is asked for again (the server sends it again with its
    /// progress). False when the task is neither, or the request cannot be sent.
    /// </summary>
    public bool AddFuMoTask(int iTaskId)
    {
        IcTask task = null;
        if (!m_allTasks.TryGetValue(iTaskId, out task) || task.m_category != (int)EMainTaskType.EMTT_FuMo + 1)
        {
            return false;
        }
        int iNowId = m_nowTasks[(int)EMainTaskType.EMTT_FuMo].m_id;
        if (iNowId > 0 && iNowId != iTaskId)
        {
            IcMessageQueue.PushMessage(Language.Get("DailyTask_HasOne"));
            return false;
        }
        if (iNowId == 0 && System.Array.IndexOf(m_oNowDailyTask, iTaskId) < 0)
        {
            return false;
        }
        return SendTaskCmd(TASK_ACCEPT, iTaskId);
    }

    /// <summary>
    /// Asks the server to hand in the daily task under way, without an NPC; false when it is not the
    /// daily task under way or its goal is not met.
    /// </summary>
    public bool AwardFuMoTask(int iTaskId)
    {
        IcTask task = m_nowTasks[(int)EMainTaskType.EMTT_FuMo];
        if (iTaskId < 1 || task.m_id != iTaskId || !task.CheckFinished())
        {
            return false;
        }
        return SendTaskCmd(TASK_AWARD, iTaskId);
    }

    /// <summary>
    /// Walks to the NPC the main-line task points at: its giver before it is accepted, its end NPC
    /// once it is; a main-line task under way and not finished runs its goal instead.
    /// </summary>
    public void GoToNpc()
    {
        IcTask task = m_pNowDoTask[0];
        if (task == null)
        {
            return;
        }
        if (IsNowTask(task.m_id) && !task.CheckFinished())
        {
            OnTaskType(task);
            return;
        }
        GoToNpc(task, true);
    }

    /// <summary>
    /// Walks the player to the NPC of the task: the giver while it is not under way, the end NPC
    /// when it is. False when the NPC's place is unknown (with bShowMsg the player is told so) or
    /// on another map.
    /// </summary>
    public bool GoToNpc(IcTask task, bool bShowMsg)
    {
        if (task == null)
        {
            return false;
        }
        int iNpcTypeId = IsNowTask(task.m_id) ? task.m_endNpc : task.m_startNpc;
        NPCPOSINFO pos;
        NpcPosInfoData allNpcPos = CGameWorld.GetRoleManager().GetTaskNpcPos();
        if (allNpcPos == null || !allNpcPos.Get(iNpcTypeId, out pos))
        {
            if (bShowMsg)
            {
                IcMessageQueue.PushMessage(Language.Get("Task_NoNpc"));
            }
            return false;
        }
        return IcNavigationSystem.SetTarget(pos);
    }

    /// <summary>
    /// Does what the goal of a task under way asks: a finished task goes back to its end NPC; a goal
    /// on a map (kills, the daily fight) enters that map. False when there is nothing to do from
    /// here (a UI goal is met in its own screen).
    /// </summary>
    public bool OnTaskType(IcTask task)
    {
        if (task == null || !IsNowTask(task.m_id))
        {
            return false;
        }
        if (task.CheckFinished())
        {
            return GoToNpc(task, true);
        }
        if (task.m_mapId > 0)
        {
            IcCommonUIManager.Instance.SaveOldFightData(false);
            CGameWorld.GetSceneManager().ChangeToMapServer(task.m_mapId);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds what each NPC offers: tasks not under way, not handed in, whose required task is;
    /// and what each slot points at (m_pNowDoTask).
    /// </summary>
    public void UpdateRemainTasks()
    {
        m_remainTasks.Clear();
        IcTask nextMain = null;
        foreach (IcTask task in m_allTasks.Values)
        {
            if (IsNowTask(task.m_id) || !IsTaskOpen(task))
            {
                continue;
            }
            if (nextMain == null && task.m_category == 1)
            {
                nextMain = task;
            }
            if (!m_remainTasks.ContainsKey(task.m_startNpc))
            {
                m_remainTasks.Add(task.m_startNpc, task);
            }
        }

        for (int i = 0; i < MAX_NOW_TASK; ++i)
        {
            m_pNowDoTask[i] = m_nowTasks[i].m_id > 0 ? m_nowTasks[i] : null;
        }
        if (m_pNowDoTask[0] == null)
        {
            m_pNowDoTask[0] = nextMain;
        }
    }

    /// <summary>
    /// The player's walk reached an NPC (IcNavigationSystem): when the NPC gives or takes back a task,
    /// its task dialog opens over the map's window, or the dialog already open shows this NPC.
    /// </summary>
    public void OnArriveNpc(int iNpcTypeId)
    {
        if (GetNPCTask(iNpcTypeId) == null)
        {
            return;
        }
        DialogNpc = iNpcTypeId;
        IcCommonUIManager.Instance.ShowWindow(LorviVanDefine.TASK_DIALOG_PANEL);
        if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage.SetTaskPanelState();
        }
    }

    public IcRoleInfo GetNpcRole(int iNpcTypeId)
    {
        return CGameWorld.GetRoleManager().FindCreatureTP(iNpcTypeId);
    }

    /// <summary>
    /// Forgets the player's tasks (before the server sends them all again).
    /// </summary>
    public void ClearAllTask()
    {
        for (int i = 0; i < MAX_NOW_TASK; ++i)
        {
            m_nowTasks[i] = new IcTask();
        }
        m_taskHistory.Clear();
        System.Array.Clear(m_oNowDailyTask, 0, MAX_DAILY_TASK);
        System.Array.Clear(m_oDailyTaskStar, 0, MAX_DAILY_TASK);
        UpdateRemainTasks();
    }

    /// <summary>
    /// Packet: 128 bytes, the tasks handed in: bit b of byte i is task i * 8 + b + 1.
    /// </summary>
    public void ReadTaskMask(CG_CmdPacket pPacket)
    {
        m_taskHistory.Clear();
        for (int i = 0; i < MAX_TASK_ID / 8; ++i)
        {
            int iBits = pPacket.ReadByte();
            for (int b = 0; b < 8; ++b)
            {
                if ((iBits & (1 << b)) != 0)
                {
                    m_taskHistory.Add(i * 8 + b + 1);
                }
            }
        }
        UpdateRemainTasks();
    }

    /// <summary>
    /// Packet: signed byte count, then count x (short task id, short progress): the tasks under
    /// way. An unknown id is skipped; an item goal counts the bag instead of the progress sent.
    /// </summary>
    public void UpdateTaskFromServer(CG_CmdPacket pPacket)
    {
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iTaskId = pPacket.ReadShort();
            int iNowCount = pPacket.ReadShort();
            IcTask task = PutTask(iTaskId);
            if (task != null && !task.IsType(IcTask.GOAL_ITEM))
            {
                task.m_nowCount = System.Math.Min(iNowCount, task.m_needCount);
            }
        }
        UpdateRemainTasks();
    }

    /// <summary>
    /// Packet: 3 x (short task id, signed byte star 1 to 3), the daily tasks offered today (the one
    /// taken negated, 0 for an empty place).
    /// </summary>
    public void ReadDailyTask(CG_CmdPacket pPacket)
    {
        for (int i = 0; i < MAX_DAILY_TASK; ++i)
        {
            m_oNowDailyTask[i] = pPacket.ReadShort();
            m_oDailyTaskStar[i] = pPacket.ReadSByte();
        }
        UpdateTaskPanel();
    }

    /// <summary>
    /// The server's mask of the daily tasks done today: bit i set, place i of m_oNowDailyTask is
    /// done and no longer offered (it becomes 0).
    /// </summary>
    public void UpdateTaskNum(short nMask)
    {
        for (int i = 0; i < MAX_DAILY_TASK; ++i)
        {
            if ((nMask & (1 << i)) != 0)
            {
                m_oNowDailyTask[i] = 0;
            }
        }
        UpdateTaskPanel();
    }

    /// <summary>
    /// The open daily task panel shows the daily tasks offered again.
    /// </summary>
    private void UpdateTaskPanel()
    {
        IcTaskPanelManager panel = IcCommonUIManager.Instance.TaskPanelManage;
        if (panel != null)
        {
            panel.UpdateFuMoTaskList();
        }
    }

    /// <summary>
    /// A new day: the daily offers are cleared until the server sends new ones.
    /// </summary>
    public void ResetDailyTask()
    {
        System.Array.Clear(m_oNowDailyTask, 0, MAX_DAILY_TASK);
        System.Array.Clear(m_oDailyTaskStar, 0, MAX_DAILY_TASK);
    }

    /// <summary>
    /// The server answered a task request: the wait overlay closes.
    /// </summary>
    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeTask);
    }

    /// <summary>
    /// The server started a task: it goes into its slot, with its goal already met when bFinished.
    /// False for an unknown task.
    /// </summary>
    public bool StartTask(int iTaskId, bool bFinished)
    {
        IcTask task = PutTask(iTaskId);
        if (task == null)
        {
            return false;
        }
        if (bFinished)
        {
            task.m_nowCount = task.m_needCount;
        }
        UpdateRemainTasks();
        return true;
    }

    /// <summary>
    /// The task ended without being handed in (given up or failed): its slot empties and it is
    /// offered again. With bUpdateNpc the NPC carrying it loses its marker.
    /// </summary>
    public void RemoveTask(int iTaskId, bool bUpdateNpc)
    {
        int iIndex = GetNowTask(iTaskId);
        if (iIndex < 0)
        {
            return;
        }
        m_nowTasks[iIndex] = new IcTask();
        UpdateRemainTasks();
        if (bUpdateNpc)
        {
            CGameWorld.GetUIManager().GetNpcTaskManage().UpdateNpcAwardTask(iTaskId);
        }
    }

    /// <summary>
    /// The server found the goal met. bLaterAwards: the award waits at the end NPC, whose dialog
    /// then shows its finish button (otherwise the server hands the task in itself). bSpell plays
    /// the finish sound.
    /// </summary>
    public void FinishTask(int iTaskId, bool bLaterAwards, bool bSpell)
    {
        int iIndex = GetNowTask(iTaskId);
        if (iIndex < 0)
        {
            return;
        }
        IcTask task = m_nowTasks[iIndex];
        task.m_nowCount = task.m_needCount;
        if (bLaterAwards)
        {
            IcCommonUIManager.Instance.TaskFinished = true;
        }
        if (bSpell)
        {
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("FinishTask"));
        }
    }

    /// <summary>
    /// The task was handed in. Packet: the award as stGetAward.ReadCmd reads it. The task leaves
    /// its slot for the handed-in list, the award is shown and the NPCs are updated.
    /// </summary>
    public void OnTaskAward(int iTaskId, CG_CmdPacket pPacket)
    {
        stGetAward pAward = new stGetAward();
        pAward.ReadCmd(pPacket);

        int iIndex = GetNowTask(iTaskId);
        if (iIndex >= 0)
        {
            m_nowTasks[iIndex] = new IcTask();
        }
        if (iTaskId > 0 && iTaskId <= MAX_TASK_ID)
        {
            m_taskHistory.Add(iTaskId);
        }
        UpdateRemainTasks();

        StringBuilder builder = new StringBuilder(64);
        pAward.AppendStringBuilder(builder);
        if (builder.Length > 0)
        {
            IcMessageQueue.PushMessage(builder.ToString());
        }
        if (m_allTasks.ContainsKey(iTaskId))
        {
            CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskFinishState(iTaskId);
        }
    }

    /// <summary>
    /// An item came into the bag: the tasks under way gathering it count the bag again.
    /// </summary>
    public void UpdateItemTask(int iItemId)
    {
        foreach (IcTask task in m_nowTasks)
        {
            if (task.m_id > 0 && task.IsType(IcTask.GOAL_ITEM) && task.m_goalId == iItemId)
            {
                CountItemGoal(task);
            }
        }
    }

    /// <summary>
    /// A screen action was done (a hero got an item, an item was strengthened): each UI goal under
    /// way and not met is reported to the server, which answers with ART_TASK_FINISH.
    /// </summary>
    public void CheckFinishedUITask()
    {
        foreach (IcTask task in m_nowTasks)
        {
            if (task.m_id > 0 && task.IsType(IcTask.GOAL_UI) && !task.CheckFinished())
            {
                SendTaskCmd(TASK_UI_DONE, task.m_id);
            }
        }
    }

    /// <summary>
    /// Puts the table's task into the slot of its category, progress from 0 (an item goal counts the
    /// bag). Null for an unknown id.
    /// </summary>
    private IcTask PutTask(int iTaskId)
    {
        IcTask task = null;
        if (!m_allTasks.TryGetValue(iTaskId, out task))
        {
            IcLog.LogError(string.Format("task {0} is not in the task table", iTaskId));
            return null;
        }
        task.m_nowCount = 0;
        if (task.IsType(IcTask.GOAL_ITEM))
        {
            CountItemGoal(task);
        }
        m_nowTasks[task.m_category - 1] = task;
        return task;
    }

    private void CountItemGoal(IcTask task)
    {
        int iHave = CGameWorld.MainRole().GetBackPack().Count(task.m_goalId);
        task.m_nowCount = System.Math.Min(iHave, task.m_needCount);
    }

    private bool IsTaskOpen(IcTask task)
    {
        if (m_taskHistory.Contains(task.m_id))
        {
            return false;
        }
        return task.m_requireTask < 1 || m_taskHistory.Contains(task.m_requireTask);
    }

    /// <summary>
    /// Sends the request and shows the wait overlay until the server answers (CloseWait).
    /// </summary>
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
        if (!net.Send(cmd))
        {
            return false;
        }
        if (op != TASK_UI_DONE)
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeTask);
        }
        return true;
    }
}

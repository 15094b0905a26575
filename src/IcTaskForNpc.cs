/*
 * Tracks which tasks each NPC instance offers and which head indicator each NPC type shows.
 * m_oAllTask maps role instance ids to task lists, filled from the task manager's task for the
 * NPC's type. m_roleTaskIndictor mirrors each role's indicator under its type id, so it can be
 * read back by type. ShowFlag chooses the indicator from whether the task is taken and finished.
 * ClickRoleByTask takes or hands in a task. The take and finish handlers refresh UI state and
 * rebuild the affected NPCs' lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IcTaskForNpc
{//current  task
    /// <summary>
    /// Last task read by the single-argument ShowFlag.
    /// </summary>
    private IcTask currentTask = null;

    //  多个任务处理
    public Dictionary<long, List<IcTask>> m_oAllTask = new Dictionary<long, List<IcTask>>();
    /// <summary>
    /// Indicator per NPC type id. UpdateRoleTaskIndictor writes it alongside role.indictor and
    /// ClearFlag removes it, so roles of the same type share one entry.
    /// </summary>
    private Dictionary<int, eIndictor> m_roleTaskIndictor = new Dictionary<int, eIndictor>();

    public IcTaskForNpc()
	{
	}
    /// <summary>
    /// Adds the task manager's task for this NPC's type to the list under the instance id. A task
    /// object already in that list is not added again, and nothing happens when the type has no
    /// task.
    /// </summary>
    public void InitRoleTask(IcRole pNpc)
    {
        IcTask task = CGameWorld.GetTaskManager().GetNPCTask(pNpc.GetTypeId());
        if (task == null)
        {
            return;
        }

        List<IcTask> m_pList = null;
        if (m_oAllTask.ContainsKey(pNpc.m_iId))
        {
            m_pList = m_oAllTask[pNpc.m_iId];
            foreach (IcTask item in m_pList)
            {
                if (item == task)
                {
                    return;
                }
            }
            m_oAllTask[pNpc.m_iId].Add(task);
        }
        else
        {
            m_pList = new List<IcTask>();
            m_pList.Add(task);
            m_oAllTask.Add(pNpc.m_iId, m_pList);
        }
    }

    /// <summary>
    /// Scans every NPC list for the first task with the given id and returns the role registered
    /// under that list's key. The out task is set even when that role is no longer found, so
    /// callers check both.
    /// </summary>
    IcRole GetRoleTaskByTaskId(int iTaskId, out IcTask task)
    {
        task = null;
        foreach (KeyValuePair<long, List<IcTask>> value in m_oAllTask)
        {
            foreach (IcTask item in value.Value)
            {
                if (item.m_id == iTaskId)
                {
                    task = item;
					IcRole pRole = CGameWorld.GetRoleManager().GetRole(value.Key);
					if(pRole != null)
					{
						return pRole;
					}
					return null;
                }
            }
        }
		return null;
    }

    /// <summary>
    /// With fewer than two tasks, or a taskId below 1, the whole entry is removed. Otherwise only
    /// the first task with a matching id is removed. The loop breaks right after Remove so the list
    /// is not enumerated after it changes.
    /// </summary>
    public void RemoveRoleTask(long iId, int taskId = 0)
    {
        if (m_oAllTask.ContainsKey(iId))
        {
            List<IcTask> pTasks = m_oAllTask[iId];
            if (pTasks.Count < 2 || taskId < 1)
            {
                m_oAllTask[iId].Clear();
                m_oAllTask.Remove(iId);
            }
            else
            {
                foreach (IcTask item in pTasks)
                {
                    if (item.m_id == taskId)
                    {
                        pTasks.Remove(item);
                        break;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Uses slot 0 of the now-doing list. A role whose type is neither that task's start NPC nor
    /// its end NPC has its flag cleared.
    /// </summary>
    public void ShowFlag(IcRole role)
    {
        currentTask = CGameWorld.GetTaskManager().m_pNowDoTask[0];

        if (currentTask == null)
        {
            return;
        }

        if (role.GetTypeId() != currentTask.m_startNpc && role.GetTypeId() != currentTask.m_endNpc)
        {
            ClearFlag(role);
            return;
        }

        ShowFlag(role, currentTask);
    }

    /// <summary>
    /// For a taken task, the end NPC gets Question when the task is finished and Question_Gray
    /// otherwise. For an untaken task, the start NPC gets Exclamation. Every other role is cleared.
    /// </summary>
    public void ShowFlag(IcRole role, IcTask pTask)
    {

        if (pTask == null)
        {
            return;
        }

        if (CGameWorld.GetTaskManager().IsNowTask(pTask.m_id))
        {
            if (role.GetTypeId() == pTask.m_endNpc)
            {
                if (pTask.CheckFinished())
                {
                    role.indictor = eIndictor.Question;
                    UpdateRoleTaskIndictor(role);
                }
                else
                {
                    role.indictor = eIndictor.Question_Gray;
                    UpdateRoleTaskIndictor(role);
                }                
            }
            else
            {
                ClearFlag(role);
            }
        }
        else
        {
            if (role.GetTypeId() == pTask.m_startNpc)
            {
                role.indictor = eIndictor.Exclamation;
                UpdateRoleTaskIndictor(role);
            }
            else
            {
                ClearFlag(role);
            }
        }
    }

    /// <summary>
    /// Roles already at None are skipped, so the type entry is removed only when a flag was
    /// showing.
    /// </summary>
    public void ClearFlag(IcRole role)
    {
        if (role != null && role.indictor != eIndictor.None)
        {
            role.indictor = eIndictor.None;
            ClearRoleTaskIndictor(role);
        }
    }

    /// <summary>
    /// Returns only the first task listed for this NPC instance, or null when there is none.
    /// </summary>
    public IcTask GetTaskByNpc(IcRole role)
    {
        List<IcTask> m_pList;
        if (m_oAllTask.TryGetValue(role.m_iId, out m_pList) && m_pList.Count > 0)
        {
            return m_pList[0];
        }
        return null;
    }

    #region 针对任务状态发生变化时，做出的操作

    /// <summary>
    /// 根据任务id查找对应的Npc
    /// </summary>
    public void UpdateNpcStateByTask(int iTaskId)
    {
        IcTask uselessTask = null;
        IcRole role = CGameWorld.GetUIManager().GetNpcTaskManage().GetRoleTaskByTaskId(iTaskId, out uselessTask);

        //如果这个npc的头顶没有任何变化，可以直接return
        if (role == null || uselessTask == null)
        {
            return;
        }
    }

    /// <summary>
    /// 为刷新Npc任务状态做编号的准备，分为接受任务、完成任务、做任务的时候取到的任务，不同状态取任务不同
    /// </summary>
    public void ClickRoleByTask(IcRole role, IcTask task)
    {
        // If the role or task is missing, it pushes whichever of the role name and task id exist
        // as a message, then stops.
        if (role == null || task == null)
        {
            IcMessageQueue.PushMessage((role != null ? role.GetName() : "") + (task != null ? task.m_id.ToString() : ""));
            return;
        }
            // An untaken task is accepted from this NPC. A taken one is handed in to it and the
            // NPC's flag is cleared.
            if (!CGameWorld.GetTaskManager().IsNowTask(task.m_id))
            {
                CGameWorld.GetTaskManager().AddTask(task.m_id, role.m_iId);
            }
            else
            {
                CGameWorld.GetTaskManager().AwardTask(task.m_id, role.m_iId);
                ClearFlag(role);
            }

    }
    #endregion


    /// <summary>
    /// 接受任务的按钮状态改变
    /// </summary>
    public void UpdateTaskTakeState(int taskId)
    {
        // Sets the take icon and the TaskStarted flag first. Then it rebuilds the NPC lists and
        // asks the task manager to update its remaining tasks.
        IcCommonUIManager.Instance.SetTaskStateUIIconState("city_icon_task_take");
        if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage.SetTaskPanelState();
        }
        IcCommonUIManager.Instance.TaskStarted = true;
        UpdateNpcGetTask(taskId);
        CGameWorld.GetTaskManager().UpdateRemainTasks();
    }

    /// <summary>
    /// 完成任务按钮状态改变
    /// </summary>
    public void UpdateTaskFinishState(int taskId)
    {
        IcCommonUIManager.Instance.SetTaskStateUIIconState("city_icon_task_finish");
        if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage.SetTaskPanelState();
        }
        IcCommonUIManager.Instance.TaskFinished = true;
        UpdateNpcAwardTask(taskId);
        CGameWorld.GetTaskManager().UpdateRemainTasks();
        IcTask task = CGameWorld.GetTaskManager().m_allTasks[taskId];
        if (task != null)
        {
            int nExp = task.m_awardExp;
            // For category 3, the award experience is multiplied by attribute 22 of the main
            // role's born servant; for example, 50 times 12 gives 600. This category also calls
            // OnString with null and enables the fight-dead choice. It then opens the activity
            // panel when GetDoEven(8, 3) is positive, and returns to the city otherwise.
            if (task.m_category == 3)
            {
                nExp = nExp * CGameWorld.MainRole().GetBornServant().GetAttr(22);
                if (IcCommonUIManager.Instance.OnString != null)
                {
                    IcCommonUIManager.Instance.OnString(null);
                }
                IcCommonUIManager.Instance.FightDeadChooseEnable = true;
                int actId = CGameWorld.MainRole().GetDoEven(8, 3);
                if (actId > 0)
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("activitypanel");
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Task;
                }
                else
                {
                    CGameWorld.GetSceneManager().ReturnToCity();
                }
            }
            // The award effect receives the experience after any category-3 multiplication.
            IcCommonUIManager.Instance.SetAwardEffect(nExp);
        }

    }

    /// <summary>
    /// 除了接受任务和完成任务，其余按钮的状态改变
    /// </summary>
    public void UpdateTaskOtherState()
    {
        // Closes the task dialog and shows the map window again.
        IcCommonUIManager.Instance.DeleteWindow("taskdialogpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// 更新新接受的任务所在的npc
    /// </summary>
    /// <param name="iTaskId"></param>
    public void UpdateNpcGetTask(int iTaskId)
    {
        // Removes the accepted task from the NPC that offered it and refills that NPC from the
        // task manager. It then looks for a scene role whose type matches the task's end NPC and
        // refills that role as well.
        IcTask task = null;
        IcRole role = GetRoleTaskByTaskId(iTaskId, out task);
        ///如果这个npc的头顶没有任何任务信息，可以直接return
        if (role == null || task == null)
        {
            return;
        }
        RemoveRoleTask(role.m_iId, iTaskId);
        //这个任务没有提交，不应该更新即将接的任务所在的npc
        InitRoleTask(role);

        //根据新任务的提交npc，添加任务需求
        IcRoleInfo npcTask = CGameWorld.GetTaskManager().GetNpcRole(task.m_endNpc);
        List<IcRole> pRoles = CGameWorld.GetRoleManager().GetSceneRole(true);
        if (pRoles != null && pRoles.Count > 0)
        {
            for (int i = 0; i < pRoles.Count; i++)
            {
                IcRole item = pRoles[i];
                // The last matching role in the scene list wins. When none match, role still
                // points at the offering NPC, which then goes through InitRoleTask a second time.
                if (item != null && item.GetTypeId() == npcTask.GetTypeId())
                {
                    role = item;
                }
            }
        }

        if (role != null)
        {
            InitRoleTask(role);
        }
    }

    /// <summary>
    /// 更新提交任务的npc头顶的状态（任务状态正在做任务）
    /// </summary>
    /// <param name="iTaskId"></param>
    public void UpdateNpcAwardTask(int iTaskId)
    {
        // Removes the finished task from its NPC and refills that NPC from the task manager, like
        // the first half of UpdateNpcGetTask.
        IcTask task = null;
        IcRole role = GetRoleTaskByTaskId(iTaskId, out task);
        ///如果这个npc的头顶没有任何任务信息，可以直接return
        if (role == null || task == null)
        {
            return;
        }
        RemoveRoleTask(role.m_iId, iTaskId);
        //这个任务没有提交，不应该更新即将接的任务所在的npc
        InitRoleTask(role);
    }
    /// <summary>
    /// Stores the role's current indicator under its type id and overwrites any earlier value.
    /// </summary>
    private void UpdateRoleTaskIndictor(IcRole role)
    {
        if (m_roleTaskIndictor.ContainsKey(role.GetTypeId()))
        {
            m_roleTaskIndictor[role.GetTypeId()] = role.indictor;
        }
        else
        {
            m_roleTaskIndictor.Add(role.GetTypeId(), role.indictor);
        }
    }
    private void ClearRoleTaskIndictor(IcRole role)
    {
        m_roleTaskIndictor.Remove(role.GetTypeId());
    }
    /// <summary>
    /// Returns the live dictionary, so callers see later changes and can also modify it.
    /// </summary>
    public Dictionary<int, eIndictor> GetRoleTaskIndictor()
    {
        return m_roleTaskIndictor;
    }
    public eIndictor GetIndictorByTypeId(int typeId)
    {
        eIndictor indictor = eIndictor.None;
        // On a miss, TryGetValue sets indictor to the enum's default value, replacing the None
        // assigned above.
        m_roleTaskIndictor.TryGetValue(typeId, out indictor);
        return indictor;
    }

}

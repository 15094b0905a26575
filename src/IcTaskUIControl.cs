/*
 * Shows the details of one task and sends the player toward it. UpdateTaskInfo stores the task and
 * fills the labels. TaskEvent later uses the stored task: it calls OnTaskType for a current task
 * and GoToNpc otherwise. When that call returns true, it closes the task panel back to the map
 * window.
 */
using UnityEngine;

public class IcTaskUIControl : MonoBehaviour
{
    [SerializeField]
    private UILabel m_taskName;

    [SerializeField]
    private UILabel m_taskLvl;

    [SerializeField]
    private UILabel m_taskTarget;

    [SerializeField]
    private IcRichText m_taskDesc;

    [SerializeField]
    private UILabel m_taskGold;

    [SerializeField]
    private UILabel m_taskExp;

    [SerializeField]
    private UISprite m_taskFlag;

    [SerializeField]
    private UILabel m_taskButtonLable;

    [SerializeField]
    private Transform m_taskButton;

    /// <summary>
    /// Removes the task panel and reopens the window for the current map type.
    /// </summary>
    private void ReturnTOMain()
    {
        IcCommonUIManager.Instance.DeleteWindow("taskpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    private string TaskName
    {
        set
        {
            if (null != this.m_taskName)
            {
                this.m_taskName.text = value;
            }
        }
    }

    private string TaskLvl
    {
        set
        {
            if (null != this.m_taskLvl)
            {
                this.m_taskLvl.text = value;
            }
        }
    }

    private string TaskTarget
    {
        set
        {
            if (null != this.m_taskTarget)
            {
                this.m_taskTarget.text = value;
            }
        }
    }

    private string TaskDesc
    {
        set
        {
            if (null != this.m_taskDesc)
            {
                this.m_taskDesc.text = value;
            }
        }
    }

    private string TaskGold
    {
        set
        {
            if (null != this.m_taskGold)
            {
                this.m_taskGold.text = value;
            }
        }
    }

    private string TaskExp
    {
        set
        {
            if (null != this.m_taskExp)
            {
                this.m_taskExp.text = value;
            }
        }
    }

    private string TaskFlag
    {
        set
        {
            if (null != this.m_taskFlag)
            {
                this.m_taskFlag.spriteName = value;
            }
        }
    }

    private string TaskButtonLable
    {
        set
        {
            if (null != this.m_taskButtonLable)
            {
                this.m_taskButtonLable.text = value;
            }
        }
    }

    /// <summary>
    /// Set on every UpdateTaskInfo call. A null task leaves the labels as they were but makes
    /// TaskEvent do nothing.
    /// </summary>
    private IcTask CurrentTask
    {
        get;
        set;
    }

    public void UpdateTaskInfo(IcTask task)
    {
        this.CurrentTask = task;
        if (this.CurrentTask == null)
        {
            return;
        }
        this.TaskName = this.CurrentTask.GetName();
        this.TaskLvl = string.Format(Language.Get("FormatTaskLvl"), this.CurrentTask.m_level);
        // The target names the start NPC for a task that is not taken, the end NPC for a taken,
        // finished task, and the state text for a taken type 92 task. In any other case it stays
        // empty and the button label keeps whatever the previous call wrote.
        string text = string.Empty;
        if (!CGameWorld.GetTaskManager().IsNowTask(this.CurrentTask.m_id))
        {
            if (CGameWorld.GetRoleManager().FindCreatureTP(this.CurrentTask.m_startNpc) != null)
            {
                text = CGameWorld.GetRoleManager().FindCreatureTP(this.CurrentTask.m_startNpc).QualityName;
            }
            this.TaskButtonLable = Language.Get("Task_Track");
        }
        else if (this.CurrentTask.CheckFinished())
        {
            if (CGameWorld.GetRoleManager().FindCreatureTP(this.CurrentTask.m_endNpc) != null)
            {
                text = CGameWorld.GetRoleManager().FindCreatureTP(this.CurrentTask.m_endNpc).QualityName;
            }
            this.TaskButtonLable = Language.Get("Task_Finished");
        }
        else if (this.CurrentTask.IsType(92))
        {
            text = this.CurrentTask.GetTaskState();
            this.TaskButtonLable = Language.Get("Task_Track");
        }
        this.TaskTarget = string.Format(Language.Get("FormatTaskNeed"), text);
        this.TaskDesc = this.CurrentTask.GetDescription();
        // Raw award values are shown here, without the level scaling the daily list applies to
        // category 3.
        this.TaskGold = this.CurrentTask.m_awardMoney.ToString();
        this.TaskExp = this.CurrentTask.m_awardExp.ToString();
        if (null != this.m_taskButton.gameObject)
        {
            // The button is drawn at full alpha when there is no prerequisite (m_requireTask < 1)
            // or the prerequisite is in the task history, and at half alpha otherwise.
            if (this.CurrentTask.m_requireTask < 1 || CGameWorld.GetTaskManager().IsTaskHistory(this.CurrentTask.m_requireTask))
            {
                IcCommonUIManager.Instance.SetAlpha(this.m_taskButton, 1f, true, false);
            }
            else
            {
                IcCommonUIManager.Instance.SetAlpha(this.m_taskButton, 0.5f, false, false);
            }
        }
    }

    private void TaskEvent()
    {
        if (this.CurrentTask != null)
        {
            if (CGameWorld.GetTaskManager().IsNowTask(this.CurrentTask.m_id))
            {
                if (CGameWorld.GetTaskManager().OnTaskType(this.CurrentTask))
                {
                    this.ReturnTOMain();
                }
            }
            else if (CGameWorld.GetTaskManager().GoToNpc(this.CurrentTask, true))
            {
                this.ReturnTOMain();
            }
        }
    }
}

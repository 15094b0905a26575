using UnityEngine;

/// <summary>
/// The task dialog of an NPC (window taskdialogpanel), opened when the player's walk reaches the NPC
/// (IcTaskManager.DialogNpc): the task the NPC gives or takes back, with its take and finish buttons,
/// which follow the task's state as the server changes it.
/// </summary>
public class IcTaskDialogUIManage : MonoBehaviour
{
    public GameObject m_takeButton = null;
    public GameObject m_finishButton = null;
    [SerializeField]
    private GameObject m_closeButton = null;
    [SerializeField]
    private UILabel m_npcName = null;
    [SerializeField]
    private UILabel m_taskName = null;
    [SerializeField]
    private UILabel m_taskDesc = null;
    [SerializeField]
    private UILabel m_taskState = null;

    private IcTask m_task;

    private void Start()
    {
        if (m_takeButton != null)
            UIEventListener.Get(m_takeButton).onClick = OnClickTake;
        if (m_finishButton != null)
            UIEventListener.Get(m_finishButton).onClick = OnClickFinish;
        if (m_closeButton != null)
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        SetTaskPanelState();
    }

    /// <summary>
    /// Shows the NPC's task now (IcTaskManager.GetNPCTask: one it takes back first, else one it gives):
    /// the take button for a task not under way whose level the player has, the finish button for a
    /// task under way, met, that this NPC takes back; neither when the NPC has no task left.
    /// </summary>
    public void SetTaskPanelState()
    {
        IcTaskManager manager = CGameWorld.GetTaskManager();
        int iNpcId = manager.DialogNpc;
        m_task = manager.GetNPCTask(iNpcId);
        IcRoleInfo npc = manager.GetNpcRole(iNpcId);
        if (m_npcName != null)
            m_npcName.text = npc != null ? npc.GetName() : string.Empty;
        bool bNow = m_task != null && manager.IsNowTask(m_task.m_id);
        if (m_taskName != null)
            m_taskName.text = m_task != null ? m_task.GetName() : string.Empty;
        if (m_taskDesc != null)
            m_taskDesc.text = m_task != null ? m_task.GetDescription() : string.Empty;
        if (m_taskState != null)
        {
            if (m_task == null)
                m_taskState.text = string.Empty;
            else if (!bNow && CGameWorld.MainRole().GetLevel() < m_task.m_level)
                m_taskState.text = string.Format(Language.Get("FormatNewMainTask"), m_task.m_level);
            else
                m_taskState.text = bNow ? m_task.GetTaskState() : string.Empty;
        }
        if (m_takeButton != null)
            m_takeButton.SetActive(m_task != null && !bNow && CGameWorld.MainRole().GetLevel() >= m_task.m_level);
        if (m_finishButton != null)
            m_finishButton.SetActive(bNow && m_task.CheckFinished() && m_task.m_endNpc == iNpcId);
    }

    private void OnClickTake(GameObject go)
    {
        if (m_task != null)
            CGameWorld.GetTaskManager().AddTask(m_task.m_id, 0);
    }

    private void OnClickFinish(GameObject go)
    {
        if (m_task != null)
            CGameWorld.GetTaskManager().AwardTask(m_task.m_id, 0);
    }

    private void OnClickClose(GameObject go)
    {
        CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskOtherState();
    }
}

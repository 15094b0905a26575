using UnityEngine;

/// <summary>
/// The task dialog of an NPC: its take and finish buttons follow the task state the common UI
/// manager holds.
/// </summary>
public class IcTaskDialogUIManage : MonoBehaviour
{
    public GameObject m_takeButton = null;
    public GameObject m_finishButton = null;

    /// <summary>
    /// A task not yet taken offers the take button; a finished one offers the finish button.
    /// </summary>
    public void SetTaskPanelState()
    {
        IcCommonUIManager ui = IcCommonUIManager.Instance;
        if (m_takeButton != null)
            m_takeButton.SetActive(!ui.TaskStarted);
        if (m_finishButton != null)
            m_finishButton.SetActive(ui.TaskFinished);
    }
}

using UnityEngine;

/// <summary>
/// The line-up window (prepareingpanel): its tab of the heroes who fight and help (IcPreparingUI),
/// its tab for breaking heroes down (IcFenJieUI), and the guide's pointer over it. The network
/// answers redraw the tabs while the window is open (IcCommonUIManager.PreparingPanelManager).
/// </summary>
public class IcPreparingPanelManager : MonoBehaviour
{
    [SerializeField]
    private IcPreparingUI m_preparingUI = null;
    [SerializeField]
    private IcFenJieUI m_fenJieUI = null;
    /// <summary>
    /// The guide's pointer, shown while the guide leads the player through the line-up.
    /// </summary>
    [SerializeField]
    private GameObject m_guideEffect = null;

    /// <summary>
    /// The heroes changed (a hero joined or left the line-up): the line-up tab is drawn again.
    /// </summary>
    public void UpdateAllServant()
    {
        if (m_preparingUI != null && m_preparingUI.gameObject.activeInHierarchy)
        {
            m_preparingUI.UpdateAllServant();
        }
    }

    /// <summary>
    /// Heroes were broken down: the break-down tab lists the heroes left.
    /// </summary>
    public void UpdateFenJiePanel()
    {
        if (m_fenJieUI != null && m_fenJieUI.gameObject.activeInHierarchy)
        {
            m_fenJieUI.UpdateAllServant();
        }
    }

    /// <summary>
    /// Hides the guide's pointer: the player did what it pointed at.
    /// </summary>
    public void CloseGuideEffect()
    {
        if (m_guideEffect != null)
        {
            m_guideEffect.SetActive(false);
        }
    }
}

using UnityEngine;

/// <summary>
/// The line-up window (prepareingpanel, and the formation window zhenpanel, which the hero window
/// opens on its break-down tab with gotoTarget EMD_PrepareFenJie): its tab of the heroes who fight
/// and help (IcPreparingUI), its tab for breaking heroes down (IcFenJieUI), the guide's pointer over
/// it, and the close button of the window it is in. The network answers redraw the tabs while the
/// window is open (IcCommonUIManager.PreparingPanelManager).
/// </summary>
public class IcPreparingPanelManager : LorviVanPanelInfoManager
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
    [SerializeField]
    private GameObject m_closeButton = null;

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClose;
        }
        // The break-down tab is the one this window shows; the request is taken.
        if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_PrepareFenJie)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        }
    }

    private void OnClose(GameObject go)
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            IcWindow win = t.GetComponent<IcWindow>();
            if (win != null)
            {
                ClosePanel(win.GetName());
                return;
            }
        }
    }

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

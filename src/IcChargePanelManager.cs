using UnityEngine;

/// <summary>
/// The charge window (chargepanel): the charge packages (its IcChargeManager, filled when the window
/// opens), its month-card button, enabled while the role has a month card and has not taken today's
/// award, and its close button, which shows the map window again.
/// </summary>
public class IcChargePanelManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_monthCardButton = null;
    /// <summary>
    /// Shown when today's award is taken (or there is no month card).
    /// </summary>
    [SerializeField]
    private GameObject m_monthCardTaken = null;
    [SerializeField]
    private GameObject m_closeButton = null;

    void Start()
    {
        UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        IcChargeManager packages = GetComponent<IcChargeManager>();
        if (packages != null)
        {
            packages.UpdateCharge();
        }
    }

    void OnEnable()
    {
        UpdateMonthCardButton();
    }

    void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(LorviVanDefine.CHARGE_PANEL);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// The month card changed (bought, or today's award taken): the button is enabled only while
    /// today's award can be taken.
    /// </summary>
    public void UpdateMonthCardButton()
    {
        IcPlayer player = CGameWorld.MainRole();
        bool canGet = player != null && player.IsVIPMonth() && player.CanGetMonthCardAward();
        if (m_monthCardButton != null)
        {
            UIButton button = m_monthCardButton.GetComponent<UIButton>();
            if (button != null)
            {
                button.isEnabled = canGet;
            }
            else
            {
                m_monthCardButton.SetActive(canGet);
            }
        }
        if (m_monthCardTaken != null)
        {
            m_monthCardTaken.SetActive(!canGet);
        }
    }
}

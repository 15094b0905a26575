using UnityEngine;

/// <summary>
/// The charge window (chargepanel): the charge packages (its IcChargeManager, filled when the window
/// opens) and its month-card button, which takes the day's month-card award while the role has a
/// month card and has not taken it today.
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

    void Start()
    {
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

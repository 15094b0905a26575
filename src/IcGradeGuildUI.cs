using UnityEngine;

/// <summary>
/// The level-up guide window of the city: what the new level opens (the guide's level and name),
/// with a button that leads to that panel (the guide's iPanel, through the UI data manager's grade
/// guide) and a close button. Both buttons close the window.
/// </summary>
public class IcGradeGuildUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_level;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private GameObject m_goButton;
    [SerializeField]
    private GameObject m_closeButton;

    private IcGradeGuild m_guide;

    void Start()
    {
        if (m_goButton != null)
        {
            UIEventListener.Get(m_goButton).onClick = TriggerGoButton;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }

    public void IntoNewPanel(IcGradeGuild guide)
    {
        m_guide = guide;
        if (guide == null)
        {
            return;
        }
        if (m_level != null)
        {
            m_level.text = string.Format(Language.Get("FormatLvlOpen"), guide.iLvl);
        }
        if (m_name != null)
        {
            m_name.text = guide.GetName();
        }
    }

    private void TriggerGoButton(GameObject go)
    {
        gameObject.SetActive(false);
        if (m_guide != null)
        {
            CGameWorld.GetUIDataManager().HandleGradeGuide(null, m_guide.iPanel);
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// One row of the favor effects list: the favor level and the bonus it gives. A triggered row (the
/// hero's favor level has reached it) shows its active mark and bright text; the others are grey.
/// </summary>
public class IcAffectDisplay : MonoBehaviour
{
    [SerializeField]
    private UILabel m_level;
    [SerializeField]
    private UILabel m_description;
    [SerializeField]
    private UISprite m_activeMark;
    [SerializeField]
    private Color m_activeColor = Color.white;
    [SerializeField]
    private Color m_inactiveColor = Color.gray;

    public void SetLevel(int level)
    {
        if (m_level != null)
        {
            m_level.text = "Lv." + level;
        }
    }

    public void SetDescription(string text)
    {
        if (m_description != null)
        {
            m_description.text = text;
        }
    }

    public bool trigger
    {
        set
        {
            Color color = value ? m_activeColor : m_inactiveColor;
            if (m_level != null)
            {
                m_level.color = color;
            }
            if (m_description != null)
            {
                m_description.color = color;
            }
            if (m_activeMark != null)
            {
                m_activeMark.enabled = value;
            }
        }
    }
}

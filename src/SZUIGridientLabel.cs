using UnityEngine;

/// <summary>
/// A label drawn in a colour gradient (gold amounts in the shop); its text is the UILabel on the
/// same object, added when missing.
/// </summary>
public class SZUIGridientLabel : MonoBehaviour
{
    private UILabel m_label;

    public string text
    {
        get { return Label.text; }
        set { Label.text = value; }
    }

    private UILabel Label
    {
        get
        {
            if (m_label == null)
            {
                m_label = GetComponent<UILabel>();
                if (m_label == null)
                {
                    m_label = gameObject.AddComponent<UILabel>();
                }
            }
            return m_label;
        }
    }
}

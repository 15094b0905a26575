using UnityEngine;

/// <summary>
/// A button with a caption (the UILabel on it or below it) that calls back with an index of the
/// caller's choosing: AddOnClick(callback, index) makes a click call callback(index).
/// </summary>
public class UiClickButton : MonoBehaviour
{
    public delegate void OnClickIndex(int index);

    [SerializeField]
    private UILabel m_label;

    private OnClickIndex m_onClick;
    private int m_index = -1;

    /// <summary>
    /// A later AddOnClick replaces the callback and its index.
    /// </summary>
    public void AddOnClick(OnClickIndex callback, int index)
    {
        m_onClick = callback;
        m_index = index;
    }

    public void SetBtnLbl(string text)
    {
        UILabel label = GetLabel();
        if (label != null)
        {
            label.text = text;
        }
    }

    public string GetBtnLbl()
    {
        UILabel label = GetLabel();
        return label != null ? label.text : string.Empty;
    }

    private UILabel GetLabel()
    {
        if (m_label == null)
        {
            m_label = GetComponentInChildren<UILabel>();
        }
        return m_label;
    }

    void OnClick()
    {
        if (m_onClick != null)
        {
            m_onClick(m_index);
        }
    }
}

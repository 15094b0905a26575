using UnityEngine;

/// <summary>
/// A block of text on screen, drawn by a UILabel on the same object. The size is the printed size in
/// pixels: the label's size in font units times its scale.
/// </summary>
public class IcRichText : MonoBehaviour
{
    private UILabel m_label;

    public UILabel label
    {
        get
        {
            CheckLabel();
            return m_label;
        }
    }

    /// <summary>
    /// Finds the label on this object, or adds one.
    /// </summary>
    public void CheckLabel()
    {
        if (m_label != null)
            return;
        m_label = GetComponent<UILabel>();
        if (m_label == null)
            m_label = gameObject.AddComponent<UILabel>();
    }

    public string text
    {
        get { return label.text; }
        set { label.text = value; }
    }

    public float alpha
    {
        get { return label.alpha; }
        set { label.alpha = value; }
    }

    /// <summary>
    /// The width in pixels at which the text wraps (the label's line width); 0 does not wrap.
    /// </summary>
    public int maxLineWidth
    {
        get { return label.lineWidth; }
        set { label.lineWidth = value; }
    }

    public UIWidget.Pivot pivot
    {
        get { return label.pivot; }
        set { label.pivot = value; }
    }

    public Vector2 size
    {
        get
        {
            Vector2 relative = label.relativeSize;
            Vector3 scale = label.cachedTransform.localScale;
            return new Vector2(relative.x * scale.x, relative.y * scale.y);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A line of art-font text (the VIP level, arena ranks) drawn with one atlas sprite per character.
/// content is "FONT_GAP_Y_TEXT": FONT is the art font's number (10 arena ranks, 11 VIP level) and
/// character c of TEXT is the sprite "FONT_c" of m_atlas; GAP is the extra space in pixels between
/// two characters; Y moves the line up by that many pixels. The pivot places the line on this
/// object: a left pivot starts it here, a right pivot ends it here, the others centre it.
/// </summary>
public class IcScreenText : MonoBehaviour
{
    [SerializeField]
    private UIAtlas m_atlas;

    private UIWidget.Pivot m_pivot = UIWidget.Pivot.Center;
    private string m_content = string.Empty;
    private int m_gap = 0;
    private int m_offsetY = 0;
    private List<UISprite> m_chars = new List<UISprite>();

    public UIWidget.Pivot pivot
    {
        get { return m_pivot; }
        set
        {
            m_pivot = value;
            Layout();
        }
    }

    /// <summary>
    /// A content that is not in the FONT_GAP_Y_TEXT form draws nothing.
    /// </summary>
    public string content
    {
        get { return m_content; }
        set
        {
            m_content = value ?? string.Empty;
            Rebuild();
        }
    }

    private void Rebuild()
    {
        string[] parts = m_content.Split(new char[] { '_' }, 4);
        int font = 0;
        string text = string.Empty;
        if (parts.Length == 4 && int.TryParse(parts[0], out font)
            && int.TryParse(parts[1], out m_gap) && int.TryParse(parts[2], out m_offsetY))
        {
            text = parts[3];
        }
        else
        {
            IcLog.LogError(string.Format("screen text content \"{0}\" is not FONT_GAP_Y_TEXT", m_content));
        }

        while (m_chars.Count > text.Length)
        {
            UISprite last = m_chars[m_chars.Count - 1];
            m_chars.RemoveAt(m_chars.Count - 1);
            Destroy(last.gameObject);
        }
        while (m_chars.Count < text.Length)
        {
            m_chars.Add(NGUITools.AddSprite(gameObject, m_atlas, string.Empty));
        }
        for (int i = 0; i < text.Length; ++i)
        {
            UISprite sprite = m_chars[i];
            sprite.pivot = UIWidget.Pivot.Left;
            sprite.spriteName = string.Format("{0}_{1}", font, text[i]);
            sprite.MakePixelPerfect();
        }
        Layout();
    }

    private void Layout()
    {
        float width = 0f;
        for (int i = 0; i < m_chars.Count; ++i)
        {
            width += m_chars[i].cachedTransform.localScale.x;
        }
        if (m_chars.Count > 1)
        {
            width += m_gap * (m_chars.Count - 1);
        }

        float x;
        switch (m_pivot)
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.BottomLeft:
                x = 0f;
                break;
            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:
                x = -width;
                break;
            default:
                x = -width / 2f;
                break;
        }
        for (int i = 0; i < m_chars.Count; ++i)
        {
            Transform t = m_chars[i].cachedTransform;
            t.localPosition = new Vector3(x, m_offsetY, 0f);
            x += t.localScale.x + m_gap;
        }
    }
}

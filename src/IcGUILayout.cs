using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds widgets in code, one under the other, or side by side between BeginHorizontal and
/// EndHorizontal. Positions are in pixels from the layout's start, with y growing downward as a
/// negative number; EndLayout gives the rectangle the widgets took.
/// </summary>
public static class IcGUILayout
{
    private static GameObject s_root;
    private static float s_startX;
    private static float s_x;
    private static float s_y;
    private static float s_width;
    private static float s_height;
    private static bool s_horizontal;
    private static float s_rowHeight;

    public static void BeginLayout(GameObject root, float x, float y)
    {
        s_root = root;
        s_startX = s_x = x;
        s_y = y;
        s_width = 0f;
        s_height = 0f;
        s_horizontal = false;
        s_rowHeight = 0f;
    }

    /// <summary>
    /// The layout's rectangle: from its start to the right and bottom of what was drawn.
    /// </summary>
    public static Rect EndLayout()
    {
        if (s_horizontal)
            EndHorizontal();
        Rect r = new Rect(s_startX, 0f, s_width, s_height);
        s_root = null;
        return r;
    }

    public static void BeginHorizontal()
    {
        s_horizontal = true;
        s_rowHeight = 0f;
    }

    public static void EndHorizontal()
    {
        s_horizontal = false;
        Advance(0f, s_rowHeight);
        s_x = s_startX;
        s_rowHeight = 0f;
    }

    /// <summary>
    /// Empty room: across in a horizontal group, down otherwise.
    /// </summary>
    public static void Spacing(float pixels)
    {
        if (s_horizontal)
            s_x += pixels;
        else
            Advance(0f, pixels);
    }

    /// <summary>
    /// A text wrapped at width pixels (0 for no wrapping), drawn at fontSize pixels a line.
    /// </summary>
    public static IcRichText DrawRichText(string text, int width, int depth, float fontSize)
    {
        GameObject go = NewWidget("richtext");
        IcRichText rich = go.AddComponent<IcRichText>();
        rich.label.depth = depth;
        rich.pivot = UIWidget.Pivot.TopLeft;
        go.transform.localScale = new Vector3(fontSize, fontSize, 1f);
        rich.label.lineWidth = width;
        rich.text = text;
        Place(go.transform, rich.size);
        return rich;
    }

    /// <summary>
    /// A button: a sliced background sprite with a label on it, and a collider to click.
    /// </summary>
    public static UIButton DrawButton(UIAtlas atlas, string spriteName, UIFont font, int fontSize, string text)
    {
        GameObject go = NewWidget("button");
        GameObject bg = new GameObject("Background");
        CUtil.AddChild(go.transform, bg.transform);
        UISprite sprite = bg.AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        sprite.type = UISprite.Type.Sliced;
        GameObject lb = new GameObject("Label");
        CUtil.AddChild(go.transform, lb.transform);
        UILabel label = lb.AddComponent<UILabel>();
        label.text = text ?? string.Empty;
        lb.transform.localScale = new Vector3(fontSize, fontSize, 1f);
        go.AddComponent<BoxCollider>();
        UIButton button = go.AddComponent<UIButton>();
        Vector2 size = new Vector2(Mathf.Max(label.relativeSize.x * fontSize, fontSize), fontSize * 2f);
        bg.transform.localScale = new Vector3(size.x, size.y, 1f);
        Place(go.transform, size);
        return button;
    }

    private static GameObject NewWidget(string name)
    {
        GameObject go = new GameObject(name);
        if (s_root != null)
            CUtil.AddChild(s_root.transform, go.transform);
        return go;
    }

    private static void Place(Transform t, Vector2 size)
    {
        t.localPosition = new Vector3(s_x, s_y, 0f);
        if (s_horizontal)
        {
            s_x += size.x;
            s_rowHeight = Mathf.Max(s_rowHeight, size.y);
            s_width = Mathf.Max(s_width, s_x - s_startX);
        }
        else
        {
            s_width = Mathf.Max(s_width, size.x);
            Advance(size.x, size.y);
        }
    }

    private static void Advance(float width, float height)
    {
        s_y -= height;
        s_height += height;
    }
}

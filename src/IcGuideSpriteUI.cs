using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guide's pointer on a menu button: it shows while the new-player guide's current step leads
/// to the window this button opens (m_window), and hides otherwise.
/// </summary>
public class IcGuideSpriteUI : MonoBehaviour
{
    private static List<IcGuideSpriteUI> s_all = new List<IcGuideSpriteUI>();

    [SerializeField]
    private string m_window;
    [SerializeField]
    private UISprite m_sprite;

    void OnEnable()
    {
        if (!s_all.Contains(this))
        {
            s_all.Add(this);
        }
        SetNewGuide();
    }

    void OnDisable()
    {
        s_all.Remove(this);
    }

    void Start()
    {
        SetNewGuide();
    }

    /// <summary>
    /// Shows or hides the pointer for the guide's current step.
    /// </summary>
    public void SetNewGuide()
    {
        if (m_sprite == null)
        {
            return;
        }
        IcNewGuideManagerUI guide = IcNewGuideManagerUI.Instance;
        string window = guide != null ? guide.GetGuideWindow() : null;
        m_sprite.enabled = !string.IsNullOrEmpty(m_window) && window == m_window;
    }

    /// <summary>
    /// Updates every pointer on screen; the guide calls it when its step changes.
    /// </summary>
    public static void RefreshAll()
    {
        for (int i = 0; i < s_all.Count; ++i)
        {
            s_all[i].SetNewGuide();
        }
    }
}

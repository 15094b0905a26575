using UnityEngine;

/// <summary>
/// A hero's portrait in hero lists: its icon, quality frame, level and stars (star attribute plus
/// one, as IcSlot shows them).
/// </summary>
public class IcServantSlot : MonoBehaviour
{
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UISprite m_frame;
    [SerializeField]
    private UILabel m_level;
    [SerializeField]
    private UISprite[] m_stars = new UISprite[5];

    public void InitData(IcRole role)
    {
        if (role == null)
        {
            return;
        }
        if (m_icon != null)
        {
            m_icon.spriteName = role.IconSprite;
        }
        if (m_frame != null)
        {
            // Frames are named by the shown quality, e.g. "quality_3".
            m_frame.spriteName = string.Format("quality_{0}", role.GetShowQuality());
        }
        if (m_level != null)
        {
            m_level.text = string.Format("Lv{0}", role.GetAttr(CRoleDefine.ATTR_LEVEL));
        }
        int iStar = role.GetAttr(CRoleDefine.ATTR_STAR) + 1;
        for (int i = 0; i < m_stars.Length; ++i)
        {
            if (m_stars[i] != null)
            {
                m_stars[i].enabled = i < iStar;
            }
        }
    }
}

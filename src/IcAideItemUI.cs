using UnityEngine;

/// <summary>
/// One helper (aide) of the helper window's category list: its name, description, star rating and
/// the level that opens it; greyed until the role has that level.
/// </summary>
public class IcAideItemUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_info;
    [SerializeField]
    private UILabel m_openLvl;
    [SerializeField]
    private UISprite[] m_stars = new UISprite[5];

    public void SetInfo(stAideInfo pInfo)
    {
        if (pInfo == null)
        {
            return;
        }
        bool bOpen = CGameWorld.MainRole().GetLevel() >= pInfo.m_iOpenLvl;
        if (m_name != null)
        {
            m_name.text = pInfo.GetName();
            m_name.color = bOpen ? IcColorDB.white : IcColorDB.gray;
        }
        if (m_info != null)
        {
            m_info.text = pInfo.GetInfo();
        }
        if (m_openLvl != null)
        {
            m_openLvl.text = bOpen ? string.Empty : string.Format(Language.Get("TextOpenLvl"), pInfo.m_iOpenLvl);
        }
        // The first m_iStar stars show.
        for (int i = 0; i < m_stars.Length; ++i)
        {
            if (m_stars[i] != null)
            {
                m_stars[i].enabled = i < pInfo.m_iStar;
            }
        }
    }
}

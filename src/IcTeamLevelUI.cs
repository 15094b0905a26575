using UnityEngine;

/// <summary>
/// One boss of the team dungeon list: its name and the level it needs (red while the role is below
/// it). A click tells the team panel which boss is chosen (IcCommonUIManager.onIndexObj with the
/// boss id).
/// </summary>
public class IcTeamLevelUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_level;

    private CBigBossBaseInfo m_pInfo;

    public void UpdateData(CBigBossBaseInfo pInfo)
    {
        m_pInfo = pInfo;
        if (pInfo == null)
        {
            return;
        }
        if (m_name != null)
        {
            m_name.text = pInfo.GetName();
        }
        if (m_level != null)
        {
            m_level.text = string.Format(Language.Get("FormatLvlOpen"), pInfo.m_iFbLvl);
            m_level.color = CGameWorld.MainRole().GetLevel() >= pInfo.m_iFbLvl ? IcColorDB.white : IcColorDB.red;
        }
    }

    void OnClick()
    {
        if (m_pInfo != null && IcCommonUIManager.Instance.onIndexObj != null)
        {
            IcCommonUIManager.Instance.onIndexObj(m_pInfo.m_iId, gameObject);
        }
    }
}

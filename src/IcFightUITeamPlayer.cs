using UnityEngine;

/// <summary>
/// A teammate's bar on the fight screen of team maps: name, level and hp. The fight screen finds the
/// teammate's role by the name shown here and passes its hp share to UpdateHp.
/// </summary>
public class IcFightUITeamPlayer : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_level;
    [SerializeField]
    private UISlider m_hpSlider;

    private string m_playerName = string.Empty;

    public void UpdateInfo(CBigBossPlayer player)
    {
        m_playerName = player != null ? player.m_szName : string.Empty;
        if (m_name != null)
        {
            m_name.text = m_playerName;
        }
        if (m_level != null)
        {
            m_level.text = player != null ? string.Format(Language.Get("FormatLvl"), player.m_iLvl) : string.Empty;
        }
        UpdateHp(1f);
    }

    public string GetPlayerName()
    {
        return m_playerName;
    }

    /// <summary>
    /// rate is the hp left as a share of the most hp, 0 to 1.
    /// </summary>
    public void UpdateHp(float rate)
    {
        if (m_hpSlider != null)
        {
            m_hpSlider.sliderValue = rate;
        }
    }
}

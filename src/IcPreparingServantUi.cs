using UnityEngine;

/// <summary>
/// A hero of the formation screen's pick lists: slot, name, level and fighting power, with the
/// support mark when the list fills a support place (mode 1) rather than a fight place (mode 0). A
/// click hands the hero to the screen (IcCommonUIManager.OnRoleSelected).
/// </summary>
public class IcPreparingServantUi : MonoBehaviour
{
    private const int HELP_SERVANT_INDEX = 1;

    [SerializeField]
    private IcSlot m_slot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_level;
    [SerializeField]
    private UILabel m_fight;
    [SerializeField]
    private GameObject m_helpFlag;

    private IcRole m_role;

    /// <summary>
    /// mode: 0 a fight place is being filled, 1 a support place (helpIndex, 0 to 2; -1 for none).
    /// </summary>
    public void UpdatServantInfo(IcRole role, int mode, int helpIndex)
    {
        m_role = role;
        if (role == null)
        {
            return;
        }
        if (m_slot != null)
        {
            m_slot.ServedObj = role;
            m_slot.IsEnable = false;
        }
        if (m_name != null)
        {
            m_name.text = role.GetName();
        }
        if (m_level != null)
        {
            m_level.text = string.Format(Language.Get("FormatLvl"), role.GetAttr(CRoleDefine.ATTR_LEVEL));
        }
        if (m_fight != null)
        {
            m_fight.text = role.GetZhanLi().ToString();
        }
        if (m_helpFlag != null)
        {
            m_helpFlag.SetActive(mode == HELP_SERVANT_INDEX && helpIndex >= 0);
        }
    }

    void OnClick()
    {
        if (m_role != null && IcCommonUIManager.Instance.OnRoleSelected != null)
        {
            IcCommonUIManager.Instance.OnRoleSelected(gameObject, m_role);
        }
    }
}

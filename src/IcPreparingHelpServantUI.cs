using UnityEngine;

/// <summary>
/// One helper (help servant) place of the preparing screen: the hero in it (slot, name and fighting
/// power), or the empty look. A click hands the place (m_index, 0 to 2) to the screen
/// (IcCommonUIManager.OnPos, as y).
/// </summary>
public class IcPreparingHelpServantUI : MonoBehaviour
{
    [SerializeField]
    private IcSlot m_slot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_zhanLi;
    [SerializeField]
    private GameObject m_empty;
    [SerializeField]
    private int m_index;

    /// <summary>
    /// Shows pRole, or the empty place for null.
    /// </summary>
    public void UpdateHelpServantData(IcRole pRole)
    {
        bool bHas = pRole != null;
        if (m_slot != null)
        {
            m_slot.ServedObj = pRole;
        }
        if (m_name != null)
        {
            m_name.text = bHas ? pRole.QualityName : string.Empty;
        }
        if (m_zhanLi != null)
        {
            m_zhanLi.text = bHas ? string.Format("{0}：{1}", Language.Get("ZhanLi"), pRole.GetZhanLi()) : string.Empty;
        }
        if (m_empty != null)
        {
            m_empty.SetActive(!bHas);
        }
    }

    void OnClick()
    {
        if (IcCommonUIManager.Instance.OnPos != null)
        {
            IcCommonUIManager.Instance.OnPos(0, m_index);
        }
    }
}

using UnityEngine;

/// <summary>
/// One place of the role's own mercenaries in the guild mercenary window: a hero the role lent the
/// guild (its slot, level, times hired and gold earned), or, when empty, a button that opens the
/// hero picker (IcGuildYongBingUI.SelYongBingList).
/// </summary>
public class IcGuildYongBingMyItemUI : MonoBehaviour
{
    [SerializeField]
    private IcSlot m_slot;
    [SerializeField]
    private UILabel m_info;
    [SerializeField]
    private GameObject m_addButton;

    private void Awake()
    {
        if (m_addButton != null)
        {
            UIEventListener.Get(m_addButton).onClick = OnClickAdd;
        }
    }

    /// <summary>
    /// Shows the mercenary pData.
    /// </summary>
    public void InitData(stGuildMecenary pData)
    {
        if (pData == null)
        {
            InitData();
            return;
        }
        if (m_slot != null)
        {
            m_slot.gameObject.SetActive(true);
            m_slot.ServedObj = CGameWorld.MainRole().GetServantByDataId(pData.m_iDataId);
        }
        if (m_info != null)
        {
            m_info.text = string.Format(Language.Get("FormatMyMercenary"), pData.m_iLevel, pData.m_iHireNum, pData.m_iGold);
        }
        if (m_addButton != null)
        {
            m_addButton.SetActive(false);
        }
    }

    /// <summary>
    /// An empty place: only the add button shows.
    /// </summary>
    public void InitData()
    {
        if (m_slot != null)
        {
            m_slot.ServedObj = null;
            m_slot.gameObject.SetActive(false);
        }
        if (m_info != null)
        {
            m_info.text = string.Empty;
        }
        if (m_addButton != null)
        {
            m_addButton.SetActive(true);
        }
    }

    private void OnClickAdd(GameObject go)
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            IcGuildYongBingUI yongBing = t.GetComponent<IcGuildYongBingUI>();
            if (yongBing != null)
            {
                yongBing.SelYongBingList();
                return;
            }
        }
    }
}

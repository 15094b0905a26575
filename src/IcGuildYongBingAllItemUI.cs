using UnityEngine;

/// <summary>
/// One line of the guild's mercenaries: the hero's slot, its level and fighting power, the member
/// who lent it and how often it was hired.
/// </summary>
public class IcGuildYongBingAllItemUI : MonoBehaviour
{
    [SerializeField]
    private IcSlot m_slot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_info;

    public void InitInfo(stGuildMecenary pData)
    {
        if (pData == null)
        {
            return;
        }
        IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(pData.m_iTypeId);
        if (m_slot != null)
        {
            // The slot shows a role of the hero's type at the hero's level.
            IcRole pRole = CGameWorld.GetRoleManager().CreateRole(pData.m_iTypeId, 0, false, false, false);
            if (pRole != null)
            {
                pRole.SetAttr(CRoleDefine.ATTR_LEVEL, pData.m_iLevel);
            }
            m_slot.ServedObj = pRole;
        }
        if (m_name != null)
        {
            m_name.text = string.Format("{0}  Lv.{1}", (pInfo != null) ? pInfo.GetName() : string.Empty, pData.m_iLevel);
        }
        if (m_info != null)
        {
            m_info.text = string.Format(Language.Get("FormatGuildMercenary"), pData.m_iZhanLi, pData.m_szOwnerName, pData.m_iHireNum);
        }
    }
}

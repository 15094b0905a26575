using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The result of a hero's star-up: the hero (slot, name, stars), one line per attribute that rose
/// (already coloured by the caller) and, when the new star opened a skill, that skill's icon and
/// name. The close button removes it.
/// </summary>
public class IcShengXingUI : MonoBehaviour
{
    [SerializeField]
    private IcSlot m_roleSlot;
    [SerializeField]
    private UILabel m_roleName;
    [SerializeField]
    private UILabel m_attrs;
    [SerializeField]
    private GameObject m_skillPart;
    [SerializeField]
    private UISprite m_skillIcon;
    [SerializeField]
    private UILabel m_skillName;
    [SerializeField]
    private GameObject m_closeButton;

    private void Awake()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        if (m_skillPart != null)
        {
            m_skillPart.SetActive(false);
        }
    }

    public void SetShengXingRole(IcRole pRole, List<string> attr)
    {
        if (m_roleSlot != null)
        {
            m_roleSlot.ServedObj = pRole;
            m_roleSlot.IsEnable = false;
        }
        if (m_roleName != null)
        {
            m_roleName.text = (pRole != null) ? pRole.QualityName : string.Empty;
        }
        if (m_attrs != null)
        {
            m_attrs.text = (attr != null) ? string.Join("\n", attr.ToArray()) : string.Empty;
        }
    }

    /// <summary>
    /// The star-up opened skill iSkillId.
    /// </summary>
    public void ShengxingOpenSKill(int iSkillId)
    {
        CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(iSkillId);
        if (skill == null || m_skillPart == null)
        {
            return;
        }
        m_skillPart.SetActive(true);
        if (m_skillIcon != null)
        {
            m_skillIcon.spriteName = skill.m_pAttrInfo != null ? skill.m_pAttrInfo.m_szIcon : string.Empty;
        }
        if (m_skillName != null)
        {
            m_skillName.text = string.Format(Language.Get("FormatOpenSkill"), skill.GetName());
        }
    }

    private void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}

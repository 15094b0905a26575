using UnityEngine;

/// <summary>
/// One skill place of a hero's skill list: a learned skill (icon, name, level), a skill not learned
/// yet (its icon greyed with the lock), or nothing (id 0). A click on a learned skill in the hero
/// window's skill part (IcHeroSkillUi) shows the hero's skills again and selects this one there
/// (IcHeroSkillUi.SetSkillData); elsewhere (the attribute window) it shows the skill's details
/// (IcAttributePanelManage.SetSkillDetail), which a touch's release hides.
/// </summary>
public class IcSkillButton : MonoBehaviour
{
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_level;
    [SerializeField]
    private GameObject m_lock;

    private CBaseSkill m_skill;
    private CBaseCreature m_role;
    private int m_iIndex = -1;

    /// <summary>
    /// The learned skill, place iIndex of the list.
    /// </summary>
    public void InitData(CBaseCreature role, CBaseSkill skill, int iIndex)
    {
        m_role = role;
        m_skill = skill;
        m_iIndex = iIndex;
        gameObject.SetActive(skill != null);
        if (skill == null)
        {
            return;
        }
        Show(skill, true);
        if (m_level != null)
        {
            m_level.text = string.Format("Lv{0}", skill.m_iLevel);
        }
    }

    /// <summary>
    /// A skill the hero has not learned: iSkillId, or nothing for 0.
    /// </summary>
    public void InitData(CBaseCreature role, int iSkillId)
    {
        m_role = role;
        m_skill = null;
        m_iIndex = -1;
        CBaseSkill skill = (iSkillId != 0) ? CGameWorld.GetSkillManager().FindSkill(iSkillId) : null;
        gameObject.SetActive(skill != null);
        if (skill == null)
        {
            return;
        }
        Show(skill, false);
        if (m_level != null)
        {
            m_level.text = string.Empty;
        }
    }

    private void Show(CBaseSkill skill, bool bLearned)
    {
        if (m_icon != null)
        {
            m_icon.spriteName = skill.m_pAttrInfo != null ? skill.m_pAttrInfo.m_szIcon : string.Empty;
            m_icon.color = bLearned ? Color.white : Color.gray;
        }
        if (m_name != null)
        {
            m_name.text = skill.GetName();
        }
        if (m_lock != null)
        {
            m_lock.SetActive(!bLearned);
        }
    }

    void OnClick()
    {
        if (m_skill == null)
        {
            return;
        }
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            IcHeroSkillUi heroSkill = t.GetComponent<IcHeroSkillUi>();
            if (heroSkill != null)
            {
                // The list is drawn again from the hero first, so a level learnt meanwhile shows.
                CBaseSkill skill = m_skill;
                int iIndex = m_iIndex;
                heroSkill.UpdateRole(IcCommonUIManager.Instance.HeroUiManage, m_role as IcRole);
                heroSkill.SetSkillData(gameObject, m_role != null && m_role.FindSkill(skill.m_iTypeId) != null ? m_role.FindSkill(skill.m_iTypeId) : skill, iIndex);
                return;
            }
        }
        if (IcCommonUIManager.Instance.AttributePanelManage != null)
        {
            IcCommonUIManager.Instance.AttributePanelManage.SetSkillDetail(true, m_skill);
        }
    }

    void OnPress(bool isPressed)
    {
        if (!isPressed && m_skill != null && IcCommonUIManager.Instance.AttributePanelManage != null)
        {
            IcCommonUIManager.Instance.AttributePanelManage.SetSkillDetail(false, m_skill);
        }
    }
}

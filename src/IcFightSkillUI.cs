using UnityEngine;

/// <summary>
/// A skill button of the fight screen, for one of the fight role's three active skills: the skill's
/// icon, or, when the role has not learnt that skill yet, its icon in grey with the lock shown and
/// the button not clickable. A slot with no skill at all is hidden.
/// </summary>
public class IcFightSkillUI : MonoBehaviour
{
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private GameObject m_lockObj;
    /// <summary>
    /// The skill's name (optional).
    /// </summary>
    [SerializeField]
    private UILabel m_name;

    /// <summary>
    /// skill is the role's learnt skill, or null; then iSkillId is the id of the skill not learnt
    /// yet (0 when the slot has none).
    /// </summary>
    public void UpdateInfo(IcRole role, CBaseSkill skill, int iSkillId)
    {
        CBaseSkill shown = skill;
        if (shown == null && iSkillId != 0)
        {
            shown = CGameWorld.GetSkillManager().FindSkill(iSkillId);
        }
        gameObject.SetActive(shown != null);
        if (shown == null)
        {
            return;
        }

        bool bLocked = skill == null;
        if (m_icon != null)
        {
            m_icon.spriteName = shown.m_pAttrInfo != null ? shown.m_pAttrInfo.m_szIcon : string.Empty;
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_icon.gameObject, bLocked);
        }
        if (m_lockObj != null)
        {
            m_lockObj.SetActive(bLocked);
        }
        if (m_name != null)
        {
            m_name.text = shown.GetName();
        }
        Collider box = GetComponent<Collider>();
        if (box != null)
        {
            box.enabled = !bLocked;
        }
    }
}

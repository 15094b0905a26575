/*------------------封装UI技能描述信息------------------*/
using UnityEngine;

public class IcJunXianSkillInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name = null;

    [SerializeField]
    private UILabel m_needJunXian = null;

    [SerializeField]
    private UILabel m_level = null;

    [SerializeField]
    private UILabel m_info = null;

    private void Clear()
    {
        m_name.text = string.Empty;
        m_needJunXian.text = string.Empty;
        m_level.text = string.Empty;
        m_info.text = string.Empty;
    }

    /// <summary>
    /// Fills one card for level iNowLvl. bNow picks the current-level title; otherwise the card
    /// shows a next-level title and colours the requirement green or red depending on whether the
    /// role's JunXian meets it. The required JunXian is the level-1 base plus iNowLvl / 4, capped
    /// at MAX_JUNXIAN_NUM, so base 2 at level 5 gives 3.
    /// </summary>
    public void UpdateInfo(CBaseSkill pSkill, int iNowLvl, bool bNow)
    {
        if (null == pSkill)
        {
            return;
        }

        int iNeedJunXian = pSkill.GetSkillInfo().GetLevelInfo(1, (int)ESkillLevelInfo.ESLI_NeedLvl) + iNowLvl / 4;
        if (iNeedJunXian > CRoleDefine.MAX_JUNXIAN_NUM)
        {
            iNeedJunXian = CRoleDefine.MAX_JUNXIAN_NUM;
        }

        if (bNow)
        {
            m_name.text = pSkill.m_pAttrInfo.GetName();
        }
        else
        {
            m_name.text = string.Format(Language.Get("FormatNextJunXianLvl"), pSkill.m_pAttrInfo.GetName());

            m_needJunXian.color = ((int)CGameWorld.MainRole().m_iJunXianId >= iNeedJunXian) ? Color.green : Color.red;
        }

        stJunXianInfo pInfo = CGameWorld.GetRoleManager().FindJunXian(iNeedJunXian);
        if (null != pInfo)
        {
            m_needJunXian.text = string.Format(Language.Get("FormatNeedJunXian"), pInfo.GetName());
        }

        // Only levels above MAX_JUNXIAN_SKILL_LEVEL show the full-level text. This is how the
        // next-level card shows it when the current level is already at the maximum.
        if(iNowLvl > CRoleDefine.MAX_JUNXIAN_SKILL_LEVEL)
        {
            m_level.text = "[ff0000]技能等级已满[-]";
            m_info.text = string.Empty;
        }
        else
        {
            m_level.text = string.Format(Language.Get("FormatJunXianSkill"), iNowLvl);
            m_info.text = pSkill.GetSkillCurInfoByLvl(iNowLvl);
        } 
    }
}

/*
 * Renders one JunXian skill slot as open or locked, and reports clicks through the shared onRole
 * event along with its slot index. UpdateInfo resets the slot, switches on either the open or the
 * lock object, then fills in text from the skill found by id. Open slots show the icon, name and
 * description. Locked slots grey out the background and name and say which JunXian opens the
 * skill.
 */
using UnityEngine;

public class IcJunXianSkill : MonoBehaviour
{
    [SerializeField]
    private UISprite m_bg = null;

    [SerializeField]
    private UISprite m_icon = null;

    [SerializeField]
    private GameObject m_openObj = null;

    [SerializeField]
    private GameObject m_lockObj = null;

    [SerializeField]
    private UILabel m_name = null;

    [SerializeField]
    private UILabel m_info = null;

    [SerializeField]
    private UILabel m_needInfo = null;

    private int Index { get; set; }

    private void Clear()
    {
        Index = -1;
        m_openObj.SetActive(false);
        m_lockObj.SetActive(false);
        m_name.text = string.Empty;
        m_info.text = string.Empty;
        m_needInfo.text = string.Empty;
    }

    public void UpdateInfo(int iIndex, int iSkillId, bool bOpen)
    {
        Clear();

        Index = iIndex;

        if(bOpen)
        {
            m_openObj.SetActive(true);
        }
        else
        {
            m_lockObj.SetActive(true);
        }

        CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iSkillId);

        // If the skill or its attribute data is missing, only the open or lock object shows and
        // every text stays empty from Clear.
        if (null != pSkill && null != pSkill.m_pAttrInfo)
        {
            if (!bOpen)
            {
                m_bg.color = Color.gray;
                m_name.color = Color.gray;

                m_name.text = string.Format(Language.Get("FormatJunXianNoOpen"), pSkill.m_pAttrInfo.GetName());

                stJunXianInfo pInfo = CGameWorld.GetRoleManager().FindSkillOpenJunXian(iSkillId);
                if(null != pInfo)
                {
                    m_needInfo.text = string.Format(Language.Get("FormatJunXianOpen"),pInfo.GetName());
                }
            }
            else
            {
                m_icon.spriteName = pSkill.m_pAttrInfo.m_szIcon;
                m_name.text = pSkill.m_pAttrInfo.GetName();
                m_info.text = pSkill.m_pAttrInfo.GetSkillInfo();
            }
        }
    }

    /// <summary>
    /// NGUI sends OnClick to the clicked collider's object. The listener receives this slot's Index
    /// and game object.
    /// </summary>
    void OnClick()
    {
        if (null != IcCommonUIManager.Instance.onRole)
        {
            IcCommonUIManager.Instance.onRole(Index, this.gameObject);
        }
    }
}

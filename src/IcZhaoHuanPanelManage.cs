using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The heroes window (zhaohuanpanel): the role's heroes of one class (metier; 0 all), and the
/// page that shows one hero just summoned, changed or raised a star. The hero answers update it
/// while it is shown (IcCommonUIManager.ZhaoHuanPanelManage).
/// </summary>
public class IcZhaoHuanPanelManage : MonoBehaviour
{
    [SerializeField]
    private GameObject m_grid = null;
    [SerializeField]
    private GameObject m_templateSlot = null;
    /// <summary>
    /// The page for one hero, with its slot, its name and what happened.
    /// </summary>
    [SerializeField]
    private GameObject m_secondPanel = null;
    [SerializeField]
    private IcSlot m_secondSlot = null;
    [SerializeField]
    private UILabel m_secondName = null;
    [SerializeField]
    private UILabel m_secondTitle = null;

    /// <summary>
    /// The class (metier) the list shows; 0 shows every hero.
    /// </summary>
    public int NowMetier { get; private set; }

    void OnEnable()
    {
        UpdateInfo(NowMetier);
    }

    /// <summary>
    /// Lists the role's heroes of the class (0: all).
    /// </summary>
    public void UpdateInfo(int iMetier)
    {
        NowMetier = iMetier;
        if (m_grid == null || m_templateSlot == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_grid);
        List<IcRole> heroes = CGameWorld.MainRole().GetServantRoleList(true);
        foreach (IcRole hero in heroes)
        {
            if (hero == null || (iMetier != 0 && hero.GetAttr((int)RoleAttr.ROLE_ATT_JOB) != iMetier))
            {
                continue;
            }
            GameObject go = CUtil.AddChild(m_grid, m_templateSlot);
            go.SetActive(true);
            IcSlot slot = go.GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = hero;
            }
        }
        UIGrid grid = m_grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// A hero's star went up. Packet: sbyte result (EToClientMsg), then on success int the hero's
    /// data id, sbyte the new star, short the skill the star opened (0 none). The hero takes the
    /// star, the list is drawn again and the hero's page shows it.
    /// </summary>
    public void AddStarReturn(CG_CmdPacket pPacket)
    {
        EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
        if (ret != EToClientMsg.eToClientMsg_OK)
        {
            Language.ShowToClientMsg(ret);
            return;
        }
        int iDataId = pPacket.ReadInt();
        sbyte star = pPacket.ReadSByte();
        int iSkillId = pPacket.ReadShort();
        IcRole pHero = CGameWorld.MainRole().GetServantByDataId(iDataId);
        if (pHero == null)
        {
            return;
        }
        pHero.SetStar(star);
        if (iSkillId > 0)
        {
            CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iSkillId);
            if (pSkill != null)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatAdvanceSuccess"), pHero.BracketsName, pSkill.GetName()));
            }
        }
        UpdateInfo(NowMetier);
        ShowZhaoHuanSecond(pHero, false);
    }

    /// <summary>
    /// Shows the hero's page: just summoned or changed (bZhaoHuan), or raised a star.
    /// </summary>
    public void ShowZhaoHuanSecond(IcRole pRole, bool bZhaoHuan)
    {
        if (pRole == null || m_secondPanel == null)
        {
            return;
        }
        m_secondPanel.SetActive(true);
        if (m_secondSlot != null)
        {
            m_secondSlot.ServedObj = pRole;
        }
        if (m_secondName != null)
        {
            m_secondName.text = pRole.GetName();
        }
        if (m_secondTitle != null)
        {
            m_secondTitle.text = Language.Get(bZhaoHuan ? "TextZhaoHuanSuccess" : "TextShengXingSuccess");
        }
        if (bZhaoHuan)
        {
            UpdateInfo(NowMetier);
        }
    }
}

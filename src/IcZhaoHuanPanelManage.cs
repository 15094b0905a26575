using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The heroes window (zhaohuanpanel): the role's heroes of one class (metier; 0 all), each a row
/// (IcOwnServantControl, or a slot) named "hero_" and its type id; a click on one opens the
/// attribute window (attributepanel) on it, this window hidden until that one closes. Beside them
/// the tavern: a row (IcServantControl) named "tavern_" and the type id for each hero type the role
/// table lets a player recruit, whose button recruits it. And the page that shows one hero just
/// recruited, summoned, changed or raised a star. Its rank button leads to the military rank
/// window (junxianPanel), which no other screen opens. The hero answers update it while it is
/// shown (IcCommonUIManager.ZhaoHuanPanelManage).
/// </summary>
public class IcZhaoHuanPanelManage : MonoBehaviour
{
    [SerializeField]
    private GameObject m_grid = null;
    [SerializeField]
    private GameObject m_templateSlot = null;
    [SerializeField]
    private GameObject m_tavernGrid = null;
    [SerializeField]
    private GameObject m_tavernTemplate = null;
    [SerializeField]
    private GameObject m_closeButton = null;
    [SerializeField]
    private GameObject m_secondClose = null;
    [SerializeField]
    private GameObject m_rankButton = null;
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

    void Awake()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        if (m_secondClose != null)
        {
            UIEventListener.Get(m_secondClose).onClick = OnClickSecondClose;
        }
        if (m_rankButton != null)
        {
            UIEventListener.Get(m_rankButton).onClick = OnClickRank;
        }
    }

    void OnEnable()
    {
        IcCommonUIManager.Instance.OnRoleSelected += OnSelectRole;
        UpdateInfo(NowMetier);
    }

    void OnDisable()
    {
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.OnRoleSelected -= OnSelectRole;
        }
    }

    /// <summary>
    /// Opens the attribute window on the hero; this window waits hidden (the attribute window's
    /// close shows it again).
    /// </summary>
    private void OnSelectRole(GameObject go, IcRole role)
    {
        if (role == null)
        {
            return;
        }
        CGameWorld.GetUIDataManager().SelectCreature = role;
        IcCommonUIManager.Instance.SetWindow(LorviVanDefine.ZHAO_HUAN_PANEL, false);
        IcCommonUIManager.Instance.ShowWindow("attributepanel", EWindowOpenType.EWT_None, false);
    }

    private void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(LorviVanDefine.ZHAO_HUAN_PANEL);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// The rank window takes this window's place; its close goes back to the city.
    /// </summary>
    private void OnClickRank(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(LorviVanDefine.ZHAO_HUAN_PANEL);
        IcCommonUIManager.Instance.ShowWindow(LorviVanDefine.JUNXIAN_PANEL, EWindowOpenType.EWT_None, false);
    }

    private void OnClickSecondClose(GameObject go)
    {
        if (m_secondPanel != null)
        {
            m_secondPanel.SetActive(false);
        }
    }

    /// <summary>
    /// A recruit was answered: the recruited hero's page, or (refused: null) the lists again, so
    /// that its recruit button shows again.
    /// </summary>
    public void RecruitReturn(IcRole pRole)
    {
        if (pRole != null)
        {
            ShowZhaoHuanSecond(pRole, true);
        }
        else
        {
            UpdateInfo(NowMetier);
        }
    }

    /// <summary>
    /// Lists the role's heroes of the class (0: all), highest level first, and the tavern.
    /// </summary>
    public void UpdateInfo(int iMetier)
    {
        NowMetier = iMetier;
        UpdateTavern();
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
            go.name = "hero_" + hero.GetTypeId();
            go.SetActive(true);
            IcOwnServantControl row = go.GetComponent<IcOwnServantControl>();
            if (row != null)
            {
                row.InitData(hero);
            }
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
    /// One row for each hero type the player may recruit (CRoleManager.GetAllZhaoMuJiang), by type
    /// id; the row is that type's hero, as yet no one's (a CBaseCreature of the type on the row).
    /// </summary>
    private void UpdateTavern()
    {
        if (m_tavernGrid == null || m_tavernTemplate == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_tavernGrid);
        List<IcRoleInfo> types = new List<IcRoleInfo>(CGameWorld.GetRoleManager().GetAllZhaoMuJiang());
        types.Sort((a, b) => a.GetTypeId().CompareTo(b.GetTypeId()));
        foreach (IcRoleInfo type in types)
        {
            GameObject go = CUtil.AddChild(m_tavernGrid, m_tavernTemplate);
            go.name = "tavern_" + type.GetTypeId();
            go.SetActive(true);
            IcServantControl row = go.GetComponent<IcServantControl>();
            if (row != null)
            {
                CBaseCreature creature = go.AddComponent<CBaseCreature>();
                creature.Init(type);
                row.InitData(creature);
            }
        }
        UIGrid grid = m_tavernGrid.GetComponent<UIGrid>();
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

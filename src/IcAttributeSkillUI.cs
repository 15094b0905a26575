/*
 * Shows the main role's remaining skill points, the countdown to the next point, its gold, and a
 * row of five skill buttons for a chosen creature. SetSkillInfo is the entry point. It stores the
 * creature, fills every label once and builds the button row. After that, Update refreshes only
 * the countdown and point labels, each time the regulator created in Start reports ready. Points
 * and gold are always read from CGameWorld.MainRole, so the creature passed in only decides which
 * skills the buttons show. The two header buttons open the auto-assign panel or the gold window.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcAttributeSkillUI : MonoBehaviour
{
    private const int MAX_SKILL_NUM = 5;
    /// <summary>
    /// 刷新
    /// </summary>
    private IcRegulator m_refreshInfoTime;

    /// <summary>
    /// 自动加技能按钮
    /// </summary>
    [SerializeField]
    GameObject m_addSkillButton;
    /// <summary>
    /// 购买金币按钮
    /// </summary>
    [SerializeField]
    GameObject m_addGoldButton;
    /// <summary>
    /// 自动加技能界面
    /// </summary>
    [SerializeField]
    GameObject m_addSkillPanel;

    /// <summary>
    /// 剩余技能点数
    /// </summary>
    [SerializeField]
    UILabel m_leftSkillPoint;
    /// <summary>
    /// 恢复技能时间
    /// </summary>
    [SerializeField]
    UILabel m_refreshTime;
    /// <summary>
    /// 拥有金币
    /// </summary>
    [SerializeField]
    UILabel m_allMoney;
    /// <summary>
    /// (5个)技能
    /// </summary>
    [SerializeField]
    IcSkillButton[] m_skillButtons = new IcSkillButton[MAX_SKILL_NUM];

    /// <summary>
    /// 技能列表
    /// </summary>
    private List<CBaseSkill> m_skillIdList = new List<CBaseSkill>();

    /// <summary>
    /// 未开启技能ID
    /// </summary>
    private List<int> m_unOpenSkills = new List<int>();

    /// <summary>
    /// Set by SetSkillInfo even when null, and SetSkill does nothing while it is null.
    /// </summary>
    CBaseCreature m_selRole;
    private int m_iHavePoint;
    private int m_iDownTime;

    void Start()
    {
        InitButtons();

        // Constructed with 1. IsReady on it gates the periodic refresh in Update. Gold is not part
        // of that refresh and only changes through SetSkillInfo.
        m_refreshInfoTime = new IcRegulator(1);
    }

    /// <summary>
    /// Updates the skill point.
    /// </summary>
    void Update()
    {
        if (m_refreshInfoTime != null && m_refreshInfoTime.IsReady())
        {
            UpdateDownTime();
            UpdateSkillPoint();
        }
    }

    void InitButtons()
    {
        if (m_addSkillButton != null)
        {
            UIEventListener.Get(m_addSkillButton).onClick = TriggerSkillButton;
        }
        if (m_addGoldButton != null)
        {
            UIEventListener.Get(m_addGoldButton).onClick = TriggerAddGoldButton;
        }
    }

    /// <summary>
    /// 自动加点
    /// </summary>
    void TriggerSkillButton(GameObject go)
    {
        if (m_addSkillPanel != null)
        {
            m_addSkillPanel.SetActive(true); 
        }       
    } 

    /// <summary>
    /// 购买金币
    /// </summary>
    void TriggerAddGoldButton(GameObject go)
    {
        IcCommonUIManager.Instance.ShowWindow("pointgold", EWindowOpenType.EWT_None, false);
    }

    /// <summary>
    /// 剩余点数
    /// </summary>
    string LeftSkillPoint
    {
        set
        {
            if (m_leftSkillPoint != null)
            {
                m_leftSkillPoint.text = value;
            }
        }
    }

    /// <summary>
    /// 恢复剩余时间
    /// </summary>
    string RefreshTime
    {
        set
        {
            if (m_refreshTime != null)
            {
                m_refreshTime.text = value;
            }
        }
    }

    /// <summary>
    /// 身上金币
    /// </summary>
    string AllMoney
    {
        set
        {
            if (m_allMoney != null)
            {
                m_allMoney.text = value;
            }
        }
    }

    /// <summary>
    /// 设置恢复时间、技能点、金币、技能信息
    /// </summary>
    public void SetSkillInfo(CBaseCreature role)
    {
        m_selRole = role;

        // A null role leaves all labels and buttons as they were, but the stored role is already
        // cleared, so later SetSkill calls do nothing.
        if (role == null)
        {
            return;
        }

        UpdateDownTime();
        UpdateSkillPoint();
        UpdateMoney();
        SetSkill();
    }

    /// <summary>
    /// 设置技能点恢复时间
    /// </summary>
    void UpdateDownTime()
    {
        int swordPoint = CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ERA_SkillPoint);
        int iDown = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Skill);
        // The countdown text appears only while a restore time is pending and fewer than 10 points
        // are held. With 10 or more points, or no time left, the full-points text is shown.
        if (iDown > 0 && swordPoint < 10)
        {
            RefreshTime = string.Format(Language.Get("FormatGetSkill"), CUtil.GetFromTimeNum(iDown, false));
        }
        else
        {
            RefreshTime = Language.Get("TextSkillFull");
        }
    }

    /// <summary>
    /// 设置技能点数
    /// </summary>
    void UpdateSkillPoint()
    {
        int swordPoint = CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ERA_SkillPoint);
        LeftSkillPoint = string.Format(Language.Get("FormatLossSkillPoint"), swordPoint);
    }

    /// <summary>
    /// 设置金币
    /// </summary>
    void UpdateMoney()
    {
        AllMoney = CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ERA_Money).ToString();
    }
    /// <summary>
    /// 设置当前技能
    /// </summary>
    void SetSkill()
    {
        if (m_selRole == null)
        {
            return;
        }

        // Both lists are rebuilt from scratch on every call, so the buttons never keep skills from
        // a previous creature.
        m_skillIdList.Clear();
        m_unOpenSkills.Clear();

        //先放入主动技能3个
        for (int i = 0; i < 3; i++)
        {
            // A learned active skill goes into the learned list. An unlearned slot with a non-zero
            // id is recorded as not open, and an id of 0 is skipped entirely.
            CBaseSkill skill = m_selRole.FindSkill(m_selRole.GetActiveSkill(i));
            if (skill != null)
            {
                m_skillIdList.Add(skill);
            }
            else if (m_selRole.GetActiveSkill(i) != 0)
            {
                m_unOpenSkills.Add(m_selRole.GetActiveSkill(i));
            }
        }

        //放被动技能2个
        for (int i = 0; i < 2; i++)
        {
            CBaseSkill skill = m_selRole.FindSkill(m_selRole.GetPassiveSkill(i));
            if (skill != null)
            {
                m_skillIdList.Add(skill);
            }
            else
            {
                // For an unlearned passive, the id is listed as not open either way. When
                // TryLearnSkill returns a skill, the id is added even if it is 0; otherwise only a
                // non-zero id is added.
                skill = m_selRole.TryLearnSkill(m_selRole.GetPassiveSkill(i));
                //可以学习
                if (skill != null)
                {
                    m_unOpenSkills.Add(m_selRole.GetPassiveSkill(i));
                }
                //没有解锁
                else if (m_selRole.GetPassiveSkill(i) != 0)
                {
                    m_unOpenSkills.Add(m_selRole.GetPassiveSkill(i));
                }
            }
        }

        // Pads the not-open list with zeros to at least five entries, so the button loop below
        // never indexes past its end, however few skills are learned.
        for (int i = 0; i < 5; i++ )
        {
            if (m_unOpenSkills.Count > i)
            {
                continue;
            }
            else
            {
                m_unOpenSkills.Add(0);
            }
        }

        // Buttons take learned skills first, in list order (active before passive), then the
        // not-open ids in order. Example: three learned skills and one locked passive id P give
        // not-open [P,0,0,0,0]. Buttons 0 to 2 get the learned skills with their index, button 3
        // gets P and button 4 gets 0. A skipped active slot shifts later skills left, so a button
        // index need not match a slot index.
        int unOpenMark = 0;
        for (int i = 0; i < MAX_SKILL_NUM; i++)
        {
            if (m_skillButtons[i] != null)
            {
                if (m_skillIdList.Count > i)
                {
                    m_skillButtons[i].InitData(m_selRole, m_skillIdList[i],i);
                }
                else
                {
                    m_skillButtons[i].InitData(m_selRole, m_unOpenSkills[unOpenMark]);
                    ++unOpenMark;
                }
            }
        }
    }
}

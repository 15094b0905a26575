/*
 * Shows a hero's five skill slots and lets the player learn or raise the selected skill.
 * UpdateRole collects the role's three active and two passive skill ids. It fills the buttons with
 * owned skills first and the unowned ids after, then reselects the slot at CurrentIndex through
 * SetSkillData and UpdateSkill, which fill the detail labels, the cost and the learn button state.
 * UpdateSkill leaves the next level, coin cost and point cost in fields that LearnSkill checks
 * again before it sends a request and asks the IcHeroUiManage given to UpdateRole to wait. The
 * skill point line and its countdown are refreshed on their own through UpdateSkillPoint and
 * UpdateDownTime.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using System.Timers;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Security.Cryptography;
using Object = UnityEngine.Object;
using Newtonsoft.Json;
using scg = global::System.Collections.Generic;
using UnityEngine;


public class IcHeroSkillUi : MonoBehaviour
{
    /// <summary>
    /// Sets the number of skill buttons, effect anchors and minimum entries in the padded unopened
    /// list, matching the three active plus two passive slots read in UpdateRole.
    /// </summary>
    private const int MAX_SKILL_NUM = 5;
    /// <summary>
    /// Sets the number of label blocks: one for the current level and one for the next level, each
    /// MAX_CURRENT_SKILL labels long.
    /// </summary>
    private const int MAX_SKILL_TYPE_NUM = 2;
    /// <summary>
    /// These are offsets inside a label block. A label's index is block * MAX_CURRENT_SKILL +
    /// offset, so the next-level cooling label is 1 * 5 + 3 = 8.
    /// </summary>
    private const int CONST_SKILL_LVL = 0;
    private const int CONST_SKILL_NEED_LVL = 1;
    private const int CONST_SKILL_POINT = 2;
    private const int CONST_SKILL_COOLING = 3;
    private const int CONST_SKILL_DESC = 4;
    private const int MAX_CURRENT_SKILL = 5;
    private IcRole m_pNowRole;
    /// <summary>
    /// Hold the role and selected slot from the last UpdateRole. A different role resets the
    /// selection to slot 0; otherwise the selection survives refreshes such as the one after a
    /// level-up.
    /// </summary>
    private IcRole CurrentRole { get; set; }
    private int CurrentIndex { get; set; }
    public GameObject m_skillPanel;
    [SerializeField]
    private Transform m_skillItemsParent;
    private IcHeroUiManage m_pHeroManage;
    [SerializeField]
    private GameObject m_skillUpEffect;
    public UILabel m_Money;
    public GameObject m_LearnButton;
    public UISprite m_sprite;
    /// <summary>
    /// These are written by UpdateSkill for the selected skill and read by LearnSkill: the next
    /// level, its point and coin cost, and the role level cached by UpdateRole.
    /// </summary>
    private CBaseSkill m_pNowSkill;
    private int m_iUpLevel;
    private int m_iNeedMoney;
    private int m_iNeedPoint;
    private int m_iRoleLevel;
    /// <summary>
    /// Holds owned skills in slot order, active before passive, with unowned ids moved to
    /// m_unOpenSkills. A list index is therefore a button index, not a slot number.
    /// </summary>
    private List<CBaseSkill> m_skillIdList = new List<CBaseSkill>();
    /// <summary>
    /// Holds ids that are set but not owned, padded with zeros to at least five entries. The
    /// buttons after the owned ones take these in order.
    /// </summary>
    private List<int> m_unOpenSkills = new List<int>();
    [SerializeField]
    private IcSkillButton[] m_skillButtons = new IcSkillButton[MAX_SKILL_NUM];
    [SerializeField]
    GameObject[] m_skillEffectParent = new GameObject[MAX_SKILL_NUM];
    [SerializeField]
    GameObject m_SkillObj;
    [SerializeField]
    private UILabel m_SkillPoint;
    [SerializeField]
    private UILabel m_DownTime;
    /// <summary>
    /// Holds the countdown value shown through CUtil.GetFromTimeNum. Each UpdateDownTime call
    /// lowers it by one, and below zero the countdown stops.
    /// </summary>
    public int m_iDownTime;
    [SerializeField]
    private UILabel[] m_LableSkillInfo = new UILabel[MAX_CURRENT_SKILL * 2];
    /// <summary>
    /// Rebuilds the panel for pRole, and when isSuccess is true it adds the level-up effect on the
    /// selected slot. Both arguments are required, because UpdateSkill and LearnSkill rely on the
    /// role and manager stored here.
    /// </summary>
    public void UpdateRole(IcHeroUiManage pManage, IcRole pRole,bool isSuccess =false)
    {
        // get role 
        if (pRole == null || null == pManage)
        {
            return;
        }
        m_pHeroManage = pManage;
        m_pNowRole = pRole;
        // The level is cached here, so requirement colours and the learn check use the level from
        // the last UpdateRole.
        m_iRoleLevel = m_pNowRole.GetAttr((int)ERoleAttr.ROLEATTR_LEVEL);        
        // clear now skill  
        ClearSkill();
        m_skillIdList.Clear();
        m_unOpenSkills.Clear();
        // get active skill 
        for (int i = 0; i < 3;++i)
        {
            // FindSkill yields only owned skills; otherwise TryLearnSkill may supply one. An id of
            // 0 marks an empty slot that is skipped entirely.
            CBaseSkill pSkill = pRole.FindSkill(pRole.GetActiveSkill(i));
            if (pSkill != null)
            {
                m_skillIdList.Add(pSkill);
            }
            else
            {
                 pSkill = pRole.TryLearnSkill(pRole.GetActiveSkill(i));
                 if (pSkill != null)
                 {
                     m_skillIdList.Add(pSkill);
                 }
                 else if (pRole.GetActiveSkill(i)!=0)
                 {
                     m_unOpenSkills.Add(pRole.GetActiveSkill(i));
                 }
            }
        }

        // get passive skill 
        for (int i = 0; i < 2;++i)
        {
            CBaseSkill pSkill = pRole.FindSkill(pRole.GetPassiveSkill(i));
            if (pSkill != null)
            {
                m_skillIdList.Add(pSkill);
            }
            else
            {
                pSkill = pRole.TryLearnSkill(pRole.GetPassiveSkill(i));
                if (pSkill != null)
                {
                    m_skillIdList.Add(pSkill);
                }
                else if (pRole.GetPassiveSkill(i) != 0)
                {
                    m_unOpenSkills.Add(pRole.GetPassiveSkill(i));
                }
            }
        }
        // Pads the unopened list to at least five entries so m_unOpenSkills[k] below stays in
        // range. With one unopened id, four zeros are appended.
        for (int i = 0; i < MAX_SKILL_NUM;++i )
        {
            if (m_unOpenSkills.Count > i)
            {
                continue;
            }
            m_unOpenSkills.Add(0);
        }

        // init button list 
        if (m_skillItemsParent == null)
        {
            return;
        }
        if (m_skillIdList.Count > MAX_SKILL_NUM)
        {
            return;
        }
        int k = 0;
        // Buttons below the owned count show owned skills, and the rest take unopened ids and then
        // zeros. For example, two owned skills and one unopened id give buttons 0-1 owned, button
        // 2 the unopened id and buttons 3-4 zero.
        for (int i = 0; i < MAX_SKILL_NUM; ++i)
        {
            
            
            if (m_skillButtons[i] != null)
            {
                if (m_skillIdList.Count >= i + 1)
                {
                    m_skillButtons[i].InitData(pRole, m_skillIdList[i],i);
                    // The role check sits inside the owned branch, so a role with no owned skills
                    // keeps the previous CurrentIndex.
                    if (pRole != CurrentRole)
                    {
                        CurrentRole = pRole;
                        CurrentIndex = 0;    
                    }
                    // Only the remembered slot gets the highlight and detail labels. If it lies
                    // past the owned skills, nothing is selected and the labels stay cleared.
                    if (CurrentIndex == i)
                    {
                        SetSkillData(m_skillButtons[i].gameObject, m_skillIdList[CurrentIndex]);
                    }
                }
                else
                {
                    m_skillButtons[i].InitData(pRole, m_unOpenSkills[k]);
                    k++;
                }
                
            }
        }
        if (CurrentIndex < 0 || CurrentIndex >= MAX_SKILL_NUM)
        {
            return;
        }
        // Old effects under the selected slot are removed whenever both objects exist. A new
        // effect, scaled 100 times, is added only when isSuccess is set.
        if (m_skillEffectParent[CurrentIndex] != null&&m_skillUpEffect!=null)
        {
            CUtil.DeleteAllChildren(m_skillEffectParent[CurrentIndex]);
            if (isSuccess)
            {
                GameObject effect = CUtil.AddChild(m_skillEffectParent[CurrentIndex], m_skillUpEffect);
                effect.transform.localScale = new Vector3(100f, 100f, 1f);
            }
        }
    }
    private void ClearSkillLable()
    {
        // The label array must hold MAX_CURRENT_SKILL * MAX_SKILL_TYPE_NUM entries, which is ten.
        for (int i = 0; i < MAX_CURRENT_SKILL * MAX_SKILL_TYPE_NUM; ++i )
        {
            m_LableSkillInfo[i].text = string.Empty;
        }
    }

    private void ClearSkill()
    {
        //clear skill info 
        ClearSkillLable();
        m_iNeedMoney = 0;
        m_Money.text = string.Empty;
        if (null != m_sprite)
        {
            // Moving the highlight under this object at x 1000 puts it out of view without
            // disabling it; SetSkillData moves it back onto a button.
            m_sprite.cachedTransform.parent = this.transform;
            m_sprite.cachedTransform.localPosition = new Vector3(1000, 0, 1);
        }
        m_LearnButton.GetComponentInChildren<UIButton>().isEnabled = false;
    }

    /// <summary>
    /// Fills the detail labels for pSkill and makes it the selected skill. The current-level block
    /// is filled only for an owned skill. The next-level text goes in the first block for an
    /// unowned skill and in the second block for an owned one. m_pNowRole must already be set by
    /// UpdateRole.
    /// </summary>
    public void UpdateSkill(CBaseSkill pSkill)
    {
        // data is right 
        if (pSkill == null || pSkill.m_pAttrInfo == null)
        {
            return;
        }
        //clear skill info 
        ClearSkillLable();

        m_pNowSkill = pSkill;
        bool isPassive = m_pNowRole.IsPassiveSkill(pSkill.m_iTypeId);
        // An unowned skill here is one returned by TryLearnSkill. It is shown with its learn cost
        // but no current level.
        bool isNotFound = m_pNowRole.FindSkill(pSkill.m_iTypeId) == null ? true : false;
        bool isMaxLevel = false;
        // Level 80 is a cap applied on top of the skill's own max level.
        if (m_pNowSkill.m_iLevel >= 80 || m_pNowSkill.m_iLevel >= m_pNowSkill.m_pAttrInfo.m_iMaxLevel)
        {
            isMaxLevel = true;
        }    
        //show current skill info 
        string temp = string.Empty;
        if (!isNotFound)
        {
            temp = string.Format("{0}：{1}", pSkill.GetName(), string.Format(Language.Get("FormatLvl"), m_pNowSkill.m_iLevel));
            if (isMaxLevel)
            {
                temp = string.Format("{0}：{1}({2})", pSkill.GetName(), string.Format(Language.Get("FormatLvl"), m_pNowSkill.m_iLevel), Language.Get("TextFullLvl"));
            }
            m_LableSkillInfo[CONST_SKILL_LVL].text = temp;
            // The hero level shown for the current level is the table minimum plus level minus
            // one. For example, a minimum of 5 at level 3 gives 7.
            m_LableSkillInfo[CONST_SKILL_NEED_LVL].text = string.Format(Language.Get("FormatNeedHeroLvl"), m_pNowSkill.m_pAttrInfo.GetLevelInfo(m_pNowSkill.m_iLevel, (int)ESkillLevelInfo.eSkill_MinHeroLevel) + m_pNowSkill.m_iLevel - 1);          
            if (isPassive)
            {
                m_LableSkillInfo[CONST_SKILL_COOLING].text = Language.Get("TextPassiveSkill");
            }
            else
            {
                // The cooling value is divided by 1000 before it is formatted for display.
                float tToSecond = m_pNowSkill.GetValidAttr((int)ESkillFixAttr.eSkill_CoolTime) / 1000;
                m_LableSkillInfo[CONST_SKILL_COOLING].text = string.Format(Language.Get("FormatCoolTime"), tToSecond.ToString("G"));
            }
            m_LableSkillInfo[CONST_SKILL_DESC].text = m_pNowSkill.GetCurInfo();
        }
        // The upgrade section is hidden for unowned or maxed skills, but an unowned skill still
        // gets next-level labels below.
        if (isNotFound || isMaxLevel)
        {
            m_SkillObj.SetActive(false);
        }
        else
        {
            m_SkillObj.SetActive(true);
        }
        int iHeroSkillPoint = CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ROLEATTR_SKILL_POINTS);
        // show next skill info
        if (!isMaxLevel)
        {
            int iNextLevel = m_pNowSkill.m_iLevel + 1;
            m_iUpLevel = iNextLevel;
            // The point cost grows by one every ten levels through integer division: level 9 costs
            // 1, level 10 costs 2 and level 25 costs 3.
            m_iNeedPoint = 1 + m_pNowSkill.m_iLevel / 10;
            // The coin cost is level * next level * coefficient. At level 3 with coefficient 50
            // that is 3 * 4 * 50 = 600, and a level-0 skill costs nothing.
            m_iNeedMoney = m_pNowSkill.m_iLevel * iNextLevel * m_pNowSkill.m_pAttrInfo.GetLevelInfo(1, (int)ESkillLevelInfo.eSkill_MoneyCoefficient);

            temp = string.Format(Language.Get("FormatLearnLvl"), m_pNowSkill.GetName(), iNextLevel);
            // not learn get old lvl 
            int iType = 0;
            if (!isNotFound)
            {// learned at lvl 
                iType = 1;
                temp = string.Format(Language.Get("FormatNextLvl"), m_pNowSkill.GetName(), iNextLevel);
            }
            // iType picks the label block: 0 for an unowned skill and 1 for an owned one.
            m_LableSkillInfo[iType * MAX_CURRENT_SKILL + CONST_SKILL_LVL].text = temp;
            // The next level itself is shown as the hero level needed, in red when it is above the
            // cached role level.
            m_LableSkillInfo[iType * MAX_CURRENT_SKILL + CONST_SKILL_NEED_LVL].text = string.Format(Language.Get("FormatNeedHeroLvl"), IcColorDB.GetColorFormatStr(m_iUpLevel > (m_iRoleLevel) ? IcColorDB.red : IcColorDB.green, m_iUpLevel.ToString()));
            m_LableSkillInfo[iType * MAX_CURRENT_SKILL + CONST_SKILL_POINT].text = string.Format(Language.Get("FormatNeedSkill"), IcColorDB.GetColorFormatStr(m_iNeedPoint > iHeroSkillPoint ? IcColorDB.red : IcColorDB.green, m_iNeedPoint.ToString()));
            if (isPassive)
            {
                m_LableSkillInfo[iType * MAX_CURRENT_SKILL + CONST_SKILL_COOLING].text = Language.Get("TextPassiveSkill");
            }
            else
            {
                float tToSecond = m_pNowSkill.GetValidAttr((int)ESkillFixAttr.eSkill_CoolTime) / 1000;
                m_LableSkillInfo[iType * MAX_CURRENT_SKILL + CONST_SKILL_COOLING].text = string.Format(Language.Get("FormatCoolTime"), tToSecond.ToString("G"));
            }
            m_LableSkillInfo[iType * MAX_CURRENT_SKILL + CONST_SKILL_DESC].text = m_pNowSkill.GetNextInfo();                  
        }
        // change button color 
        if (null != m_LearnButton && m_pNowRole != null)
        {
            UILabel pLabel = m_LearnButton.GetComponentInChildren<UILabel>();
            if (null != pLabel)
            {
                if (!isNotFound)
                {
                    pLabel.text = Language.Get("TextLvlUp");
                }
                else
                {
                    pLabel.text = Language.Get("TextLearn");
                }
            }
            bool isEnoughMoney = false;
            // Coins are read fresh from the main role each time, and the cost turns red when they
            // fall short.
            if (m_iNeedMoney > CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ROLEATTR_MONEY))
            {
                m_Money.text = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Money), IcColorDB.GetColorFormatStr(IcColorDB.red, m_iNeedMoney.ToString()));
            }
            else
            {
                m_Money.text = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Money), IcColorDB.GetColorFormatStr(IcColorDB.green, m_iNeedMoney.ToString()));
                isEnoughMoney = true;
            }

            // The button is enabled only when role level, points and coins all suffice and the
            // skill is below its cap.
            if (m_iRoleLevel >= m_iUpLevel && iHeroSkillPoint >= m_iNeedPoint && isEnoughMoney && !isMaxLevel)
            {
                m_LearnButton.GetComponentInChildren<UIButton>().isEnabled = true;
            }
            else
            {
                m_LearnButton.GetComponentInChildren<UIButton>().isEnabled = false;
            }
        }
        UpdateSkillPoint();
    }

    /// <summary>
    /// Moves the shared highlight sprite onto go, sizes it 412 by 93 at z -30, and then fills the
    /// labels for skill.
    /// </summary>
    private void SetSkillData(GameObject go, CBaseSkill skill)
    {
        if (m_sprite != null)
        {
            m_sprite.cachedTransform.parent = go.transform;
            m_sprite.cachedTransform.localPosition = new Vector3(0, 0, -30);
            m_sprite.cachedTransform.localScale = new Vector3(412, 93, 1);
        }
        UpdateSkill(skill);
    }

    /// <summary>
    /// CurrentIndex is stored after the labels are filled, so a later UpdateRole reselects this
    /// slot and places its effects here. The new-player guide is notified afterwards.
    /// </summary>
    public void SetSkillData(GameObject go, CBaseSkill skill, int index)
    {
        SetSkillData(go, skill);
        CurrentIndex = index;
        if (IcNewGuideManagerUI.Instance != null)
            IcNewGuideManagerUI.Instance.HandleGuild();
    }
    /// <summary>
    /// learn skill or lvl up skill 
    /// </summary>
    public void LearnSkill()
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        // m_pNowRole and m_pHeroManage are set together in UpdateRole, so this check also means
        // m_pHeroManage exists for BeginWait.
        if (m_pNowSkill != null && m_pNowRole != null)
        {
            // The checks run in a fixed order and only the first failure is reported: ownership,
            // level cap, role level, coins, then points.
            if (m_pNowRole.FindSkill(m_pNowSkill.m_iTypeId) == null)
            {
                // not found skill ,not open        
                IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_NoSkill));
                return;
            }
            if (m_pNowSkill.m_iLevel >= 80)
            {
                IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_MaxLvl));
                return;
            }

            if (m_iRoleLevel < m_iUpLevel)
            {
                IcMessageBox.ShowMessage(Language.Get("TextServantLvl"));
                return;
            }
            // Coins and points are read fresh from the main role, while role level uses the value
            // cached by UpdateRole.
            if (m_iNeedMoney > CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ROLEATTR_MONEY))
            {
                IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gold));
                return;
            }
            // point 
            if (m_iNeedPoint > CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ROLEATTR_SKILL_POINTS))
            {
                IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_SkillPoint));
                return;
            }

            CNet pNet = CGameWorld.GetApp().MapNet;
            if (pNet != null)
            {
                // The packet layout is a short command, a signed byte sub-command, the role's int
                // data id and the skill type id as a short.
                CG_CmdPacket packet = pNet.BeginWrite();
                if (packet != null)
                {
                    packet.WriteShort((short)NetCmd.CMD_FIGHT_SERVANT_CMD);
                    packet.WriteByte((sbyte)ClientServant.SERVANT_SKILL);
                    packet.WriteInt(m_pNowRole.m_iDataId);
                    packet.WriteShort((short)m_pNowSkill.m_iTypeId);
                    // Nothing local changes here; only a successful send starts the manager's
                    // wait.
                    if (pNet.Send(packet))
                    {
                        m_pHeroManage.BeginWait();                       
                    }
                }
            }
            // The guide is notified even when no packet was built or sent.
            if (IcNewGuideManagerUI.Instance != null)
                IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    #region skill 2.5

    /// <summary>
    /// These setter-only wrappers write the labels only when the labels are assigned.
    /// </summary>
    private string SkillPoint
    {
        set
        {
            if (null != m_SkillPoint)
            {
                m_SkillPoint.text = value;
            }
        }
    }

    private string DownTime
    {
        set
        {
            if (null != m_DownTime)
            {
                m_DownTime.text = value;
            }
        }
    }

    /// <summary>
    /// A positive argument restarts the countdown, and every call then lowers it by one. Starting
    /// at 3, the countdown shows 2 and 1. At 0 it shows the full text. The next call drops it to -1
    /// and again shows the full text, and later calls return at once.
    /// </summary>
    public void UpdateDownTime(int iDownTime = 0)
    {
        if (iDownTime > 0)
        {
            m_iDownTime = iDownTime;
        }
        if (m_iDownTime < 0)
        {
            return;
        }
        m_iDownTime--;
        int iCurSkillPoint = CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ROLEATTR_SKILL_POINTS);
        // At ten or more points, the full text replaces the countdown.
        if (m_iDownTime > 0 && iCurSkillPoint < 10)
        {
            DownTime = string.Format(Language.Get("FormatGetSkill"),
                                     CUtil.GetFromTimeNum(m_iDownTime, false));
        }
        else
        {
            DownTime = Language.Get("TextSkillFull");
        }
    }

    public void UpdateSkillPoint()
    {
        int iCurSkillPoint = CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ROLEATTR_SKILL_POINTS);
        // Ten is the displayed cap. At or above it, the count is wrapped in NGUI green colour
        // markup.
        if (iCurSkillPoint < 10)
        {
            SkillPoint = string.Format("{0}：{1}/{2}", Language.Get("SkillPoint"), iCurSkillPoint, 10);
        }
        else
        {
            SkillPoint = string.Format("{0}：[00ff00]{1}/{2}[-]", Language.Get("SkillPoint"), iCurSkillPoint, 10);
        }
        // Refreshes the manager's skill and advance markers. HeroUiManage is set while an
        // IcHeroUiManage is alive.
        if (IcCommonUIManager.Instance.HeroUiManage != null)
        {
            IcCommonUIManager.Instance.HeroUiManage.SetTip();
        }
    }

    #endregion skill 2.5
}

/*---------------封装军衔技能面板UI------------------*/
using UnityEngine;
using System.Collections.Generic;

public class IcJunXianPanel : MonoBehaviour
{
    /// <summary>
    /// Number of IcJunXianSkillInfo cards filled for the selected skill: card 0 shows the current
    /// level and card 1 the next one.
    /// </summary>
    const int MAX_SKILL_NUM = 2;

    [SerializeField]
    private IcMoneyInfoUI m_pMoneyInfo = null;//金钱信息面板

    [SerializeField]
    private GameObject m_closeButton = null;

    [SerializeField]
    private GameObject m_listButton = null;

    [SerializeField]
    private GameObject m_upButton = null;

    [SerializeField]
    private UISprite m_roleIcon = null;

    [SerializeField]
    private UILabel m_nowJunXian = null;

    [SerializeField]
    private UILabel m_nextJunXian = null;

    [SerializeField]
    private UILabel m_nowShengWang = null;

    [SerializeField]
    private UILabel m_needShengWang = null;

    [SerializeField]
    private UILabel m_needMoney = null;

    [SerializeField]
    private UILabel m_needZhanXun = null;

    [SerializeField]
    private GameObject m_junxianclose = null;

    [SerializeField]
    private GameObject m_zhanxunSource = null;

    [SerializeField]
    private GameObject m_zhanxunSourceBtn = null;

    [SerializeField]
    private GameObject m_addGoldBtn = null;
    
    [SerializeField]
    private GameObject m_chuchucloseBtn = null;

    [SerializeField]
    private UISprite m_selectEffect = null;

    /// <summary>
    /// Skill slots. UpdateAllSkill reads exactly four entries and pairs each with RoleManager's
    /// m_pJunXianSkill at the same index, so the array needs at least four elements.
    /// </summary>
    [SerializeField]
    private IcJunXianSkill[] m_allSkill = new IcJunXianSkill[4];

    /// <summary>
    /// Current-level and next-level info cards, filled in order by UpdateSkillInfo up to
    /// MAX_SKILL_NUM.
    /// </summary>
    [SerializeField]
    private IcJunXianSkillInfo[] m_allSkillInfo = new IcJunXianSkillInfo[2];

    /// <summary>
    /// Skill of the selected slot. UpdateSkillInfo sets it and leaves it null when the slot is
    /// locked or the skill is not found. SendJunXianSkillUp uses it to check and price the upgrade.
    /// </summary>
    private CBaseSkill m_pNowSkill = null;

    [SerializeField]
    private GameObject m_OpenObj = null;

    [SerializeField]
    private GameObject m_LockObj = null;

    [SerializeField]
    private GameObject m_junxianList = null;

    [SerializeField]
    private GameObject m_closeList = null;

    [SerializeField]
    private GameObject m_items;

    [SerializeField]
    private GameObject m_templateItem;

    /// <summary>
    /// Slot index last selected. Every UpdateSkillInfo call sets it, and SendJunXianSkillUp,
    /// UpdateReturn and SetAttrEffect read it.
    /// </summary>
    private int Index { get; set; }
    /// <summary>
    /// Skill ids open at the role's current JunXian, by slot. Its Count decides which slots count
    /// as unlocked, and UpdateAllSkill replaces it with the list RoleManager returns.
    /// </summary>
    private List<int> m_pOpenSkillList = new List<int>();
    /// <summary>
    /// Maps attribute id to gained value. SetAttrEffect rebuilds it each time to produce the
    /// floating text.
    /// </summary>
    private Dictionary<int, int> m_newDict = new Dictionary<int, int>();

    void Start()
    {
        // Subscribes to the shared onRole event that IcJunXianSkill raises when clicked. OnDestroy
        // removes the handler so the manager keeps no reference to this panel after it is gone.
        IcCommonUIManager.Instance.onRole += ClickSkill;

        m_zhanxunSource.SetActive(false);

        InitButtons();

        // Buttons are wired before the first refresh, so they work as soon as the panel is filled.
        UpdateInfo();
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.onRole -= ClickSkill;
    }

    /// <summary>
    /// A binding is skipped when its button is unassigned. Assigning with = replaces any earlier
    /// onClick handler on that object instead of adding to it.
    /// </summary>
    private void InitButtons()
    {
        if (null != m_closeButton)
        {
            UIEventListener.Get(m_closeButton).onClick = ClosePanel;
        }

        if(null != m_listButton)
        {
            UIEventListener.Get(m_listButton).onClick = ClickJunXianList;
        }

        if(null != m_upButton)
        {
            UIEventListener.Get(m_upButton).onClick = ClickLvlUp;
        }

        if (null != m_closeList)
        {
            UIEventListener.Get(m_closeList).onClick = CloseJunXianList;
        }

        if (null != m_zhanxunSourceBtn)
        {
            UIEventListener.Get(m_zhanxunSourceBtn).onClick = ClickOpenZhanxun;
        }

        if (null != m_addGoldBtn)
        {
            UIEventListener.Get(m_addGoldBtn).onClick = ClickOpenMoney;
        }

        if(null != m_chuchucloseBtn)
        {
            UIEventListener.Get(m_chuchucloseBtn).onClick = ClickCloseChuchu;
        }
    }

    /// <summary>
    /// Removes this panel by its window name, then re-shows the window for the current map type.
    /// </summary>
    private void ClosePanel(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("junxianPanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    private void ClickJunXianList(GameObject go)
    {
        m_junxianList.SetActive(true);
    }

    private void ClickLvlUp(GameObject go)
    {
        SendJunXianSkillUp();
    }

    private void ClickOpenZhanxun(GameObject go)
    {
        if(m_zhanxunSource)
        {
            m_zhanxunSource.SetActive(true);
        }
    }

    private void ClickOpenMoney(GameObject go)
    {
        IcCommonUIManager.Instance.ShowWindow("pointgold", EWindowOpenType.EWT_None);
    }

    private void ClickCloseChuchu(GameObject go)
    {
        if(m_zhanxunSource)
        {
            m_zhanxunSource.SetActive(false);
        }
    }


    /// <summary>
    /// The order matters. UpdateAllSkill rebuilds m_pOpenSkillList and then selects slot 0, which
    /// reads that list. The JunXian list is rebuilt last and stays hidden by Clear until the list
    /// button is pressed.
    /// </summary>
    private void UpdateInfo()
    {
        Clear();

        UpdateRoleInfo();

        UpdateAllSkill();

        UpdateJunXianList();
    }

    private void Clear()
    {
        m_junxianList.SetActive(false);
    }
    private void UpdateRoleInfo()
    {
        if(null != m_pMoneyInfo)
        {
            m_pMoneyInfo.UpdateMoney();
        }

        // The sprite name is the literal prefix "100" joined to the role's IconSprite.
        m_roleIcon.spriteName = "100" + CGameWorld.MainRole().IconSprite;

        m_nowShengWang.text = string.Format(Language.Get("FormatNowShengWang"), CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ERA_Reputation));

        int iJunXianId = CGameWorld.MainRole().m_iJunXianId;
        stJunXianInfo pNowJunXian = CGameWorld.GetRoleManager().FindJunXian(iJunXianId);
        m_nowJunXian.text = pNowJunXian.GetName();

        // The next JunXian is id + 1 while the id is below MAX_JUNXIAN_NUM; at the maximum, both
        // labels show fixed language texts instead. If the next entry is missing, the labels keep
        // their previous text.
        if(iJunXianId < CRoleDefine.MAX_JUNXIAN_NUM)
        {
            stJunXianInfo pNextJunXian = CGameWorld.GetRoleManager().FindJunXian(iJunXianId + 1);
            if (pNextJunXian != null)
            {
                m_nextJunXian.text = pNextJunXian.GetName();
                m_needShengWang.text = pNextJunXian.iNeedShengWang.ToString();
            }
        }
        else
        {
            m_nextJunXian.text = Language.Get("TextNoNeed");

            m_needShengWang.text = Language.Get("TextFullJunXian");
        }
    }

    /// <summary>
    /// A slot shows as open only when two things hold: its index is within m_pOpenSkillList, and
    /// its configured skill id equals the open list's id at that index. With two open ids, for
    /// example, slots 2 and 3 always show as locked.
    /// </summary>
    private void UpdateAllSkill()
    {
        m_pOpenSkillList.Clear();

        int iJunXianId = CGameWorld.MainRole().m_iJunXianId;

        m_pOpenSkillList = CGameWorld.GetRoleManager().GetJunXianSkillById(iJunXianId);

        IcJunXianSkill pSkill = null;
        for (int i = 0; i < 4; ++i)
        {
            pSkill = m_allSkill[i];
            if(null != pSkill)
            {
                int iSkillId = CGameWorld.GetRoleManager().m_pJunXianSkill[i];
                if (i >= m_pOpenSkillList.Count)
                {
                    pSkill.UpdateInfo(i, iSkillId, false);
                }
                else
                {
                    pSkill.UpdateInfo(i, iSkillId, iSkillId == m_pOpenSkillList[i]);
                }

                // Slot 0 is selected by default on every refresh, which moves the highlight and
                // fills the detail area.
                if(i == 0)
                {
                    ClickSkill(i, pSkill.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Called from a slot click through onRole and from UpdateAllSkill. It moves the selection
    /// sprite under the clicked slot, then refreshes the details for that index.
    /// </summary>
    private void ClickSkill(int iIndex, GameObject go)
    {
        if (null != go && null != m_selectEffect)
        {
            // Setting the parent keeps the sprite's world position and scale. Local position and
            // scale are therefore reset afterwards, so the highlight sits centered on the slot at
            // a fixed size, drawn in front at z -1.
            m_selectEffect.cachedTransform.parent = go.transform;
            m_selectEffect.cachedTransform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
            m_selectEffect.cachedTransform.localScale = new Vector3(290f, 110f, 1f);
        }
 

        UpdateSkillInfo(iIndex);
    }

    /// <summary>
    /// An index outside the open list shows the lock view and leaves m_pNowSkill null, which makes
    /// SendJunXianSkillUp refuse.
    /// </summary>
    private void UpdateSkillInfo(int iIndex)
    {
        Index = iIndex;

        m_pNowSkill = null;

        if(iIndex >= 0 && iIndex < m_pOpenSkillList.Count)
        {
            m_LockObj.SetActive(false);
            m_OpenObj.SetActive(true);

            m_pNowSkill = CGameWorld.GetSkillManager().FindSkill(m_pOpenSkillList[iIndex]);

            // The level is read by slot index, not by skill id.
            int iNowLvl = CGameWorld.MainRole().GetJunXianSkillLvl(iIndex);

            if (null != m_pNowSkill && null != m_pNowSkill.m_pAttrInfo)
            {
                IcJunXianSkillInfo pInfo = null;

                for (int i = 0; i < MAX_SKILL_NUM; ++i)
                {
                    pInfo = m_allSkillInfo[i];
                    if (null != pInfo)
                    {
                        // Card 0 gets the current level with bNow true; card 1 gets level + 1 as
                        // the next-level preview.
                        pInfo.UpdateInfo(m_pNowSkill, iNowLvl + i, 0 == i);
                    }
                }
            }

            // These use the same formulas SendJunXianSkillUp checks. ZhanXun is the level-1 base
            // times (95 + 5 * level) / 100 in integer math, so base 200 at level 2 gives 210.
            // Money is the level-1 base times the current level, so it is 0 at level 0.
            if (null != m_pNowSkill)
            {
                //战勋消耗
                long iNeedZhanXun = m_pNowSkill.GetSkillInfo().GetLevelInfo(1, (int)ESkillLevelInfo.ESLI_NowZhanXun) * (95 + 5 * iNowLvl) / 100;
                m_needZhanXun.text = iNeedZhanXun.ToString();

                //技能银币消耗
                long iNeedMoney = m_pNowSkill.GetSkillInfo().GetLevelInfo(1, (int)ESkillLevelInfo.ESLI_NeedMoney) * iNowLvl;
                m_needMoney.text = iNeedMoney.ToString();
            }
        }
        else
        {
            m_LockObj.SetActive(true);
            m_OpenObj.SetActive(false);
        }
    }

    /// <summary>
    /// Checks run in order: index and selected skill, global and per-skill maximum level, required
    /// JunXian, ZhanXun, then unbound gold. The first failure shows a client message and returns
    /// false. Returns true only when the learn-skill packet was actually sent.
    /// </summary>
    public bool SendJunXianSkillUp()
    {
        sbyte iSkillIndex = (sbyte)Index;
        if ((iSkillIndex < 0) || (iSkillIndex > 4) || null == m_pNowSkill)
        {
            return false;
        }

        IcPlayer pMainPlayer = CGameWorld.MainRole();

        int iNowSkillLvl = pMainPlayer.GetJunXianSkillLvl(iSkillIndex);

        if(iNowSkillLvl >= CRoleDefine.MAX_JUNXIAN_SKILL_LEVEL)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return false;
        }

        if (iNowSkillLvl >= m_pNowSkill.m_pAttrInfo.m_iMaxLevel)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return false;
        }


        // The required JunXian rises by one every four levels of the level being learned, capped
        // at MAX_JUNXIAN_NUM. With base 3 and current level 6: 3 + 7 / 4 = 4.
        int iNeedJunXian = m_pNowSkill.GetSkillInfo().GetLevelInfo(1,(int)ESkillLevelInfo.ESLI_NeedLvl) + (iNowSkillLvl + 1) / 4;
        if(iNeedJunXian > CRoleDefine.MAX_JUNXIAN_NUM)
        {
            iNeedJunXian = CRoleDefine.MAX_JUNXIAN_NUM;
        }
        if(pMainPlayer.m_iJunXianId < iNeedJunXian)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_JunXianLvl);
            return false;
        }

        //战勋消耗
        int iNeedZhanXun = m_pNowSkill.GetSkillInfo().GetLevelInfo(1,(int)ESkillLevelInfo.ESLI_NowZhanXun) * (95 + 5 * iNowSkillLvl) / 100;
        long iHaveZhanXun = pMainPlayer.GetSaveAttr((int)ERoleAttr.ERA_ZhanXun);
        if(iHaveZhanXun < iNeedZhanXun)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_ZhanXun);
            return false;
        }

        //技能银币消耗
        long iNeedMoney = m_pNowSkill.GetSkillInfo().GetLevelInfo(1, (int)ESkillLevelInfo.ESLI_NeedMoney) * iNowSkillLvl;
        // Money is compared with the unbound gold attribute. Because the cost is 0 at level 0,
        // this check always passes there.
        long iMoneyNum = pMainPlayer.GetSaveAttr((int)ERoleAttr.ERA_Gold_Unbind);
        if(iMoneyNum < iNeedMoney)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return false;
        }

        // The packet holds the NETCMD_COMPOSE short, the ENC_LearnSkill byte, then the slot index
        // as a signed byte. A missing connection or packet, or a failed send, falls through to
        // false without any message.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null != pNet)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (null != pPacket)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_COMPOSE);
                pPacket.WriteByte((sbyte)ENetComposeCmd.ENC_LearnSkill);
                pPacket.WriteByte(iSkillIndex);

                if (pNet.Send(pPacket))
                {
                    // The EWaitTypeUpJunXianSkill wait state starts only after the send succeeds.
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUpJunXianSkill);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Refreshes only when the reported slot is still the selected one: money first, then the
    /// detail cards at the new level, then the floating attribute text. Reports for any other slot
    /// are ignored.
    /// </summary>
    public void UpdateReturn(int iIndex)
    {
        if(Index == iIndex)
        {
            if (null != m_pMoneyInfo)
            {
                m_pMoneyInfo.UpdateMoney();
            }


            UpdateSkillInfo(Index);

            SetAttrEffect();
        }
    }

    /// <summary>
    /// Rebuilds one row from the template for each id from 1 through MAX_JUNXIAN_NUM. If
    /// FindJunXian returns null, the row is still added and keeps the template's text, because
    /// IcJunXianItem ignores null.
    /// </summary>
    private void UpdateJunXianList()
    {
        CUtil.DeleteAllChildren(m_items);

        for (int i = 1; i <= CRoleDefine.MAX_JUNXIAN_NUM; ++i)
        {
            stJunXianInfo pInfo = CGameWorld.GetRoleManager().FindJunXian(i);
            IcJunXianItem pItem = CUtil.AddChild(m_items, m_templateItem).GetComponent<IcJunXianItem>();
            if (null != pItem)
            {
                pItem.UpdateInfo(pInfo);
            }
        }

        // The grid layout is recomputed after all rows are added, so the rows stack in id order.
        m_items.GetComponent<UIGrid>().Reposition();
    }

    private void CloseJunXianList(GameObject go)
    {
        m_junxianList.SetActive(false);
    }

    /// <summary>
    /// Shows the attribute gain of the level just reached. iLvl is the current level minus one, so
    /// each gain is value(current) - value(current - 1); values 50 and 40 show +10.
    /// </summary>
    private void SetAttrEffect()
    {
        m_newDict.Clear();

        m_pNowSkill = CGameWorld.GetSkillManager().FindSkill(m_pOpenSkillList[Index]);

        int iLvl = CGameWorld.MainRole().GetJunXianSkillLvl(Index) - 1;

        if(null != m_pNowSkill && null != m_pNowSkill.m_pAttrInfo)
        {
            int iRoleAtt = 0;
            int iTemp = 0;

            int i1 = m_pNowSkill.GetSkillInfo().GetLevelInfo(iLvl + 1, (int)ESkillLevelInfo.ESLI_RoleAttrValue1) - m_pNowSkill.GetSkillInfo().GetLevelInfo(iLvl, (int)ESkillLevelInfo.ESLI_RoleAttrValue1);
            int i2 = m_pNowSkill.GetSkillInfo().GetLevelInfo(iLvl + 1, (int)ESkillLevelInfo.ESLI_RoleAttrValue2) - m_pNowSkill.GetSkillInfo().GetLevelInfo(iLvl, (int)ESkillLevelInfo.ESLI_RoleAttrValue2);

            iRoleAtt = m_pNowSkill.m_pAttrInfo.m_iRoleAttr1;
            // When the pair is attributes 20 and 21, one entry under 20 shows the average of both
            // gains, so gains 10 and 14 show +12. Otherwise each attribute id above 0 gets its own
            // entry.
            if(20 == iRoleAtt && 21 == m_pNowSkill.m_pAttrInfo.m_iRoleAttr2)
            {
                iTemp = (i1 + i2) / 2;
                if(m_newDict.ContainsKey(iRoleAtt))
                {
                    m_newDict[iRoleAtt] += iTemp;
                }
                else
                {
                    m_newDict.Add(iRoleAtt, iTemp);
                }
            }
            else
            {
                if (iRoleAtt > 0)
                {
                    if (m_newDict.ContainsKey(iRoleAtt))
                    {
                        m_newDict[iRoleAtt] += i1;
                    }
                    else
                    {
                        m_newDict.Add(iRoleAtt, i1);
                    }
                }

                // If both attribute ids are equal, the two gains add up into one entry.
                iRoleAtt = m_pNowSkill.m_pAttrInfo.m_iRoleAttr2;
                if (iRoleAtt > 0)
                {
                    if (m_newDict.ContainsKey(iRoleAtt))
                    {
                        m_newDict[iRoleAtt] += i2;
                    }
                    else
                    {
                        m_newDict.Add(iRoleAtt, i2);
                    }
                }
            }
        }

        List<string> texts = new List<string>();

        // Each entry becomes a green "name: +value" line. Nothing is shown when the text effect
        // manager is absent.
        foreach (KeyValuePair<int, int> pair in m_newDict)
        {
            Color color = Color.green;
            string str = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(pair.Key), pair.Value);
            texts.Add(IcColorDB.GetColorFormatStr(color, str));
        }

        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(texts);
        }
    }
}
